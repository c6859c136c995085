using System.Collections.Generic;
using Lannono.DataMgr.Wrapper;
using Lannono.Proto.FM;
using Lannono.UI.Base;
using Lannono.View;

namespace Lannono.UI.Culture.Skill
{
	// Token: 0x0200006C RID: 108
	public class SkillSubTabWidget<T> : TabWidget<T> where T : TabWidget<T>, new()
	{
		// Token: 0x04000242 RID: 578
		protected int _groupId;

		// Token: 0x04000243 RID: 579
		protected Dictionary<int, int> _groupIds = new Dictionary<int, int>();

		// Token: 0x02000139 RID: 313
		protected enum SkillTypeIdx
		{
			// Token: 0x04000569 RID: 1385
			ComboSkill = 1,
			// Token: 0x0400056A RID: 1386
			NormalSkill
		}
	}
}
