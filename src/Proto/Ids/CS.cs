namespace Lannono.Proto.CS
{
    /// <summary>
    /// Chat, equipment-view and quest message ids (cast to uint), and, nested, Key (CS.Key.X). Message ids
    /// come from MsgNo, the one numbering.
    /// </summary>
    public static class CS
    {
        public const int IM_Chat_Rly = MsgNo.IMChatRly;
        public const int Equip_View_Req = MsgNo.EquipViewReq;
        public const int Equip_View_Res = MsgNo.EquipViewRes;
        public const int Quest_Get_Res = MsgNo.QuestGetRes;
        public const int Quest_New_Trap = MsgNo.QuestNewTrap;
        public const int Quest_Complete_Trap = MsgNo.QuestCompleteTrap;
        public const int Quest_Commit_Res = MsgNo.QuestCommitRes;
        public const int Quest_ActiveCount_Trap = MsgNo.QuestActiveCountTrap;
        public const int Quest_ActiveAward_Get_Req = MsgNo.QuestActiveAwardGetReq;
        public const int Quest_ActiveAward_Get_Res = MsgNo.QuestActiveAwardGetRes;

        /// <summary>Compose answer as the compose panel registers it.</summary>
        public enum Key
        {
            itemComposeRes = MsgNo.ItemComposeRes,
        }
    }
}
