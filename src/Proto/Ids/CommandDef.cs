namespace Lannono.UI.Social.Guild
{
    /// <summary>
    /// Guild quest, shop, notice and member message ids as the guild screens use them. Message ids come
    /// from MsgNo, the one numbering.
    /// </summary>
    public enum CommandDef
    {
        CMD_GUILD_GET_AWARD_REQ = Lannono.Proto.CS.MsgNo.GuildGetAwardReq,
        CMD_GUILD_GET_AWARD_R = Lannono.Proto.CS.MsgNo.GuildGetAwardRes,
        CMD_GUILD_QUEST_SUBMIT_REQ = Lannono.Proto.CS.MsgNo.GuildQuestSubmitReq,
        CMD_GUILD_SHOP_BUY_REQ = Lannono.Proto.CS.MsgNo.GuildShopBuyReq,
        CMD_GUILDLEAVE_R = Lannono.Proto.CS.MsgNo.GuildLeaveRes,
        CMD_GUILD_KICKOFF_R = Lannono.Proto.CS.MsgNo.GuildKickoffRes,
        CMD_GUILD_PUBLISH_NTF = Lannono.Proto.CS.MsgNo.GuildNoticePublishNtf,
        CMD_GUILD_PUBLISH_R = Lannono.Proto.CS.MsgNo.GuildNoticePublishRes,
        CMD_GUILD_INFO_NTF = Lannono.Proto.CS.MsgNo.GuildInfoTrap,
        CMD_GUILD_EXPEL_REFUSE_NTF = Lannono.Proto.CS.MsgNo.GuildExpelRefuseNtf,
    }
}
