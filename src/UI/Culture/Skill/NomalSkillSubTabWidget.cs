using System.Collections.Generic;
using Lannono.DataMgr.Wrapper;
using Lannono.UI.Base;
using Lannono.View;

namespace Lannono.UI.Culture.Skill
{
	// Token: 0x02000069 RID: 105
	public class NomalSkillSubTabWidget : SkillSubTabWidget<NomalSkillSubTabWidget>
	{
		// Token: 0x060002FF RID: 767 RVA: 0x00011DE5 File Offset: 0x0000FFE5
		protected override void OnGetTitles(List<string> titles)
		{
			titles.Add(Language.GetStr("ui_tab_skill_adv"));
		}

		// Token: 0x06000300 RID: 768 RVA: 0x00011DFC File Offset: 0x0000FFFC
		protected override void OnTabWidgets(TabIdx tabIdx, List<MonoBehaviourEx> widgets)
		{
			// There is a single tab, so the tab index is ignored and the normal skill tree is
			// always created.
			NomalSkillTreeWidget item = Widget<NomalSkillTreeWidget>.Create("Culture/Skill/NomalSkillTreeWidget");
			widgets.Add(item);
		}
	}
}
