/*
 * Fills the combo-skill detail panel that SkillInfoWidget drives through Init and SP refreshes.
 * CreateGrid places a read-only cell at _tfSkillPos and switches between the learn and configure
 * buttons. It shows either the combo SP cost or the current SP against that cost. ShowSkillUpLimit
 * builds the requirement text for an unlearned skill from the level, attribute and
 * prerequisite-skill limits, with unmet parts in red. Pressing configure, once the skill is
 * learned and equippable, hides this panel and hands off to the linked tree widget.
 */
using Lannono.Base;
using Lannono.DataMgr;
using Lannono.Logic.Culture;
using Lannono.Proto.Com;
using Lannono.Proto.CS;
using Lannono.Proto.FM;
using Lannono.UI.Base;
using Lannono.UI.Common;
using System.Collections.Generic;
using UnityEngine.UI;
using CLSkill = Lannono.Logic.Culture.Skill;

namespace Lannono.UI.Culture.Skill
{
    public class ComboSkillInfoWidget : SkillInfoWidget<ComboSkillInfoWidget>
    {
        /// <summary>
        /// The tree widget that configure hands back to. When it is null, configure only hides this
        /// panel.
        /// </summary>
        public ComboSkillTreeWidget Tree;

        protected override void OnClickConfig()
        {
            CLSkill lcSkill = Helper.MainRole.Skills.Get(Id, false);
            if (lcSkill == null)
            {
                PromptBoxMgr.Open(DataMgr.Wrapper.Language.GetStr("ui_skill_notstudy"), 1);
                return;
            }
            if (!lcSkill.CanBeEquip())
            {
                PromptBoxMgr.Open(DataMgr.Wrapper.Language.GetStr("ui_skill_cannotconfig"), 1);
                return;
            }
            // The panel hides itself before Tree is told to change. With no Tree, the panel just
            // closes.
            this.gameObject.SetActive(false);
            Tree?.SetBaseOptChange(true, true);
        }

        protected override void CreateGrid(SkillData dtSkill, CLSkill lcSkill)
        {
            // Init and SPRefresh clear _tfSkillPos before calling this, so only one cell sits
            // there at a time.
            TipsComboSkillGridWidget grid = Widget<TipsComboSkillGridWidget>.Create("Culture/Skill/SkillGridWidget");
            grid.Id = Id;
            Utils.SetParent(_tfSkillPos, grid.transform);
            // The Id is expected to have a combo row, since sp_point is read from it directly in
            // both branches.
            SkillComboData combo = DataMgr.Wrapper.SkillComboHash.GetUnit(Id, true);
            if (lcSkill == null)
            {
                _btnStudy.gameObject.SetActive(true);
                _btnConfig.gameObject.SetActive(false);
                _txtStudy.text = DataMgr.Wrapper.Language.GetStr("ui_skill_learn");
                // For an unlearned skill, the full cost is shown and the bar is full.
                _spTxt.text = combo.sp_point.ToString();
                _spImg.fillAmount = 1f;
            }
            else
            {
                _btnStudy.gameObject.SetActive(false);
                _btnConfig.gameObject.SetActive(true);
                if (lcSkill.IsConsumeSp())
                {
                    // For example, sp 3 with sp_point 10 shows "3/10" and fills 0.3 of the bar.
                    // The add-SP button is turned on only while sp is below sp_point.
                    _spTxt.text = lcSkill.SkillInfo.sp + "/" + combo.sp_point;
                    _spImg.fillAmount = (float)lcSkill.SkillInfo.sp / (float)combo.sp_point;
                    if (combo.sp_point > lcSkill.SkillInfo.sp)
                    {
                        _btnAddSp.gameObject.SetActive(true);
                    }
                }
                else
                {
                    // Skills that do not consume SP show only the cost, with a full bar.
                    _spTxt.text = combo.sp_point.ToString();
                    _spImg.fillAmount = 1f;
                }
            }
        }

