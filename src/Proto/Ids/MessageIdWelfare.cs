/*
 * Names the daily and opening-phase welfare message ids for code that casts them to uint, each
 * member copying its MsgNo constant. Daily* members cover sign-in, level, online, seven-day,
 * growth fund, recharge, lotto and mystery shop. PhaseAct* members cover the phase level, attack,
 * dungeon and pray activities. Info requests come as Req/Res pairs, while claims arrive as
 * FetchNtf ids with no request listed here.
 */
namespace Lannono.Proto.CS
{
    /// <summary>
    /// Daily and opening-activity (welfare) message ids (cast to uint). Message ids come from MsgNo, the
    /// one numbering.
    /// </summary>
    public enum MessageId
    {
        /// <summary>
        /// This enum is MessageId; MsgId (social), MsgID and MessageID are other types in the same
        /// namespace, told apart only by letter case.
        /// </summary>
        DailyActGetSignInInfoReq = MsgNo.DailyActGetSignInInfoReq,
        /// <summary>
        /// Same value as CsCmdTag.TAG_DAILY_GET_WEEKSIGNINFO_REQ.
        /// </summary>
        DailyActGetSignInInfoRes = MsgNo.DailyActGetSignInInfoRes,
        DailyActGetLevelInfoReq = MsgNo.DailyActGetLevelInfoReq,
        DailyActGetLevelInfoRes = MsgNo.DailyActGetLevelInfoRes,
        DailyActGetOnlineInfoReq = MsgNo.DailyActGetOnlineInfoReq,
        DailyActGetOnlineInfoRes = MsgNo.DailyActGetOnlineInfoRes,
        DailyActGetSevenDayInfoReq = MsgNo.DailyActGetSevenDayInfoReq,
        DailyActGetSevenDayInfoRes = MsgNo.DailyActGetSevenDayInfoRes,
        DailyActGetGrowthFundInfoReq = MsgNo.DailyActGetGrowthFundInfoReq,
        DailyActGetGrowthFundInfoRes = MsgNo.DailyActGetGrowthFundInfoRes,
        DailyActGetRechargeInfoReq = MsgNo.DailyActGetRechargeInfoReq,
        DailyActGetRechargeInfoRes = MsgNo.DailyActGetRechargeInfoRes,
        DailyActGetLottoInfoReq = MsgNo.DailyActGetLottoInfoReq,
        DailyActGetLottoInfoRes = MsgNo.DailyActGetLottoInfoRes,
        DailyActGetMysteryShopInfoReq = MsgNo.DailyActGetMysteryShopInfoReq,
        /// <summary>
        /// MsgIDCS.DailyActGetMysteryShopInfoRes is an event id (HadesEvent.MysteryShopInfoRes),
        /// not this message id, so the two must not be swapped.
        /// </summary>
        DailyActGetMysteryShopInfoRes = MsgNo.DailyActGetMysteryShopInfoRes,
        DailyActLottoReq = MsgNo.DailyActLottoReq,
        /// <summary>
        /// Same id as CsCmdTag.TAG_DAILY_LOTTO_RES; DailyActMysteryShopBuyRes below equals
        /// MsgIDCS.DailyActBuyMysteryShopRes.
        /// </summary>
        DailyActLottoRes = MsgNo.DailyActLottoRes,
        DailyActMysteryShopBuyReq = MsgNo.DailyActMysteryShopBuyReq,
        DailyActMysteryShopBuyRes = MsgNo.DailyActMysteryShopBuyRes,
        DailyActGrowthFundBuyReq = MsgNo.DailyActGrowthFundBuyReq,
        DailyActGrowthFundFetchNtf = MsgNo.DailyActGrowthFundFetchNtf,
        /// <summary>
        /// MsgIDCS.DailyActLevelFetchRes is the event EvtType.WelfareSetItemState, a different kind
        /// of id from this message id.
        /// </summary>
        DailyActLevelFetchNtf = MsgNo.DailyActLevelFetchNtf,
        DailyActOnlineFetchNtf = MsgNo.DailyActOnlineFetchNtf,
        DailyActRechargeFetchNtf = MsgNo.DailyActRechargeFetchNtf,
        DailyActSevenDaysFetchNtf = MsgNo.DailyActSevenDaysFetchNtf,
        DailyActSignInAddUpFetchNtf = MsgNo.DailyActSignInAddUpFetchNtf,
        DailyActSignInEveryDayFetchNtf = MsgNo.DailyActSignInEveryDayFetchNtf,
        PhaseActGetLevelInfoReq = MsgNo.PhaseActGetLevelInfoReq,
        PhaseActGetLevelInfoRes = MsgNo.PhaseActGetLevelInfoRes,
        PhaseActLevelFetchNtf = MsgNo.PhaseActLevelFetchNtf,
        PhaseActGetAttackInfoReq = MsgNo.PhaseActGetAttackInfoReq,
        PhaseActGetAttackInfoRes = MsgNo.PhaseActGetAttackInfoRes,
        PhaseActAttackFetchNtf = MsgNo.PhaseActAttackFetchNtf,
        PhaseActGetDungeonInfoReq = MsgNo.PhaseActGetDungeonInfoReq,
        PhaseActGetDungeonInfoRes = MsgNo.PhaseActGetDungeonInfoRes,
        PhaseActDungeonFetchNtf = MsgNo.PhaseActDungeonFetchNtf,
        PhaseActGetPrayInfoReq = MsgNo.PhaseActGetPrayInfoReq,
        PhaseActGetPrayInfoRes = MsgNo.PhaseActGetPrayInfoRes,
        PhaseActPrayFetchNtf = MsgNo.PhaseActPrayFetchNtf,
        PhaseActPrayReq = MsgNo.PhaseActPrayReq,
        PhaseActPrayRes = MsgNo.PhaseActPrayRes,
        PhaseActGetInfoReq = MsgNo.PhaseActGetInfoReq,
        PhaseActGetInfoRes = MsgNo.PhaseActGetInfoRes,
    }
}
