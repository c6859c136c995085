/*
 * Gathers mail, team and social-info message ids as int constants, so callers can pass them to int
 * parameters unchanged. Each constant copies a MsgNo entry, which must therefore itself be an
 * integer constant. As C# consts, the values are compiled into the code that uses them, so a
 * change in MsgNo needs that code rebuilt.
 */
namespace Lannono.Proto.CS
{
    /// <summary>
    /// Mail, team and social-info message ids (passed to int parameters without a cast, so int constants).
    /// Message ids come from MsgNo, the one numbering.
    /// </summary>
    public static class MsgCmd
    {
        /// <summary>
        /// Some names here differ from their MsgNo entry: GetMailReq and GetMailRes read MailGetReq
        /// and MailGetRes, and the Player* team names drop that prefix in MsgNo.
        /// </summary>
        public const int GetMailReq = MsgNo.MailGetReq;
        public const int GetMailRes = MsgNo.MailGetRes;
        public const int ReadMailNtf = MsgNo.MailReadNtf;
        public const int MailDelNtf = MsgNo.MailDelNtf;
        public const int MailSendReq = MsgNo.MailSendReq;
        public const int MailSendRes = MsgNo.MailSendRes;
        public const int MailSendTrap = MsgNo.MailSendTrap;
        public const int MailAttachFetchReq = MsgNo.MailAttachFetchReq;
        /// <summary>
        /// This is a message id; ClientToServerCmd.MAIL_ATTACHT_FETCHRES is instead the event
        /// EvtType.MailAttachFetch, a different kind of id.
        /// </summary>
        public const int MailAttachFetchRes = MsgNo.MailAttachFetchRes;
        public const int MailAttachFetchTrap = MsgNo.MailAttachFetchTrap;
        public const int SocialInfoGetReq = MsgNo.SocialInfoGetReq;
        public const int SocialInfoGetRes = MsgNo.SocialInfoGetRes;
        /// <summary>
        /// Holds MsgNo.SocialMappingIdRes; its request, SocialMappingIdReq, is listed in the MsgId
        /// enum, not here.
        /// </summary>
        public const int RoleIdMappingRes = MsgNo.SocialMappingIdRes;
        public const int PlayerTeamCreateNtf = MsgNo.TeamCreateNtf;
        public const int PlayerTeamGetReq = MsgNo.TeamGetReq;
        /// <summary>
        /// Pairs with PlayerTeamGetReq above; both read the TeamGet entries of MsgNo.
        /// </summary>
        public const int TeamGetRes = MsgNo.TeamGetRes;
        public const int PlayerTeamConfigNtf = MsgNo.TeamConfigNtf;
        public const int NearByTeamListGetReq = MsgNo.NearByTeamListGetReq;
        public const int NearByTeamListGetRes = MsgNo.NearByTeamListGetRes;
        public const int TeamListGetByRecruitReq = MsgNo.TeamListGetByRecruitReq;
        public const int TeamListGetRes = MsgNo.TeamListGetRes;
        public const int TeamApplyReq = MsgNo.TeamApplyReq;
        public const int TeamApplyRes = MsgNo.TeamApplyRes;
        public const int TeamApplyByRoleIdReq = MsgNo.TeamApplyByRoleIdReq;
        public const int TeamApplyTrap = MsgNo.TeamApplyTrap;
        public const int TeamApplyListClearNtf = MsgNo.TeamApplyListClearNtf;
        public const int TeamApprovalNtf = MsgNo.TeamApprovalNtf;
        public const int TeamInviteReq = MsgNo.TeamInviteReq;
        public const int TeamInviteTrap = MsgNo.TeamInviteTrap;
        public const int TeamBeInvitedReq = MsgNo.TeamBeInvitedReq;
        public const int TeamMusterNtf = MsgNo.TeamMusterNtf;
        public const int TeamMusterTrap = MsgNo.TeamMusterTrap;
        public const int TeamJoinTrap = MsgNo.TeamJoinTrap;
        public const int TeamKickoffNtf = MsgNo.TeamKickoffNtf;
        public const int TeamLeaveNtf = MsgNo.TeamLeaveNtf;
        public const int TeamLeaveTrap = MsgNo.TeamLeaveTrap;
        public const int TeamTransferCaptainNtf = MsgNo.TeamTransferCaptainNtf;
        public const int TeamTransferCaptainTrap = MsgNo.TeamTransferCaptainTrap;
        public const int TeamMemberOnlineInfoTrap = MsgNo.TeamMemberOnlineInfoTrap;
    }
}
