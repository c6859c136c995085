namespace Lannono.Proto.CS
{
    /// <summary>
    /// Login and server-list message ids (cast to ushort). Message ids come from MsgNo, the one numbering.
    /// </summary>
    public enum MSGID
    {
        MID_LOGIN_REQ = MsgNo.LoginReq,
        MID_LOGIN_RES = MsgNo.LoginRes,
        MID_LOGIN_ENTER_REQ = MsgNo.LoginEnterReq,
        MID_LOGIN_ENTER_RES = MsgNo.LoginEnterRes,
        MID_LOGIN_RECONNECT_REQ = MsgNo.LoginReConnectReq,
        MID_LOGIN_RECONNECT_RES = MsgNo.LoginReConnectRes,
        MID_SERVER_GET_REQ = MsgNo.ServerGetReq,
    }
}
