/*
 * Builds one sub-tab per combo skill group available to the main role's class. OnGetTitles scans
 * every combo entry and keeps those whose skill exists, matches the role's class limit and has
 * type 1. It adds a localized title the first time each combo_group appears and maps the tab index
 * to that group in _groupIds. OnTabWidgets then creates a combo skill tree for the group mapped to
 * the requested tab.
 */
using System.Collections.Generic;
using System.Linq;
using Lannono.DataMgr.Wrapper;
using Lannono.Proto.FM;
using Lannono.UI.Base;
using Lannono.View;
using Wrapper = Lannono.DataMgr.Wrapper;

namespace Lannono.UI.Culture.Skill
{
	public class ComboSkillSubTabWidget : SkillSubTabWidget<ComboSkillSubTabWidget>
	{
		protected override void OnGetTitles(List<string> titles)
		{
			int num = 0;
			foreach (SkillComboData skillComboData in Wrapper.SkillComboHash.GetUnits())
			{
				SkillData unit = Wrapper.SkillHash.GetUnit(skillComboData.id, false);
				if (unit != null && unit.classes_limit == Helper.MainRole.RoleInfo.classes)
				{
					if (unit.type == 1)
					{
						// Groups are deduplicated against the mapped values, so tab order follows
						// first appearance.
						if (!this._groupIds.Values.Contains(skillComboData.combo_group))
						{
							titles.Add(Language.GetStr(skillComboData.combo_group.ToString()));
							this._groupIds.Add(num++, skillComboData.combo_group);
						}
					}
				}
			}
		}

		protected override void OnTabWidgets(TabIdx tabIdx, List<MonoBehaviourEx> widgets)
		{
			ComboSkillTreeWidget comboSkillTreeWidget = Widget<ComboSkillTreeWidget>.Create("Culture/Skill/ComboSkillTreeWidget");
			// The indexer throws if OnGetTitles did not map this tab index, so titles must be
			// gathered first.
			comboSkillTreeWidget.GroupId = this._groupIds[(int)tabIdx];
			widgets.Add(comboSkillTreeWidget);
		}
	}
}
