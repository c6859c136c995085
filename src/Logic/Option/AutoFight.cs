/*
 * Keeps one role's auto-battle settings and chooses what to do on each step. The settings cover HP
 * and MP potion use and thresholds, which potion items to use, auto pickup, team and apply
 * acceptance, fight range and the selected skills. The constructor reads every setting from
 * per-role preferences and each setter writes its value back, so Option must already hold the main
 * role's id. Selected skills are split into buff skills and plain skills. Buff add and delete
 * events for the role take a buff skill out of rotation while its buff is active and return it
 * when the buff ends. AutoUseSkill tries the remaining buff skills before the plain ones. When the
 * chosen potion is gone or used up, the potion methods fall back to the strongest potion in the
 * inventory.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Lannono.Base;
using Lannono.Proto.Com;
using Lannono.Proto.CS;
using Lannono.Logic.Culture;
using Lannono.Logic.Fight;
using Lannono.Proto.FM;
using Lannono.DataMgr.Wrapper;

namespace Lannono.Logic.Option
{
    public class AutoFight
    {
        public bool UseHP { get; private set; }
        public float UseHPValue { get; private set; }
        public bool UseMP { get; private set; }
        public float UseMPValue { get; private set; }
        public bool AutoPick { get; private set; }
        public bool AutoAgreeTeam { get; set; }
        public bool AutoAgreeApply { get; set; }
        private int _fightRange;
        /// <summary>
        /// Item instance ids of the current potions, not data ids; 0 when none was saved.
        /// </summary>
        public ulong _curHPPotionID;
        public ulong _curMPPotionID;
        public Vector3 StartPos { get; private set; }
        public bool InAutoFight { get; set; }
        /// <summary>
        /// Set only when the player picks a potion by hand. While set, turning auto fight on keeps
        /// that choice instead of choosing the strongest potion. Both start false in every new
        /// instance.
        /// </summary>
        private bool _playerSetHP = false;
        private bool _playerSetMP = false;
        private List<int> _selectedSkill;
        /// <summary>
        /// Maps a buff id to the selected skill that applies it. IsBUffSkill fills it, and the buff
        /// events use it to find the skill.
        /// </summary>
        private Dictionary<int, int> _buffIDToSkill;

        /// <summary>
        /// Skills AutoUseSkill may try now: _canUseSkill holds selected plain skills, and
        /// _canUseBuff holds selected buff skills whose buff is not currently on the role.
        /// </summary>
        private List<int> _canUseSkill;
        private List<int> _canUseBuff;

        /// <summary>
        /// _showPotionErrorTime is the minimum number of seconds between potion tips, taken from
        /// the misc table; _showPotionErrorTimer is the Time.time of the last tip shown.
        /// </summary>
        private float _showPotionErrorTime;
        private float _showPotionErrorTimer;

        public AutoFight(ulong roleID)
        {
            _buffIDToSkill = new Dictionary<int, int>();
            _selectedSkill = new List<int>();
            _canUseSkill = new List<int>();
            _canUseBuff = new List<int>();

            _showPotionErrorTime = MiscHash.GetUnit("auto_potion_tip_time").value;
            _showPotionErrorTimer = 0;
            UseHPValue = Option.MainRoleGetFloat("AutoFightHP", 0.5f);
            UseMPValue = Option.MainRoleGetFloat("AutoFightMP", 0.5f);
            AutoPick = Option.MainRoleGetInt("AutoPick", 1) == 1;
            AutoAgreeTeam = Option.MainRoleGetInt("AutoAgreeTeam", 1) == 1;
            AutoAgreeApply = Option.MainRoleGetInt("AutoAgreeApply", 1) == 1;
            UseHP = Option.MainRoleGetInt("UseHP", 1) == 1;
            UseMP = Option.MainRoleGetInt("UseMP", 1) == 1;
            // Potion ids are stored as strings and parsed back, with "0" when absent.
            _curHPPotionID = UInt64.Parse(Option.MainRoleGetString("HPPotion", "0"));
            _curMPPotionID = UInt64.Parse(Option.MainRoleGetString("MPPotion", "0"));
            _fightRange = Option.MainRoleGetInt("AutoFightRange", 10);
            // 加载技能ID
            int cnt = Option.MainRoleGetInt("SelectedSkillCount");
            // Skills are saved as SelectedSkillCount plus SelectedSkillID_0, SelectedSkillID_1 and
            // so on. Zero entries are skipped, and each skill is classed here as a buff or plain
            // skill.
            for (int i = 0; i < cnt; i++)
            {
                int skillId = Option.MainRoleGetInt("SelectedSkillID_" + i);
                if (skillId == 0)
                    continue;
                else
                {
                    _selectedSkill.Add(skillId);
                    if (IsBUffSkill(skillId))
                        _canUseBuff.Add(skillId);
                    else
                        _canUseSkill.Add(skillId);
                }
            }

            // Events are filtered by the given role id, so only that role's buff changes reach
            // this instance.
            EvtDispatcher.Register((ushort)EventID.FightBuffDel, OnBuffDelete, roleID);
            EvtDispatcher.Register((ushort)EventID.AddFightBuff, OnFightBuffAdd, roleID);
        }

        ~AutoFight()
        {
            EvtDispatcher.Remove((ushort)EventID.AddFightBuff, OnFightBuffAdd, Helper.MainRole.Id);
            EvtDispatcher.Remove((ushort)EventID.FightBuffDel, OnBuffDelete, Helper.MainRole.Id);
        }

        void OnFightBuffAdd(object obj)
        {
            // An applied buff whose skill is mapped takes that skill out of _canUseBuff, so the
            // skill is not cast again while the buff lasts.
            int buffId = (int)obj;
            if (_buffIDToSkill.ContainsKey(buffId))
            {
                int skillId = _buffIDToSkill[buffId];
                if (_canUseBuff.Contains(skillId))
                    _canUseBuff.Remove(skillId);
            }
        }

        /// <summary>
        /// Adds the skill only when it is not already in the list, so it appears at most once.
        /// </summary>
        void OnBuffDelete(object obj)
        {
            // A returned skill goes to the end of _canUseBuff, so its priority can shift. With
            // buff skills [A, B], A's buff starting leaves [B], and its ending gives [B, A].
            int buffId = (int)obj;
            if (_buffIDToSkill.ContainsKey(buffId))
            {
                int skillId = _buffIDToSkill[buffId];
                if (!_canUseBuff.Contains(skillId))
                    _canUseBuff.Add(skillId);
            }
        }

        public bool IsBUffSkill(int skillID)
        {
            SkillData skillData = DataMgr.Wrapper.SkillHash.GetUnit(skillID, false);
            // Walks each phase of the skill and each buff in that phase. The first buff of type
            // BUFF_TYPE_BUFF marks a buff skill and is the only buff mapped to it.
            for (int i = 0; i < skillData.phase_ids.Count; i++)
            {
                PhaseData phaseData = PhaseHash.GetUnit(skillData.phase_ids[i]);
                for (int j = 0; j < phaseData.buff_ids.Count; j++)
                {
                    BuffData buffData = BuffHash.GetUnit(phaseData.buff_ids[j]);
                    if (buffData.type == BuffType.BUFF_TYPE_BUFF)
                    {
                        SetBuffIDToSkill(buffData.id, skillData.id);
                        return true;
                    }
                }
            }
            return false;
        }

        public void AutoFightOn(bool isOn, Vector3 startPositon)
        {
            InAutoFight = isOn;
            if (InAutoFight)
            {
                // The start position is recorded only when turning on; turning off keeps the last
                // one.
                StartPos = startPositon;

                // Without a manual choice, the strongest matching potion in the inventory becomes
                // the current one each time auto fight starts.
                if (!_playerSetHP)
                {
                    Item item = GetPotion(FightEffectType.FEFFECT_ADD_HP);
                    if (item != null)
                        SetHPPotion(item.ItemInfo);
                }
                if (!_playerSetMP)
                {
                    Item item = GetPotion(FightEffectType.FEFFECT_ADD_MP);
                    if (item != null)
                        SetMPPotion(item.ItemInfo);
                }
            }
        }

        public void SetUseHP(bool buseHP)
        {
            UseHP = buseHP;
            int val = 0;
            if (UseHP)
                val = 1;
            Option.MainRoleSaveInt("UseHP", val);
        }

        public void SetUseHPPotionValue(float hp)
        {
            UseHPValue = hp;
            Option.MainRoleSaveFloat("AutoFightHP", hp);
        }

        public void SetUseMPPotionValue(float mp)
        {
            UseMPValue = mp;
            Option.MainRoleSaveFloat("AutoFightMP", mp);
        }

        public void PlayerSetHPPotion(ItemInfo hp)
        {
            _playerSetHP = true;
            SetHPPotion(hp);
        }

        public void SetHPPotion(ItemInfo hp)
        {
            // Stores the item's instance id and binds its data id to the quick-buy skill slot; HP
            // uses slot index 1 and MP uses index 2.
            _curHPPotionID = hp.id;
            Option.MainRoleSaveString("HPPotion", hp.id.ToString());
            Helper.MainRole.Skills.ReqUpdateSkillSlot(SkillSlotType.SKILL_SLOT_QUICKBUY, hp.data_id, 1);
        }

        public Item GetHPPotion()
        {
            // A missing item or an empty stack (overlap_count 0) starts a search for the strongest
            // HP potion, which GetPotion also makes the current one.
            Item item = Helper.MainRole.Items.Get(_curHPPotionID);
            if (item == null || item.ItemInfo.overlap_count == 0)
            {
                item = GetPotion(FightEffectType.FEFFECT_ADD_HP);
            }
            return item;
        }

        public void SetUseMP(bool buseMP)
        {
            UseMP = buseMP;
            int val = 0;
            if (UseMP)
                val = 1;
            Option.MainRoleSaveInt("UseMP", val);
        }
        public Item GetMPPotion()
        {
            Item item = Helper.MainRole.Items.Get(_curMPPotionID);
            if (item == null || item.ItemInfo.overlap_count == 0)
            {
                item = GetPotion(FightEffectType.FEFFECT_ADD_MP);
            }
            return item;
        }

        public bool UseHPPotion()
        {
            if (GetHPPotion() != null)
            {
                // The request sends _curHPPotionID rather than the returned item. They agree
                // because the fallback in GetHPPotion has already made the found potion current.
                Helper.MainRole.Items.ItemUseReq(_curHPPotionID, 1);
                return true;
            }
            else
            {
                ShowPotionError("ui_tips_needhppotion");
            }
            
            return false;
        }

        public bool UseMPPotion()
        {
            if (GetMPPotion() != null)
            {
                Helper.MainRole.Items.ItemUseReq(_curMPPotionID, 1);
                return true;
            }
            else
            {
                ShowPotionError("ui_tips_needmppotion");
            }
            return false;
        }

        void ShowPotionError(string tip)
        {
            // Throttles tips: with a 5-second interval, a tip shown at time 12 blocks further tips
            // until the time passes 17. The timer starts at 0, so no tip appears in the first
            // interval after start.
            if (Time.time - _showPotionErrorTimer > _showPotionErrorTime)
            {
                EvtDispatcher.Dispatch((ushort)EventID.OnAutoFightBlue, tip);
                _showPotionErrorTimer = Time.time;
            }
        }

        public void PlayerSetMPPotion(ItemInfo mp)
        {
            _playerSetMP = true;
            SetMPPotion(mp);
        }
        void SetMPPotion(ItemInfo mp)
        {
            _curMPPotionID = mp.id;
            Option.MainRoleSaveString("MPPotion", mp.id.ToString());
            Helper.MainRole.Skills.ReqUpdateSkillSlot(SkillSlotType.SKILL_SLOT_QUICKBUY, mp.data_id, 2);
        }

        public void SetAutoPick(bool pick)
        {
            AutoPick = pick;
            // The scene's main role takes the new pickup setting at once only while auto fight is
            // on; otherwise the value is just stored.
            if (InAutoFight)
                Base.Singleton<Fight.Scene>.Instance.MainRole.PickItem = AutoPick;
            int val = 0;
            if (pick)
                val = 1;
            Option.MainRoleSaveInt("AutoPick", val);
        }
        public void SetAutoAgreeTeam(bool isAuto)
        {
            AutoAgreeTeam = isAuto;
            int val = 0;
            if (isAuto)
                val = 1;
            Option.MainRoleSaveInt("AutoAgreeTeam", val);
        }

        public void SetAutoAgreeApply(bool isAuto)
        {
            AutoAgreeApply = isAuto;
            int val = 0;
            if (isAuto)
                val = 1;
            Option.MainRoleSaveInt("AutoAgreeApply", val);
        }

        private Item GetPotion(FightEffectType attType)
        {
            // A found potion also becomes the current HP or MP potion and is saved. Other effect
            // types are returned without being stored.
            Item item = FindNewPotion(attType);
            if (item != null)
            {
                switch (attType)
                {
                    case FightEffectType.FEFFECT_ADD_HP:
                        SetHPPotion(item.ItemInfo);
                        break;
                    case FightEffectType.FEFFECT_ADD_MP:
                        SetMPPotion(item.ItemInfo);
                        break;
                }
            }
            return item;
        }

        Item FindNewPotion(FightEffectType attType)
        {
            var itr = Helper.MainRole.Items.GetValues();
            int type = (int)attType;
            int newEff = 0;
            Item ret = null;
            foreach (Item item in itr)
            {
                ItemData data = item.GetData();
                // Only usable miscellaneous items with a buff effect count. The buff id is derived
                // as the effect param times 10 plus 1, so param 5 looks up buff 51.
                if (data.classify == ItemClassify.ITEM_CLASSIFY_MISCELLANEOUSES && data.can_use)
                {
                    if (data.effect.type == (int)ItemEffectType.ITEM_EFFECT_BUFF)
                    {
                        BuffData buffData = BuffHash.GetUnit(data.effect.param * 10 + 1);
                        // The buff must match the wanted effect type and have a strictly larger
                        // param than the best so far, and ties keep the first item seen. The best
                        // starts at 0, so no buff with param 0 or less is ever chosen, and null
                        // comes back when nothing matches.
                        if (buffData.effect.type == type && buffData.effect.param > newEff)
                        {
                            newEff = buffData.effect.param;
                            ret = item;
                        }
                    }
                }
            }
            return ret;
        }
        public void SetFightRange(int range)
        {
            _fightRange = range;
            Option.MainRoleSaveInt("AutoFightRange", _fightRange);
        }
        public float GetFightRange()
        {
            // The int range is returned widened to float.
            return _fightRange;
        }

        public List<int> GetSelectedSkills()
        {
            // Returns the live list, so a caller's changes affect auto fight directly but are not
            // saved.
            return _selectedSkill;
        }

        public void SelectSkill(int id)
        {
            // Repeats are ignored. A new skill is classed, and the whole selection is saved again.
            if (!_selectedSkill.Contains(id))
            {
                _selectedSkill.Add(id);
                if (IsBUffSkill(id))
                    _canUseBuff.Add(id);
                else
                    _canUseSkill.Add(id);
                SaveSelectedSkillIDs();
            }
        }

        public void NoSelectSkill(int id)
        {
            if (_selectedSkill.Contains(id))
            {
                _selectedSkill.Remove(id);
                // Only the first mapping that points to the skill is removed. Breaking right after
                // Remove also stops enumeration of a dictionary that has just changed, which would
                // throw.
                foreach (var itr in _buffIDToSkill)
                {
                    if (itr.Value == id)
                    {
                        _buffIDToSkill.Remove(itr.Key);
                        break;
                    }
                }
                if (_canUseBuff.Contains(id)) _canUseBuff.Remove(id);
                if (_canUseSkill.Contains(id)) _canUseSkill.Remove(id);
                SaveSelectedSkillIDs();
            }
        }

        void SaveSelectedSkillIDs()
        {
            // The list is rewritten from index 0. Keys past the new count may remain, but the
            // constructor reads only up to SelectedSkillCount.
            Option.MainRoleSaveInt("SelectedSkillCount", _selectedSkill.Count);
            for (int i = 0; i < _selectedSkill.Count; i++)
            {
                int skillId = _selectedSkill[i];
                Option.MainRoleSaveInt("SelectedSkillID_" + i, skillId);
            }
        }

        public void SetBuffIDToSkill(int buffID, int skillID)
        {
            // The first skill mapped to a buff id keeps it; later mappings for that buff are
            // ignored.
            if (!_buffIDToSkill.ContainsKey(buffID))
                _buffIDToSkill.Add(buffID, skillID);
        }

        public bool IsSelectedSkill(int skillID)
        {
            return _selectedSkill.Contains(skillID);
        }

        public bool AutoUseSkill()
        {
            // Buff skills are tried before plain skills, each group in list order, and the first
            // skill that UseSkill accepts ends the step with true.
            for (int i = 0; i < _canUseBuff.Count; i++)
            {
                if (SkillController.UseSkill(_canUseBuff[i]))
                    return true;
            }

            for (int i = 0; i < _canUseSkill.Count; i++)
            {
                if (SkillController.UseSkill(_canUseSkill[i]))
                    return true;
            }
            return false;
        }
    }
}
