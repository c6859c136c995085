using EvtType = Lannono.Logic.EvtType;

namespace Lannono.Proto.CS
{
    /// <summary>
    /// Event ids between the auto-playing widgets and the rest of the client (not message ids),
    /// taken from EvtType; ids with no partner take own values from 21500.
    /// </summary>
    public static class MQ2Fight
    {
        public const int C2SArea = (int)EvtType.TriggerEnter;
        public const int C2SPlayingAutoCallBack = (int)EvtType.PlayingAutoCallBack;
        public const int C2SPlayingAutoExit = (int)EvtType.PlayingAutoExit;
        public const int C2SPlayingAutoDeadBoss = (int)EvtType.PlayingAutoDeadBoss;
        public const int C2SPlayingAutoBeIdle = (int)EvtType.PlayingAutoBeIdle;
        public const int C2SStopNavigation = 21500;
        public const int C2SRefreshRadioBtn = (int)EvtType.PlayingAutoOpen;
        public const int C2SQueryTargetResult = (int)EvtType.PlayingAutoFightTraget;
        public const int C2SGM_KillMonster = (int)EvtType.FightMonsterKilled;
        public const int C2SStopAttack = 21501;
        public const int C2SPMMove = (int)EvtType.FightMove;
    }
}
