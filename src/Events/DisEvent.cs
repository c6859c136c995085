namespace Lannono.Logic.Social.Guild
{
    /// <summary>
    /// Event ids raised by the guild logic (always cast to ushort), taken from EvtType; ids nobody
    /// hears take own values from 21900.
    /// </summary>
    public enum DisEvent
    {
        ptRefreshMyContribution = (int)EvtType.GuildContributionChange,
        ptLearnSkillRes = (int)EvtType.LearnSkill,
        ptUpSkillRes = (int)EvtType.UpSkill,
        ptLeaveGuild = (int)EvtType.GuildKickOff,
        refreshRoleSetting = 21900,
    }
}
