namespace Lannono.Logic.Playing
{
    /// <summary>
    /// Event ids raised by the playing (dungeon) logic. They are also the condition types put in
    /// TypeParamVal.type, so they are int constants. Each is the EvtType id the playing widgets
    /// hear; ids nobody hears take own values from 21400.
    /// </summary>
    public static class PlayingUI
    {
        public const int PlayingPriorityLowEvt = (int)EvtType.ErrorTips;
        public const int PassLeve = (int)EvtType.PlayingEnterGhostCity;
        public const int PlayingEnterEvt = (int)EvtType.PlayingReady;
        public const int PlayingRaidStartEvt = 21400;
        public const int PlayingEnterErrEvt = (int)EvtType.PlayingError;
        public const int PlayingReport = (int)EvtType.PlayingFinish;
        public const int PlayingKillLastBoss = 21401;
        public const int PlayingEnterSussfulEvt = (int)EvtType.PlayingBegin;
        public const int PlayingCountShowEvt = (int)EvtType.PlayingCount;
        public const int PlayingTeamClear = (int)EvtType.PlayingLeave;
        public const int ContinueTower = (int)EvtType.PlayingTowerNext;
        public const int PlayingTeamReadyTrapEvt = (int)EvtType.PlayingTeamReady;
        public const int PlayingTeamReadyErrorTrap = (int)EvtType.PlayingTeamReadyErrorTrap;
        public const int AutoSwitchToNextBoss = (int)EvtType.PlayingAutoDeadBoss;
    }
}
