/*
 * Two top-level skill tabs: the first holds combo skill sub-tabs, the second normal skill
 * sub-tabs. Both are built on the "Common/LeftTop4TabWidget" prefab.
 */
using System.Collections.Generic;
using Lannono.DataMgr.Wrapper;
using Lannono.UI.Base;
using Lannono.View;

namespace Lannono.UI.Culture.Skill
{
	public class SkillMainTabWidget : MajorTabWidget<SkillMainTabWidget>
	{
		protected override void OnGetTitles(List<string> titles)
		{
			titles.Add(Language.GetStr("ui_tab_skill_base"));
			titles.Add(Language.GetStr("ui_tab_skill_adv"));
		}

		protected override void OnTabWidgets(TabIdx tabIdx, List<MonoBehaviourEx> widgets)
		{
			switch (tabIdx)
			{
			case TabIdx.First:
			{
				ComboSkillSubTabWidget item = Widget<ComboSkillSubTabWidget>.Create("Common/LeftTop4TabWidget");
				widgets.Add(item);
				return;
			}
			case TabIdx.Second:
			{
				NomalSkillSubTabWidget item2 = Widget<NomalSkillSubTabWidget>.Create("Common/LeftTop4TabWidget");
				widgets.Add(item2);
				return;
			}
			// Any other tab index adds no widget.
			default:
				return;
			}
		}

		public int TabIndex;
	}
}
