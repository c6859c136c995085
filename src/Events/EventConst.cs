using EvtType = Lannono.Logic.EvtType;

namespace Lannono.UI.Common
{
    /// <summary>
    /// Event ids of the auto-move and loading widgets, taken from EvtType; ids with no partner
    /// elsewhere take own values from 20900.
    /// </summary>
    public static class EventConst
    {
        public const int Event_AutoMove = (int)EvtType.FightMove;
        public const int Event_Loading_Process = (int)EvtType.SceneAdditiveProgress;
        public const int Event_NPCTalk = (int)EvtType.NPCTalk;
        public const int Event_RoleDie = (int)EvtType.FightDie;
        /// <summary>
        /// The scene is loaded (GameEventType.SceneLoadComplete on each entry, or the loading widget closed): a walk
        /// resumes.
        /// </summary>
        public const int Event_Scene_Load = (int)EvtType.OnLoadGuide;
        public const int Event_OnOpenHouSeWindow = 20901;
        public const int Event_RefreshTime = 20902;
    }
}
