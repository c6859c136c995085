using EvtType = Lannono.Logic.EvtType;

namespace Lannono.Base
{
    /// <summary>
    /// Event ids raised by fight units and the friend list, and heard by welfare screens. Each is
    /// the EvtType id of the event it meets; ids with no partner take own values from 20400.
    /// </summary>
    public static class GameEvent
    {
        public const int FIGHT_CHECK_DIE = (int)EvtType.FightBuffHitInfo;
        public const int UI_SHOW_UNITBOARD = (int)EvtType.FightUnitRemove;
        public const int AI_ATTACKEVT = (int)EvtType.FightAttack;
        public const int FIGHT_HURT = (int)EvtType.FightHurt;
        public const int FIGHT_REMOVE_HITEFFECT = (int)EvtType.FightDie;
        public const int FIGHT_UNIT_REMOVE = (int)EvtType.FightRevive;
        public const int SYS_SHOW_NOTICEMSG = (int)EvtType.Error;
        public const int PLAYER_SKILL = (int)EvtType.FightUseSkill;
        public const int CURTAIN_REMOVE = 20401;
        public const int FriendAfterReFollow = (int)EvtType.FriendListRefresh;
        public const int FriendHasBeApplied = (int)EvtType.FriendAddTrap;
        public const int ChatInfoAlert = (int)EvtType.ErrorTips;
        public const int OpErrorNtf = (int)EvtType.Error;
        public const int FriendBeAddNtfFriendList = (int)EvtType.FriendBeAddNtf;
        public const int UIRefreshView = (int)EvtType.WelfareSetItemState;
        public const int UIWelfareRefresh = (int)EvtType.WelfareItemStateRefresh;
        public const int PhaseActGetInfoRes = (int)EvtType.PhaseGetInfoRes;
        public const int OnRefreshMainRoleInfo = 20402;
    }
}
