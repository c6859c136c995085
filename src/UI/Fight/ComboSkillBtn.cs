/*
 * A skill button that takes its skill from the main role's combo skill bar by its input key rather
 * than by slot position. For the AttackA key only, the fatal-switch event swaps the shown skill.
 * True restores the id last fetched by GetSkillID. False shows the BREAK slot's skill when that
 * slot holds one.
 */
using Lannono.Base;

namespace Lannono.UI.Fight
{
    public class ComboSkillBtn : SkillBoarBtn
    {
        private ulong targetID;
        private int _originSkillid;
        public override void Awake()
        {
            base.Awake();
            EvtDispatcher.Register((int)Proto.EventId.EVENT_COMBOSKILL_TOFATAL, ChangeToRedSkill);
        }

        public override void OnDestroy()
        {
            EvtDispatcher.Remove((int)Proto.EventId.EVENT_COMBOSKILL_TOFATAL, ChangeToRedSkill);
        }
        
        protected override int GetSkillID()
        {
            // The id is cached so ChangeToRedSkill can switch back to it later.
            _originSkillid = Helper.MainRole.ComboSkillBar.GetComboSkillID(_key);
            return _originSkillid;
        }

        private void ChangeToRedSkill(object obj)
        {
            if (_key != InputManager.InputKeyType.AttackA)
                return;
            if ((bool) obj)
            {
                ChangSkill(_originSkillid);
            }
            else
            {
                int redSkillid = Helper.MainRole.ComboSkillBar.GetSkillIDByPos((int) Proto.CS.ComboSkillSlotPos.COMBO_SKILL_SLOT_BREAK);
                if (redSkillid != 0)
                    ChangSkill(redSkillid);
            }
        }
    }
}
