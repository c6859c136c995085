namespace Lannono.UI.Culture.Skill
{
    /// <summary>
    /// Values of SkillData.type: combo skills (the base attack of each class, with a SkillComboHash
    /// row) and the special skills learned on the skill tree.
    /// </summary>
    public enum SkillType
    {
        SkillTypeCombo = 1,
        SkillTypeSpec = 2,
    }
}
