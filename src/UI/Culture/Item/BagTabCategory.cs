/*
 * Bag tab filters numbered from 0, so All is the default value.
 */
using UnityEngine;
using Lannono.DataMgr;
using Lannono.Base;

namespace Lannono.UI.Culture.Item
{
	//背包Tab的种类
	public enum BagTabCategory
	{
		All,
		Equip,
		Material,
		Other,
	}
}
