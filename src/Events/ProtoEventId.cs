using EvtType = Lannono.Logic.EvtType;

namespace Lannono.Proto
{
    /// <summary>
    /// Event ids of the skill board and auto-fight widgets (written Proto.EventId), taken from
    /// EvtType; ids with no partner take own values from 23500.
    /// </summary>
    public enum EventId
    {
        EVENT_COMBO_SKILL_NEED_SP = (int)EvtType.FightComboSkillNeedSP,
        EVENT_TEST_UNIT_CHECK = 23500,
        EVENT_COMBOSKILL_TOFATAL = (int)EvtType.FightUseComboSkill,
        EVENT_BATTLE_PLAYER_DIES = (int)EvtType.FightDie,
        EVENT_ON_CHANGE_SKILL_PAGE = 23501,
        EVENT_ON_CHANGE_SKILL_SLOT = (int)EvtType.ChangeSkillSlot,
        EVENT_ITEM_SKILL_BAR_UPDATE = (int)EvtType.BagItemCountChange,
        EVENT_AFTER_USE_SKILL = (int)EvtType.FightUseSkill,
    }
}
