namespace Lannono.Proto.CS
{
    /// <summary>
    /// Welfare answers as the welfare widgets use them. DailyActLevelFetchRes and
    /// DailyActGetMysteryShopInfoRes are registered on EvtDispatcher: event ids (DailyActLevelFetchRes is the
    /// claimed gift row, EvtType.WelfareSetItemState). Message ids come from MsgNo, the one numbering.
    /// </summary>
    public enum MsgIDCS
    {
        DailyActGetOnlineInfoRes = MsgNo.DailyActGetOnlineInfoRes,
        DailyActGetLevelInfoRes = MsgNo.DailyActGetLevelInfoRes,
        DailyActBuyMysteryShopRes = MsgNo.DailyActMysteryShopBuyRes,
        DailyActAddUpRes = MsgNo.DailyActSignInAddUpFetchRes,
        CommonRes = MsgNo.CommonRes,
        DailyActLevelFetchRes = (int)Lannono.Logic.EvtType.WelfareSetItemState,
        DailyActGetMysteryShopInfoRes = (int)Lannono.Logic.Welfare.HadesEvent.MysteryShopInfoRes,
    }
}
