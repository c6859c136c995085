namespace Lannono.Proto.CS
{
    /// <summary>
    /// Holds CSMsgId (Cs.CSMsgId.X). Message ids come from MsgNo, the one numbering.
    /// </summary>
    public static class Cs
    {
        /// <summary>Space motion and fight message ids, registered per unit.</summary>
        public enum CSMsgId
        {
            SPACE_MOVE_RLY = MsgNo.SpaceMoveRly,
            SPACE_JUMP_RLY = MsgNo.SpaceJumpRly,
            SPACE_MOTION_RLY = MsgNo.SpaceMotionRly,
            SPACE_GOD_TRANSFER_TRAP_NTF = MsgNo.SpaceTransferTrap,
            FIGHT_ATTACK_RLY = MsgNo.FightAttackRly,
            FIGHT_REVIVE_NTF = MsgNo.FightReviveNtf,
        }
    }
}
