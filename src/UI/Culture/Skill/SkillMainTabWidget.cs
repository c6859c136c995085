using System.Collections.Generic;
using Lannono.DataMgr.Wrapper;
using Lannono.UI.Base;
using Lannono.View;

namespace Lannono.UI.Culture.Skill
{
	// Token: 0x0200006B RID: 107
	public class SkillMainTabWidget : MajorTabWidget<SkillMainTabWidget>
	{
		// Token: 0x06000317 RID: 791 RVA: 0x000126CB File Offset: 0x000108CB
		protected override void OnGetTitles(List<string> titles)
		{
			titles.Add(Language.GetStr("ui_tab_skill_base"));
			titles.Add(Language.GetStr("ui_tab_skill_adv"));
		}

		// Token: 0x06000318 RID: 792 RVA: 0x000126F0 File Offset: 0x000108F0
		protected override void OnTabWidgets(TabIdx tabIdx, List<MonoBehaviourEx> widgets)
		{
			// Tab order must match OnGetTitles: the first title opens the combo skill tree and the
			// second the normal skill tree.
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
			// Indexes beyond the two titles add no widget.
			default:
				return;
			}
		}

		// Token: 0x04000240 RID: 576
		public int TabIndex;
	}
}
