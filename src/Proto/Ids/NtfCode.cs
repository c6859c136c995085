namespace Lannono.Proto.CS
{
    /// <summary>
    /// PK-mode and transfer message ids (used without a cast as int). Message ids come from MsgNo, the one
    /// numbering.
    /// </summary>
    public static class NtfCode
    {
        public const int C2S_FIGHT_PK_NTF = MsgNo.FightPKNtf;
        public const int C2S_SPACE_TRANSFER_REQ = MsgNo.SpaceTransferReq;
    }
}
