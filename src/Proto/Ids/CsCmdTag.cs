namespace Lannono.Proto
{
    /// <summary>
    /// Welfare answers the sign-in and lotto widgets refresh on; a *_REQ tag stands for the answer to that
    /// request. Message ids come from MsgNo, the one numbering.
    /// </summary>
    public enum CsCmdTag
    {
        TAG_DAILY_GET_WEEKSIGNINFO_REQ = Lannono.Proto.CS.MsgNo.DailyActGetSignInInfoRes,
        TAG_DAILY_GET_DAILYSIGNINFO_REQ = Lannono.Proto.CS.MsgNo.DailyActGetSevenDayInfoRes,
        TAG_CHAR_SC_LEVELUP = Lannono.Proto.CS.MsgNo.RoleInfoTrap,
        TAG_DAILY_LOTTO_RES = Lannono.Proto.CS.MsgNo.DailyActLottoRes,
    }
}
