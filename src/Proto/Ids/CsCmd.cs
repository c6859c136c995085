namespace Lannono.Proto.CS
{
    /// <summary>
    /// Guild list, build and event message ids as the guild screens use them. Message ids come from MsgNo,
    /// the one numbering.
    /// </summary>
    public enum CsCmd
    {
        EMSG_CS_GUILD_LIST_RES = MsgNo.GuildListGetRes,
        EMSG_CS_GUILD_LIST_ADD = MsgNo.GuildListAddTrap,
        EMSG_CS_GUILD_CREAT_RES = MsgNo.GuildCreateRes,
        EMSG_CS_GUILD_ENROLL_RES = MsgNo.GuildEnrollRes,
        EMSG_CS_GUILD_APPROVE_TRAP = MsgNo.GuildApprovalTrap,
        EMSG_CS_GUILD_BUILD_UP_LEVEL_REQ = MsgNo.GuildBuildUpLevelReq,
        EMSG_CS_GUILD_BUILD_UP_LEVEL_RES = MsgNo.GuildBuildUpLevelRes,
        EMSG_CS_GUILD_BUILD_UP_LEVEL_IMM_REQ = MsgNo.GuildBuildUpLevelImmReq,
        EMSG_CS_GUILD_BUILD_UP_LEVEL_IMM_RES = MsgNo.GuildBuildUpLevelImmRes,
        EMSG_CS_GUILD_BUILD_END_INFO_TRAP = MsgNo.GuildBuildUpLevelNtf,
        EMSG_CS_GUILD_EVENT_INFO_UPDATE = MsgNo.GuildEventTrap,
    }
}
