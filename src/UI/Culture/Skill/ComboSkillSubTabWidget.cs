using System.Collections.Generic;
using System.Linq;
using Lannono.DataMgr.Wrapper;
using Lannono.Proto.FM;
using Lannono.UI.Base;
using Lannono.View;
using Wrapper = Lannono.DataMgr.Wrapper;

namespace Lannono.UI.Culture.Skill
{
	// Token: 0x02000068 RID: 104
	public class ComboSkillSubTabWidget : SkillSubTabWidget<ComboSkillSubTabWidget>
	{
		// Token: 0x060002FC RID: 764 RVA: 0x00011CD8 File Offset: 0x0000FED8
		protected override void OnGetTitles(List<string> titles)
		{
			int num = 0;
			// Builds one tab per distinct combo group among the type 1 skills of the main role's
			// class, keeping the table order.
			foreach (SkillComboData skillComboData in Wrapper.SkillComboHash.GetUnits())
			{
				SkillData unit = Wrapper.SkillHash.GetUnit(skillComboData.id, false);
				if (unit != null && unit.classes_limit == Helper.MainRole.RoleInfo.classes)
				{
					if (unit.type == 1)
					{
						// Skips groups already added, so several skills that share a group make
						// one tab.
						if (!this._groupIds.Values.Contains(skillComboData.combo_group))
						{
							titles.Add(Language.GetStr(skillComboData.combo_group.ToString()));
							// Maps the tab index to the group id, so OnTabWidgets can turn the tab
							// index back into the group.
							this._groupIds.Add(num++, skillComboData.combo_group);
						}
					}
				}
			}
		}

		// Token: 0x060002FD RID: 765 RVA: 0x00011DA8 File Offset: 0x0000FFA8
		protected override void OnTabWidgets(TabIdx tabIdx, List<MonoBehaviourEx> widgets)
		{
			ComboSkillTreeWidget comboSkillTreeWidget = Widget<ComboSkillTreeWidget>.Create("Culture/Skill/ComboSkillTreeWidget");
			// Throws if the index has no group, so the tab titles and _groupIds must be built
			// together.
			comboSkillTreeWidget.GroupId = this._groupIds[(int)tabIdx];
			widgets.Add(comboSkillTreeWidget);
		}
	}
}
