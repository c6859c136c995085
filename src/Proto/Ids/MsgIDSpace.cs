namespace Lannono.Proto.CS
{
    /// <summary>
    /// Space, fight-kill, decompose and reward-answer message ids (used without a cast as int). Message ids
    /// come from MsgNo, the one numbering.
    /// </summary>
    public static class MsgID
    {
        public const int SpaceEnterReq = MsgNo.SpaceEnterReq;
        public const int SpaceEnterRes = MsgNo.SpaceEnterRes;
        public const int SpaceEnterCompletely = MsgNo.SpaceEnterCompletely;
        public const int SpaceExitTrap = MsgNo.SpaceExitTrap;
        public const int SpaceVisibleTrap = MsgNo.SpaceVisibleTrap;
        public const int SpaceInvisibleTrap = MsgNo.SpaceInvisibleTrap;
        public const int FightRoleKillTrap = MsgNo.FightRoleKillTrap;
        public const int MSG_DECOMPOSE_ITEM_RES = MsgNo.DecomposeItemRes;
        public const int CommonRes = MsgNo.CommonRes;
    }
}
