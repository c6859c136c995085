using EvtType = Lannono.Logic.EvtType;

namespace Lannono.UI
{
    /// <summary>
    /// Event ids of the quest-executing and shop widgets. Some are also quest condition types read
    /// from the tables (case labels, compared with int), so they are int constants taken from
    /// EvtType; ids with no partner take own values from 21600.
    /// </summary>
    public static class EvtDefine
    {
        /// <summary>
        /// Heard with a bool "is reconnect" payload that nothing raises.
        /// </summary>
        public const int SceneEnter = 21600;
        public const int ArrivingEvent = (int)EvtType.NPCTalk;
        public const int AwardRewardWidget = 21601;
        public const int OnTaskToExecuteQuest = (int)EvtType.QuestAuto;
        public const int OnCancelFullScreenWidget = 21602;
        public const int HintWidget = (int)EvtType.ErrorTips;
        public const int SSceneEnter = (int)EvtType.SceneEnter;
        public const int PlayerLevelUp = (int)EvtType.RoleLevelUp;
    }
}
