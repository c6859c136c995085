namespace Lannono.Proto.CS
{
    /// <summary>
    /// Role changes the head widget refreshes on. Message ids come from MsgNo, the one numbering.
    /// </summary>
    public enum MessageCategory
    {
        MC_LEVEL_UP = MsgNo.RoleInfoTrap,
        MC_BATTLE_POWER_CHANGE = MsgNo.RoleAttrTrap,
    }
}
