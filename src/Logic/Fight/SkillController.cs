/*
 * Gates the main role's skills on cooldowns, skill points, resources and an active combo, and
 * chains a follow-up combo skill. Cooldowns are stored as absolute DateTime tick deadlines and
 * read back as remaining milliseconds. UseSkill only checks and triggers; the deadlines are set by
 * OnUseSkill when the Useskilltrap event for the main role arrives. Init must therefore run once
 * Helper.MainRole exists, and OnDestroy removes the same registration.
 */
using System;
using System.Collections.Generic;

using Lannono.Base;
using Lannono.DataMgr;
using Lannono.Proto.CS;
using Lannono.Proto.FM;
using Lannono.Logic.Culture;


namespace Lannono.Logic.Fight
{
    public static class SkillController
    {
        /// <summary>
        /// Per-skill deadline in ticks; a value of 0 reads as long expired.
        /// </summary>
        private static Dictionary<int, long> _skillCDs = new Dictionary<int, long>();
        //技能公共cd
        private static long _publicCD;
        //连击中
        private static bool _inCombo = false;


        public static void Init()
        {
            EvtDispatcher.Register(EventID.Useskilltrap, OnUseSkill, Helper.MainRole.Id);
        }

        public static void OnDestroy()
        {
            EvtDispatcher.Remove(EventID.Useskilltrap, OnUseSkill, Helper.MainRole.Id);
        }

        public static float GetPublicCD()
        {
            // Ticks are 100 ns, so dividing by 10000 gives ms: a deadline 15,000,000 ticks ahead
            // reads as 1500. The long division drops the fraction before the float conversion.
            float spanMs = (_publicCD - DateTime.Now.Ticks) / 10000;
            return spanMs > 0f ? spanMs : 0f;
        }

        public static float GetCD(int skillID)
        {
            if (!_skillCDs.ContainsKey(skillID))
            {
                // A skill not seen before is seeded with now, which reads as no cooldown.
                _skillCDs.Add(skillID, DateTime.Now.Ticks);
            }

            float spanMs = (_skillCDs[skillID] - DateTime.Now.Ticks) / 10000;
            return spanMs < 0f ? 0f : spanMs;
        }

        private static long GetTicks(float secondCD)
        {
            // Adds seconds times 10,000,000 ticks, so 1.5 s sets a deadline 15,000,000 ticks from
            // now.
            return DateTime.Now.Ticks + (long)(secondCD * 10000000);
        }

        /// <summary>
        /// Returns whether the skill was triggered. Error tips show only when showError is true,
        /// though ShowError itself defaults to showing.
        /// </summary>
        public static bool UseSkill(int skillID, bool showError = false)
        {
            if (!_skillCDs.ContainsKey(skillID))
            {
                _skillCDs.Add(skillID, 0);
            }
            if (CanUseSkill(skillID, showError))
            {
                Singleton<Scene>.Instance.MainRole.TriggerSkill(skillID);
                return true;
            }
            return false;

        }

        private static bool CanUseSkill(int skillID, bool showError)
        {
            SkillData sd = DataMgr.Wrapper.SkillHash.GetUnit(skillID);

            float publicCD = GetPublicCD();
            float skillCD = GetCD(skillID);
            // Either cooldown blocks the skill. With a 300 ms public cooldown and a 0 skill
            // cooldown, 300 > 0 fails the first test, and any positive skill cooldown fails the
            // second.
            if (publicCD > skillCD || skillCD > 0)
            {
                ShowError(ErrorCode.CdUnOver, showError);
                return false;
            }
            if (sd.type == 1 && !IsComboSkillConsumeSPEnough(skillID))
            {
                ShowError(ErrorCode.SpUnenough, showError);
                EvtDispatcher.Dispatch(EventID.FlashComboSkill, skillID);
                return false;
            }
            if (!IsSkillConsumeEnough(skillID))
            {
                ShowError(ErrorCode.MuUnenough, showError);
                return false;
            }
            // While a chained combo runs, every skill fails here without an error tip.
            return !_inCombo;
        }

