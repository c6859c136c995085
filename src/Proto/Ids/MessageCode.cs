namespace Lannono.Proto.CS
{
    /// <summary>
    /// Fight restart message id (used without a cast as int). Message ids come from MsgNo, the one
    /// numbering.
    /// </summary>
    public static class MessageCode
    {
        public const int MSG_CS_BATTLE_RESTART = MsgNo.FightRestartNtf;
    }
}
