namespace Lannono.Proto
{
    // Pray draw count sent in PhaseActPrayReq.num; each value is the number of draws, as in LottoType.
    public enum PhasePrayType
    {
        PPT_One = 1,
        PPT_Five = 5,
    }
}
