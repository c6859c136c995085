/*
 * Generic base for skill sub-tabs. Subclasses fill _groupIds to map a tab index to a skill group
 * id.
 */
using System.Collections.Generic;
using Lannono.DataMgr.Wrapper;
using Lannono.Proto.FM;
using Lannono.UI.Base;
using Lannono.View;

namespace Lannono.UI.Culture.Skill
{
	public class SkillSubTabWidget<T> : TabWidget<T> where T : TabWidget<T>, new()
	{
		protected int _groupId;

		protected Dictionary<int, int> _groupIds = new Dictionary<int, int>();

		protected enum SkillTypeIdx
		{
			ComboSkill = 1,
			NormalSkill
		}
	}
}
