namespace Lannono.Proto.CS
{
    /// <summary>
    /// Market answers the buy screen refreshes on. Message ids come from MsgNo, the one numbering.
    /// </summary>
    public enum CMDMARKET
    {
        RSP_PAGE_INFOS = MsgNo.ExchangeListRes,
        RSP_BUY_GOODS = MsgNo.ExchangeBuyRes,
        RSP_SELL_GOODS = MsgNo.ExchangePutOnRes,
        NTF_INFO = MsgNo.ExchangeInfoNtf,
        NTF_STATE = MsgNo.ExchangeStateNtf,
        NTF_PAGE_RESULT = MsgNo.ExchangePageResultNtf,
    }
}
