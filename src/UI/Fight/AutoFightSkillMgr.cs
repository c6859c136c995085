/*
 * Handles the event raised when a combo skill lacks SP, but only while Start has enabled
 * auto-fight. If more than two seconds have passed since the last item use, it requests use of one
 * SP item matching the skill. If there is no such item, it asks to put the class's first combo
 * skill into the combo slot that matches its combo type. Run does nothing and returns false; Start
 * only toggles the flag the handler checks.
 */
using Lannono.Base;
using Lannono.DataMgr.Wrapper;
using Lannono.Logic.Culture;
using Lannono.Proto.CS;
using Lannono.Proto.FM;
using UnityEngine;

namespace Lannono.UI.Fight
{
    class AutoFightSkillMgr:IAutoFight
    {
        private bool _autoChangeSkill;
        private float useSPItemTimer;

        public AutoFightSkillMgr()
        {
            // This subscription lives until OnDestroy, and the handler acts only while Start
            // has enabled auto-fight.
            EvtDispatcher.Register((int) Proto.EventId.EVENT_COMBO_SKILL_NEED_SP, OnComboSkillNeedSP);
        }

        public void OnDestroy()
        {
            EvtDispatcher.Remove((int) Proto.EventId.EVENT_COMBO_SKILL_NEED_SP, OnComboSkillNeedSP);
        }

        public bool Run()
        {
            return false;
        }

        public void Start(bool start)
        {
            _autoChangeSkill = start;
        }

        public AutoFight.AutoFightState State()
        {
            return AutoFight.AutoFightState.AFS_None;
        }

        private void OnComboSkillNeedSP(object obj)
        {
            if (!_autoChangeSkill)
                return;
            // The event payload must be a boxed int skill id; any other payload makes the unboxing
            // cast throw.
            int skillid = (int) obj;
           Item item = Helper.MainRole.Items.GetItemsByEffect((int)ItemEffect.ITEM_SP, skillid);
            // useSPItemTimer starts at 0, so the first event passes once Time.time exceeds 2
            // seconds; only an item use resets it, so the slot-update request can repeat on every
            // event.
            if (Time.time - useSPItemTimer > 2)
            {
                if (item != null)
                {
                    Helper.MainRole.Items.ItemUseReq(item.ItemInfo.id, 1);
                    useSPItemTimer = Time.time;
                }
                else
                {
                    ClassesData cd = Career.GetUnit(Helper.MainRole.RoleInfo.classes);
                    SkillComboData sc = SkillComboHash.GetUnit(cd.skills[0]);
                    // FATAL is the fallback slot for combo types other than BREAK and KILL.
                    ComboSkillSlotPos pos = ComboSkillSlotPos.COMBO_SKILL_SLOT_FATAL;
                    switch ((ComboSkillSubType) sc.combo_type)
                    {
                            case ComboSkillSubType.SKILL_TYPE_COMBO_BREAK:
                                pos = ComboSkillSlotPos.COMBO_SKILL_SLOT_BREAK;
                                break;
                            case ComboSkillSubType.SKILL_TYPE_COMBO_KILL:
                                pos =  ComboSkillSlotPos.COMBO_SKILL_SLOT_KILL;
                                break;
                    }
                    Helper.MainRole.Skills.ReqUpdateSkillSlot(SkillSlotType.SST_COMBO, cd.skills[0], (int) pos);
                }
            }
        }
    }
}
