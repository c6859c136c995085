namespace Lannono.Logic.Fight
{
    /// <summary>
    /// Scene event heard by the main-role head: a buff added to the role (EvtType.FightBuffAdd).
    /// </summary>
    public enum LogicSceneEvt
    {
        EVT_ADDBUFF = (int)EvtType.FightBuffAdd,
    }
}
