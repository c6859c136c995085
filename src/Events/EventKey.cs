using EvtType = Lannono.Logic.EvtType;

namespace Lannono.UI.Scene
{
    /// <summary>
    /// Event ids heard by the head, target and PK-mode widgets, taken from EvtType.
    /// </summary>
    public static class EventKey
    {
        public const int OnFightBuffAddTrap = (int)EvtType.FightBuffAdd;
        public const int OnFightBuffDelete = (int)EvtType.FightBuffDelete;
        public const int OnFightGroupColorChange = (int)EvtType.FightGroupColorChange;
        public const int OnFightUnitRemove = (int)EvtType.FightUnitRemove;
        public const int OnTargetCancel = (int)EvtType.FightTargetCancel;
        public const int OnTargetSelect = (int)EvtType.FightTargetSelect;
    }
}
