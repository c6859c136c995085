namespace Lannono.Proto.CS
{
    /// <summary>
    /// Guild member and enrolment answers the apply widget refreshes on; MAIL_ATTACHT_FETCHRES is an event
    /// id (EvtDispatcher), the one MailMgr dispatches. Message ids come from MsgNo, the one numbering.
    /// </summary>
    public enum ClientToServerCmd
    {
        GUILDMEMBERS = MsgNo.GuildMemberGetRes,
        GUILDENROLLS = MsgNo.GuildEnrollListGetRes,
        GUILDMEMBER = MsgNo.GuildApprovalRes,
        GUILDENROLL = MsgNo.GuildEnrollTrap,
        MAIL_ATTACHT_FETCHRES = (int)Lannono.Logic.EvtType.MailAttachFetch,
    }
}
