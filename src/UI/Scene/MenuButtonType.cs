/*
 * Menu button kinds numbered in declared order, from set = 0 to mall = 11.
 */
using Lannono.Base;
using Lannono.DataMgr;
using UnityEngine;

namespace Lannono.UI.Scene
{
	public enum MenuButtonType
	{
		set,
		friend,
		sale,
		simthing,
		rank,
		guild,
		skill,
		bag,
		mail,
		pet,
		quest,
		mall
	}
}
