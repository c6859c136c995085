namespace Lannono.Logic.Social
{
    /// <summary>
    /// Event ids raised by the team and social-info logic, taken from EvtType; ids nobody hears
    /// take own values from 20700.
    /// </summary>
    public static class EventCmd
    {
        public const int ROLE_UPDATE_INFO = (int)EvtType.SOCIAL_INFO_GET_RSP;
        public const int RoleIdMappingFinished = (int)EvtType.RoleFind;
        public const int SocialInfoUPdateFinished = (int)EvtType.OnSocialInfoGet;
        public const int MAN_TEAM_CHANGE = (int)EvtType.TeamListRefresh;
        public const int MAN_TEAM_CONFIG = 20700;
        public const int MAN_TEAM_APPLY_FAIL = (int)EvtType.Error;
        public const int PlayerTeamApplyTrap = (int)EvtType.TeamApplyTrap;
        public const int PlayerTeamInviteTrap = (int)EvtType.TeamInvite;
        public const int PlayerTeamMusterTrap = (int)EvtType.TeamMuster;
    }
}
