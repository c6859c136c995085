namespace Lannono.Logic.Culture
{
    /// <summary>
    /// Event ids raised by the skill tables and heard by fight actors, taken from EvtType.
    /// </summary>
    public static class Events
    {
        public const int SkillLearned = (int)EvtType.LearnSkill;
        public const int SkillLevelUp = (int)EvtType.UpSkill;
        public const int UiSkillBarUpdate = (int)EvtType.ChangeSkillSlot;
        public const int UnitShowFlyText = (int)EvtType.FightBuffHitInfo;
    }
}
