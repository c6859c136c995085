namespace Lannono.Proto.CS
{
    /// <summary>
    /// Quest updates the quest widgets refresh on; ID_SS2CL_GAME_FIGHT_ENTITY_FIGHT_DEAD_NTF is an event id
    /// (EvtDispatcher): the fight death. Message ids come from MsgNo, the one numbering.
    /// </summary>
    public enum SSPacketID
    {
        ID_SS2CL_GAME_START_NTF = MsgNo.QuestGetRes,
        ID_SS2CL_GAME_PROGRESS_REBIND_FIELDS_NTF = MsgNo.QuestCondTrap,
        ID_SS2CL_GAME_ADD_QUEST_NTF = MsgNo.QuestNewTrap,
        ID_SS2CL_GAME_REMOVE_QUEST_NTF = MsgNo.QuestCommitRes,
        ID_SS2CL_GAME_CHANGE_QUEST_STATE_NTF = MsgNo.QuestCompleteTrap,
        ID_SS2CL_GAME_COMMIT_QUEST_REQ = MsgNo.QuestCommitReq,
        ID_SS2CL_GAME_ADD_QUEST_COND_VAL_NTF = MsgNo.QuestCondTrap,
        ID_SS2CL_GAME_REMOVE_QUEST_COND_VAL_NTF = MsgNo.QuestCondTrap,
        ID_SS2CL_GAME_UPDATE_QUEST_COND_VAL_NTF = MsgNo.QuestCondTrap,
        ID_SS2CL_GAME_UPDATE_QUEST_CUR_TRIGGER_INDEX_NTF = MsgNo.QuestCondTrap,
        ID_SS2CL_GAME_CHANGE_SCENE_SCRIPT_AREA_STATE_NTF = MsgNo.QuestSceneScriptAreaStateNtf,
        ID_SS2CL_GAME_FIGHT_ENTITY_FIGHT_DEAD_NTF = (int)Lannono.Logic.EvtType.FightDie,
    }
}
