namespace Lannono.Proto.CS
{
    /// <summary>
    /// Login answers as the login screen registers them, and PlayingStart, an event id (EvtDispatcher) for
    /// the start of a playing that nothing listens to, so it has a value of its own. Message ids come from
    /// MsgNo, the one numbering.
    /// </summary>
    public static class MessageID
    {
        public const int ID_LoginRes = MsgNo.LoginRes;
        public const int ID_LoginEnterRes = MsgNo.LoginEnterRes;
        public const int PlayingStart = 24500;
    }
}
