/*
 * Detail panel for one normal skill of the main role. CreateGrid places the skill icon and shows
 * either a learn button or upgrade and config buttons. ShowSkillUpLimit shows the level
 * requirement and the next-level cost item. The click handlers send a learn or upgrade request, or
 * hide this panel and call SetAdvOptChange on Tree.
 */
using Lannono.DataMgr.Wrapper;
using Lannono.Logic.Culture;
using Lannono.Proto.FM;
using Lannono.UI.Base;
using Lannono.UI.Common;
using UnityEngine.UI;

namespace Lannono.UI.Culture.Skill
{
	public class NomalSkillInfoWidget : SkillInfoWidget<NomalSkillInfoWidget>
	{
		public NomalSkillTreeWidget Tree;

		/// <summary>
		/// A skill the role already has is upgraded; any other skill is learned. Id is narrowed to
		/// uint for the request.
		/// </summary>
		protected override void OnClickStudy()
		{
			if (Helper.MainRole.Skills.Get(this.Id, false) != null)
			{
				Helper.MainRole.Skills.ReqUpSkill((uint)this.Id);
				return;
			}
			Helper.MainRole.Skills.ReqLearnSkill((uint)this.Id);
		}

		protected override void OnClickConfig()
		{
			Lannono.Logic.Culture.Skill skill = Helper.MainRole.Skills.Get(this.Id, false);
			if (skill == null)
			{
				PromptBoxMgr.Open(Language.GetStr("ui_skill_notstudy"), 1);
				return;
			}
			if (!skill.CanBeEquip())
			{
				PromptBoxMgr.Open(Language.GetStr("ui_skill_cannotconfig"), 1);
				return;
			}
			// Only a learned, equippable skill reaches this point. The panel hides first, so a
			// null Tree leaves it hidden with nothing else done.
			base.gameObject.SetActive(false);
			NomalSkillTreeWidget tree = this.Tree;
			if (tree == null)
			{
				return;
			}
			tree.SetAdvOptChange(true, true);
		}

		protected override void CreateGrid(SkillData dtSkill, Lannono.Logic.Culture.Skill lcSkill)
		{
			TipsNormalSkillGridWidget tipsNormalSkillGridWidget = Widget<TipsNormalSkillGridWidget>.Create("Culture/Skill/SkillGridWidget");
			tipsNormalSkillGridWidget.Id = this.Id;
			Utils.SetParent(this._tfSkillPos, tipsNormalSkillGridWidget.transform);
			// The SP text and fill are set to fixed values: "0" and full.
			this._spTxt.text = "0";
			this._spImg.fillAmount = 1f;
			if (lcSkill == null)
			{
				this._txtStudy.text = Language.GetStr("ui_skill_learn");
				this._btnStudy.gameObject.SetActive(true);
				this._btnConfig.gameObject.SetActive(false);
				return;
			}
			this._txtStudy.text = Language.GetStr("ui_skill_up");
			// The upgrade button hides at max level, and the config button appears only for
			// equippable skills.
			this._btnStudy.gameObject.SetActive(!lcSkill.IsMaxLevel());
			this._btnConfig.gameObject.SetActive(lcSkill.CanBeEquip());
		}

		protected override void ShowSkillUpLimit(SkillData dtSkill, Lannono.Logic.Culture.Skill lcSkill)
		{
			string value = string.Empty;
			// Queries the next level's upgrade row: level 1 for an unlearned skill. For example, a
			// learned level-3 skill queries level 4.
			SkillUpgradeData unit = CultiveCommSkillUpHash.GetUnit(this.Id, (lcSkill == null) ? 1 : (lcSkill.SkillInfo.level + 1), false);
			// A learned skill with no next-level row is at max level, so the tip replaces the
			// limit area.
			if (lcSkill != null && unit == null)
			{
				this._txtLimit.text = Language.GetStr("ui_skill_maxleveltips");
				this._tfLimitPos.gameObject.SetActive(false);
				return;
			}
			this._tfLimitPos.gameObject.SetActive(true);
			// The requirement appears in red only while the role's level is below level_limit;
			// otherwise the text is empty.
			if (Helper.MainRole.RoleInfo.level < dtSkill.level_limit)
			{
				value = Language.GetStr("等级需求：") + "<color=#FF0000FF>" + string.Format(Language.GetStr("ui_upgrade_level"), dtSkill.level_limit) + "</color>";
			}
			this._txtLimit.text = value;
			// With no row, existing cost widgets are left in place.
			if (unit == null)
			{
				return;
			}
			// Old cost widgets are cleared first, and a cost with data id 0 or a count of 0 or
			// less shows none.
			Utils.DestroyChilds(this._tfCostItem);
			if (unit.cost_item.data_id != 0 && unit.cost_item.count > 0)
			{
				int data_id = unit.cost_item.data_id;
				ItemData unit2 = DataMgr.Wrapper.ItemHash.GetUnit(data_id, false);
				int itemCountByDataId = Utils.GetItemCountByDataId(unit.cost_item.data_id, true);
				Lannono.UI.Culture.Item.ConsumeBagGridWidget consumeBagGridWidget = Widget<Lannono.UI.Culture.Item.ConsumeBagGridWidget>.Create("Culture/Item/BagGridWidget");
				consumeBagGridWidget.NeedCount = unit.cost_item.count;
				consumeBagGridWidget.OwnedCount = itemCountByDataId;
				consumeBagGridWidget.Id = (ulong)unit.cost_item.data_id;
				Utils.SetParent(this._tfCostItem, consumeBagGridWidget.transform);
			}
		}
	}
}
