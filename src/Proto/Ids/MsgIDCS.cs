namespace Lannono.Proto.CS
{
    /// <summary>
    /// Welfare answers as the welfare widgets use them. DailyActLevelFetchRes and
    /// DailyActGetMysteryShopInfoRes are registered on EvtDispatcher: event ids. Message ids come from
    /// MsgNo, the one numbering.
    /// </summary>
    public enum MsgIDCS
    {
        DailyActGetOnlineInfoRes = MsgNo.DailyActGetOnlineInfoRes,
        DailyActGetLevelInfoRes = MsgNo.DailyActGetLevelInfoRes,
        DailyActBuyMysteryShopRes = MsgNo.DailyActMysteryShopBuyRes,
        DailyActAddUpRes = MsgNo.DailyActSignInAddUpFetchRes,
        CommonRes = MsgNo.CommonRes,
        DailyActLevelFetchRes = (int)Lannono.Logic.Welfare.HadesEvent.DailyActLevelInfoRes,
        DailyActGetMysteryShopInfoRes = (int)Lannono.Logic.Welfare.HadesEvent.MysteryShopInfoRes,
    }
}