        protected override void ShowSkillUpLimit(SkillData dtSkill, CLSkill lcSkill)
        {
            string str = string.Empty;
            if (lcSkill != null)
            {
                // A learned skill gets a fixed tip, and the limit area, including the cost-item
                // position under it, is hidden.
                _txtLimit.text = DataMgr.Wrapper.Language.GetStr("ui_skill_baseskill_uptips");
                _tfLimitPos.gameObject.SetActive(false);
            }
            else
            {
                _tfLimitPos.gameObject.SetActive(true);
                // The level line appears only while the role is below level_limit. The attribute
                // and prerequisite lines are added whenever they have entries, each on its own
                // line after any earlier one.
                if (Helper.MainRole.RoleInfo.level < dtSkill.level_limit)
                {
                    str = Lannono.DataMgr.Wrapper.Language.GetStr("等级需求：") + "<color=#FF0000FF>" + string.Format(Lannono.DataMgr.Wrapper.Language.GetStr("ui_upgrade_level"), dtSkill.level_limit) + "</color>";
                }
                string szAttrLimit = GetAttrLimitStr(dtSkill.attr_point_limits);
                if (szAttrLimit != string.Empty)
                {
                    if (str != string.Empty)
                    {
                        str = str + "\n";
                    }
                    str = str + Lannono.DataMgr.Wrapper.Language.GetStr("属性需求：") + szAttrLimit;
                }
                string szPreSkillLimit = GetPreSkillLimitStr(dtSkill.skill_limits);
                if (szPreSkillLimit != string.Empty)
                {
                    if (str != string.Empty)
                    {
                        str = str + "\n";
                    }
                    str = str + Lannono.DataMgr.Wrapper.Language.GetStr("前置技能：") + szPreSkillLimit;
                }
                _txtLimit.text = str;
            }
        }
        /// <summary>
        /// Lists each limit with a positive type and value as "name value", coloured red when the
        /// main role's stat is below it. Types 1 to 4 check strength, agility, spirit and magic.
        /// Other positive types are listed but never marked red. Trim removes the leading space.
        /// </summary>
        private string GetAttrLimitStr(List<TypeVal> limits)
        {
            string szLimits = string.Empty;
            if (limits == null || limits.Count < 1)
            {
                return szLimits;
            }
            RoleAttr attr = Helper.MainRole.RoleAttr;
            foreach (TypeVal lm in limits)
            {
                if ((lm.val > 0) && (lm.type > 0))
                {
                    bool bLess = false;
                    if (lm.type == 1)
                    {
                        bLess = attr.strength < lm.val;
                    }
                    else if (lm.type == 2)
                    {
                        bLess = attr.agility < lm.val;
                    }
                    else if (lm.type == 3)
                    {
                        bLess = attr.spirit < lm.val;
                    }
                    else if (lm.type == 4)
                    {
                        bLess = attr.magic < lm.val;
                    }
                    if (bLess)
                    {
                        szLimits += " <color=#FF0000FF>" + string.Format("{0} {1}", Utils.GetAttrStr(lm.type, false), lm.val) + "</color>";
                    }
                    else
                    {
                        szLimits += " " + string.Format("{0} {1}", Utils.GetAttrStr(lm.type, false), lm.val);
                    }
                }
            }
            return szLimits.Trim();
        }
        /// <summary>
        /// Each entry's type is a skill id and its val is a required level. An entry is shown
        /// through the localized format and turned red when the role lacks that skill or has it
        /// below that level.
        /// </summary>
        private string GetPreSkillLimitStr(List<Proto.Com.TypeVal> limits)
        {
            string szLimits = string.Empty;
            if (limits == null || limits.Count == 0)
            {
                return szLimits;
            }
            List<Proto.Com.TypeVal> lim = new List<Proto.Com.TypeVal>(limits);
            foreach (Proto.Com.TypeVal lm in lim)
            {
                if ((lm.val > 0) && (lm.type > 0))
                {
                    // SkillHash is read with true, and the name is taken straight from the result,
                    // so each prerequisite id must exist in the skill data.
                    string szData = string.Format(DataMgr.Wrapper.Language.GetStr("{0}{1}级 "), DataMgr.Wrapper.Language.GetStr(DataMgr.Wrapper.SkillHash.GetUnit(lm.type, true).name), lm.val);
                    CLSkill clSkill = Helper.MainRole.Skills.Get(lm.type, false);
                    if (clSkill == null || (clSkill.SkillInfo.level < lm.val))
                    {
                        szData = "<color=#FF0000FF>" + szData + "</color>";
                    }
                    szLimits += szData;
                }
            }
            // Trim removes any spaces left at the ends after joining the entries.
            return szLimits.Trim();
        }
    }
}
