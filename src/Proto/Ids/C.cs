namespace Lannono.Proto.CS
{
    /// <summary>
    /// Skill message ids (used without a cast as int). Message ids come from MsgNo, the one numbering.
    /// </summary>
    public static class C
    {
        public const int Cg_Skill_Get_Combo_Skill_Infos_Req = MsgNo.SkillGetComboSkillInfosReq;
        public const int Sg_Skill_Get_Combo_Skill_Infos_Res = MsgNo.SkillGetComboSkillInfosRes;
        public const int Cg_Skill_Learn_Req = MsgNo.SkillLearnReq;
        public const int Sg_Skill_Learn_Res = MsgNo.SkillLearnRes;
        public const int Cg_Skill_Up_Req = MsgNo.SkillUpReq;
        public const int Sg_Skill_Up_Res = MsgNo.SkillUpRes;
        public const int Cg_Skill_Slot_Update_Req = MsgNo.SkillSlotUpdateReq;
        public const int Sg_Skill_Slot_Update_Res = MsgNo.SkillSlotUpdateRes;
        public const int Sg_Skill_Infos_Trap = MsgNo.SkillInfosTrap;
        public const int Sg_Skill_Info_Trap = MsgNo.SkillInfoTrap;
        public const int Sg_Skill_Slots_Trap = MsgNo.SkillSlotInfosTrap;
    }
}
