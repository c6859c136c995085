/*
 * Keeps a role's skill bar slots keyed by slot position, filled from server slot pushes. The base
 * constructor registers the network handlers. On each slots push the subclass copies its own list
 * (combo, normal or item) into slots, and then the skill bar UI event is raised. The combo bar
 * also picks the skill for the main attack button from slot 1, falling back to slot 3. Lookups by
 * position or skill id scan every slot and return 0 when nothing matches.
 */
using Lannono.Base;
using Lannono.Proto;
using Lannono.Proto.Com;
using Lannono.Proto.CS;
using Lannono.Proto.FM;
using Lannono.DataMgr.Wrapper;
using Lannono.Net;
using Herm;

namespace Lannono.Logic.Culture
{
    public abstract class SkillBarHash : IObjHash<int, SkillSlotInfo>
    {
        private SkillHash _skills;

        public ulong RoleId { get; private set; }

        public SkillBarHash(ulong roleId, SkillHash skills)
        {
            RoleId = roleId;
            _skills = skills;
            // Channel is set before the two registrations below, which bind the handlers under
            // this role's id.
            Channel = RoleHash.Channel;
            Channel.Register(RoleId, C.Sg_Skill_Slots_Trap, OnSkillSlotsTrap);
            Channel.Register(RoleId, C.Sg_Skill_Slot_Update_Res, OnSkillSlotUpdateRes);
        }

        protected abstract void SetSkills(SkillSlotInfosTrap res);
        
        public void OnSkillSlotsTrap(MsgBody mb, int extId)
        {
            var res = mb.GetValue<SkillSlotInfosTrap>(extId);
            SetSkills(res);
            EvtDispatcher.Dispatch(Events.UiSkillBarUpdate);
        }

        /// <summary>
        /// The update response body is not read; the UI is only told to refresh and re-read the
        /// slots.
        /// </summary>
        private void OnSkillSlotUpdateRes(MsgBody mb, int extId)
        {
            EvtDispatcher.Dispatch(Events.UiSkillBarUpdate);
        }

        /// <summary>
        /// Returns the data_id of the first slot whose pos matches, or 0 when no slot has that
        /// position.
        /// </summary>
        public int GetSkillIDByPos(int nPos)
        {
            foreach (var v in GetValues())
            {
                if (v.pos == nPos)
                {
                    return v.data_id;
                }
            }
            return 0;
        }

        /// <summary>
        /// Returns the pos of the first slot holding the skill, or 0 when no slot holds it.
        /// </summary>
        public int GetSkillSlotPos(int nSkillId)
        {
            foreach (var v in GetValues())
            {
                if (v.data_id == nSkillId)
                {
                    return v.pos;
                }
            }
            return 0;
        }
    }

    public class ComboSkillBarHash : SkillBarHash
    {
        /// <summary>
        /// Skill for the big attack button, set in SetSkills. It stays 0 until a push puts a skill
        /// in slot 1 or 3, and keeps its previous value when both are 0.
        /// </summary>
        private int _bigBtnSkillID;
        public ComboSkillBarHash(ulong roleId, SkillHash skills) : base(roleId, skills) { }

        /// <summary>
        /// AttackA maps to the chosen big-button skill, AttackB to combo slot 4 and AttackC to slot
        /// 5; any other key yields 0.
        /// </summary>
        public int GetComboSkillID(InputManager.InputKeyType key)
        {
            var nComboSlot = 0;
            switch (key)
            {
                case InputManager.InputKeyType.AttackA:
                    nComboSlot = _bigBtnSkillID;
                    break;
                case InputManager.InputKeyType.AttackB:
                    nComboSlot = TryGetComboSkill(4);
                    break;
                case InputManager.InputKeyType.AttackC:
                    nComboSlot = TryGetComboSkill(5);
                    break;
            }
            return nComboSlot;
        }

        private int TryGetComboSkill(int comboSkillSlotPos)
        {
            // A slot that Get does not return gives 0 instead of a skill id.
            var info = Get(comboSkillSlotPos, false);
            if (info != null)
            {
                return info.data_id;
            }
            return 0;
        }

        protected override void SetSkills(SkillSlotInfosTrap res)
        {
            foreach (var info in res.combo_skill)
            {
                // Each pushed entry is written into the object Create returns for its position;
                // the loop only touches positions present in the push.
                var tempInfo = Create(info.pos);
                tempInfo.data_id = info.data_id;
                tempInfo.pos = info.pos;
            }

            // Slot 1 wins over slot 3: slot 1 = 0 and slot 3 = 2001 gives the big button 2001.
            // data_id is read from both results with no null check.
            var infoAtk = Get(1, true);
            var infoCh = Get(3, true);
            if (infoAtk.data_id != 0)
            {
                _bigBtnSkillID = infoAtk.data_id;
            }
            else if (infoCh.data_id != 0)
            {
                _bigBtnSkillID = infoCh.data_id;
            }
        }
    }

    public class NormalSkillBarHash : SkillBarHash
    {
        public NormalSkillBarHash(ulong roleId, SkillHash skills) : base(roleId, skills) { }
        /// <summary>
        /// Copies only the push's normal_skill list into slots; the combo and item lists are not
        /// read here.
        /// </summary>
        protected override void SetSkills(SkillSlotInfosTrap res)
        {
            foreach (var info in res.normal_skill)
            {
                var tempInfo = Create(info.pos);
                tempInfo.data_id = info.data_id;
                tempInfo.pos     = info.pos;
            }
        }
    }

    public class ItemSkillBarHash : SkillBarHash
    {
        public ItemSkillBarHash(ulong roleId, SkillHash skills) : base(roleId, skills) { }
        /// <summary>
        /// Same copy as the normal bar, but from the item_use list.
        /// </summary>
        protected override void SetSkills(SkillSlotInfosTrap res)
        {
            foreach (var info in res.item_use)
            {
                var tempInfo = Create(info.pos);
                tempInfo.data_id = info.data_id;
                tempInfo.pos     = info.pos;
            }
        }
    }

}
