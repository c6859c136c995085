namespace Lannono.Proto.FM
{
    /// <summary>
    /// Keys of the welfare tables: the Phase values group WelfarePhase (group 3 holds the power
    /// compare awards), the others group WelfareDaily.
    /// </summary>
    public enum WelfareType
    {
        PhaseLottery = 1,
        PhaseLevel = 2,
        PhaseDungeon = 4,
        Daily = 5,
        Level = 6,
        Online = 7,
    }
}
