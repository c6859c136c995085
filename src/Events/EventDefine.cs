/*
 * Each constant is only an alias for an int id, so any two names holding the same value are one
 * event to every listener, whatever the names suggest.
 */
using EvtType = Lannono.Logic.EvtType;

namespace Lannono.Base
{
    /// <summary>
    /// Event ids heard by the login and playing screens, taken from the EvtType ids their raisers
    /// use; ids with no partner take own values from 20300.
    /// </summary>
    public static class EventDefine
    {
        public const int DIR_REFRESH = (int)EvtType.LoginServerGetRes;
        public const int ROLE_LIST_RES = (int)EvtType.RoleListRes;
        /// <summary>
        /// The own ids here run from 20300 to 20303; a value that matched an EvtType id would merge
        /// two unrelated events.
        /// </summary>
        public const int ON_SDK_EVENT = 20300;
        public const int SWITCH_DIR_CAMERA = 20301;
        /// <summary>
        /// This shares the ErrorTips id with T_SHOW_INFORMATION_NOTICE below, so a handler for
        /// either one also receives what is raised under the other.
        /// </summary>
        public const int PUSH_MSG = (int)EvtType.ErrorTips;
        public const int T_SHOW_INFORMATION_NOTICE = (int)EvtType.ErrorTips;
        public const int eFightDie = (int)EvtType.FightDie;
        public const int ePlayingStartLoadTime = (int)EvtType.PlayingBegin;
        public const int ePlayingReady = (int)EvtType.PlayingReady;
        public const int ePlayingFinish = (int)EvtType.PlayingFinish;
        public const int ePlayingEnterGhostCity = (int)EvtType.PlayingEnterGhostCity;
        public const int ePlayingTeamReady = (int)EvtType.PlayingTeamReady;
        public const int ePlayingLeave = (int)EvtType.PlayingLeave;
        public const int ePlayingTeamReadyError = (int)EvtType.PlayingTeamReadyErrorTrap;
        public const int ePlayingError = (int)EvtType.PlayingError;
        public const int ePlayingTowerNext = (int)EvtType.PlayingTowerNext;
        public const int ePlayingCancel = 20302;
        public const int ePlayingMemberCount = 20303;
    }
}
