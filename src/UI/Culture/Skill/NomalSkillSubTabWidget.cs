/*
 * Single sub-tab for normal skills, titled "ui_tab_skill_adv". Every tab index gets a new
 * NomalSkillTreeWidget.
 */
using System.Collections.Generic;
using Lannono.DataMgr.Wrapper;
using Lannono.UI.Base;
using Lannono.View;

namespace Lannono.UI.Culture.Skill
{
	public class NomalSkillSubTabWidget : SkillSubTabWidget<NomalSkillSubTabWidget>
	{
		protected override void OnGetTitles(List<string> titles)
		{
			titles.Add(Language.GetStr("ui_tab_skill_adv"));
		}

		protected override void OnTabWidgets(TabIdx tabIdx, List<MonoBehaviourEx> widgets)
		{
			NomalSkillTreeWidget item = Widget<NomalSkillTreeWidget>.Create("Culture/Skill/NomalSkillTreeWidget");
			widgets.Add(item);
		}
	}
}