        private static void ShowError(ErrorCode ec, bool show = true)
        {
            if (show)
            {
                EvtDispatcher.Dispatch(EventID.ErrorShowtip, ec);
            }
        }

        private static bool IsComboSkillConsumeSPEnough(int skillID)
        {
            SkillComboData comboSkill = DataMgr.Wrapper.SkillComboHash.GetUnit(skillID, false);
            // Only a combo entry with nonzero sp_point demands SP; the skill's current sp must
            // then reach sp_cost.
            if (comboSkill.sp_point != 0 && Helper.MainRole.Skills.Get(skillID).SkillInfo.sp < comboSkill.sp_cost)
            {
                return false;
            }
            return true;
        }

        private static bool IsSkillConsumeEnough(int skillID)
        {
            SkillData sd = DataMgr.Wrapper.SkillHash.GetUnit(skillID);
            if (Singleton<Scene>.Instance.MainRole == null)
            {
                return false;
            }
            // consume_type is cast to the attribute read from the main role, and the check passes
            // when that attribute is at least consume_val.
            if (Singleton<Scene>.Instance.MainRole.Attr[(AttrType)sd.consume_type] >= sd.consume_val)
            {
                return true;
            }
            return false;
        }

        private static void OnUseSkill(object obj)
        {
            SkillData sd = obj as SkillData;
            float coreCd = sd.cd;
            if (sd.type == 1)
            {
                OnUseComboSkill(sd);
            }
            else
            {
                // A normal skill sets a 1 s public cooldown; a combo skill sets its own in
                // OnUseComboSkill.
                _publicCD = GetTicks(1f);
            }
            _skillCDs[sd.id] = GetTicks(coreCd);
        }

        private static void OnUseComboSkill(SkillData sd)
        {
            // A combo skill in slot 1, 4 or 5 schedules the slot-2 skill against the current
            // target, if slot 2 holds one and a target exists. For cd 2.0 the delay is 1900.
            if (Helper.MainRole.ComboSkillBar.GetSkillIDByPos(1) == sd.id || Helper.MainRole.ComboSkillBar.GetSkillIDByPos(4) == sd.id ||
                Helper.MainRole.ComboSkillBar.GetSkillIDByPos(5) == sd.id)
            {
                if (Helper.MainRole.ComboSkillBar.GetSkillIDByPos(2) != 0 && Singleton<Scene>.Instance.MainRole.SelectedTarget != null)
                {
                    Helper.TimerHeap.CreateTimer((int)(sd.cd * 1000) - 100, UseRedComboSkill, Singleton<Scene>.Instance.MainRole.SelectedTarget.Id);
                }
            }
            // The public cooldown ends 0.15 s before the skill's own, for example 1.85 s for cd
            // 2.0.
            _publicCD = GetTicks(sd.cd - 0.15f);
        }

        private static void UseRedComboSkill(object param)
        {
            Unit host = Singleton<Scene>.Instance.MainRole.SelectedTarget;
            // The follow-up fires only if the same target is still selected and alive.
            if (host != null && host.Id == (UInt64)param && host.Attr[AttrType.Hp] > 0)
            {
                int skillID = Helper.MainRole.ComboSkillBar.GetSkillIDByPos(2);
                SkillData sd = DataMgr.Wrapper.SkillHash.GetUnit(skillID);
                if (UseSkill(skillID))
                {
                    // After a successful chain, all skills are blocked and combo active is
                    // dispatched as false. A timer of the slot-2 skill's cd times 1000 later lifts
                    // the block and dispatches true.
                    _inCombo = true;
                    EvtDispatcher.Dispatch(EventID.MainRoleComboActive, false);

                    Helper.TimerHeap.CreateTimer((int)(sd.cd * 1000), delegate(object p) { _inCombo = false; EvtDispatcher.Dispatch(EventID.MainRoleComboActive, true); 
                    }
                    );
                }
            }
        }
    }
}
