namespace Lannono.UI
{
    /// <summary>
    /// Shop, market and guild message ids as those screens use them; S2CGuildKicked is an event id
    /// (EvtDispatcher): leaving the guild. Message ids come from MsgNo, the one numbering.
    /// </summary>
    public enum Cmd
    {
        NpcShopGetRes = Lannono.Proto.CS.MsgNo.ShopGetRes,
        NpcShopBoughtNotify = Lannono.Proto.CS.MsgNo.NPCShopBuyRes,
        ScShopUpdateRes = Lannono.Proto.CS.MsgNo.ShopRefreshRes,
        MarketGetSelfSalesRes = Lannono.Proto.CS.MsgNo.ExchangeListSelfRes,
        MarketPutOnRes = Lannono.Proto.CS.MsgNo.ExchangePutOnRes,
        MarketPullOffRes = Lannono.Proto.CS.MsgNo.ExchangePullOffRes,
        MarketGetIncomeRes = Lannono.Proto.CS.MsgNo.ExchangeListLogRes,
        MarketSaleGoodsRes = Lannono.Proto.CS.MsgNo.ExchangeBuyRes,
        MarketSoldNotifyRes = Lannono.Proto.CS.MsgNo.ExchangeSoldNtf,
        C2SGuildSkillUpLevelReq = Lannono.Proto.CS.MsgNo.GuildSkillUpLevelReq,
        C2SGuildSkillUpLevelImmReq = Lannono.Proto.CS.MsgNo.GuildSkillUpLevelImmReq,
        C2SSkillLearnReq = Lannono.Proto.CS.MsgNo.SkillLearnReq,
        C2SSkillUpReq = Lannono.Proto.CS.MsgNo.SkillUpReq,
        S2CGuildSkillUpLevelImm = Lannono.Proto.CS.MsgNo.GuildSkillUpLevelRes,
        S2CGuildSkillUpLevelSucceed = Lannono.Proto.CS.MsgNo.GuildSkillUpLevelNtf,
        S2CGetGuildION = Lannono.Proto.CS.MsgNo.GuildGetRes,
        S2CGuildItemList = Lannono.Proto.CS.MsgNo.GuildItemListTrap,
        S2CGuildKicked = (int)Lannono.Logic.Social.Guild.DisEvent.ptLeaveGuild,
    }
}
