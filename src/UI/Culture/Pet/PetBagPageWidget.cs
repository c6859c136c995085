/*
 * Pet list page with one slot per pet table entry. Each slot's id packs the pet's id and color
 * through MakeInt, and each is shown with a PetBagGridWidget. Every selection change is passed to
 * the linked operate panel's Id.
 */
using System.Collections.Generic;
using System.Linq;
using Lannono.DataMgr.Wrapper;
using Lannono.Logic;
using Lannono.UI.Common;
using Lannono.Base;
using Lannono.UI.Base;
using Lannono.UI.Culture.Item;
using Logic = Lannono.Logic;
using Utils = Lannono.UI.Base.Utils;

namespace Lannono.UI.Culture.Pet
{
	////////////////////////////////////////////////////////
	public class PetBagPageWidget : BaseBagPageWidget<PetBagPageWidget>
	{
		#region 变量定义
		public PetOperatePanelWidget Panel;
		#endregion 
		#region 方法定义
		////////////////////////////////////////////////////////
		protected override IEnumerable<ulong> GetItems()
		{
			return PetHash.GetUnits().Select(e => (ulong)Lannono.View.Base.Utils.MakeInt(e.id, e.color)).ToList();
		}

		////////////////////////////////////////////////////////
		protected override HotFixBase CreateGridWidget(ulong id)
		{
			// Building a grid selects its id while SelectId is still 0, so the first slot selects
			// itself. A padding slot sets 0 and leaves the selection open.
			if (SelectId == 0)
			{
				SelectId = id;
			}
			return Widget<PetBagGridWidget>.Create(BagGridPath);
		}

		protected override void OnSelectId()
		{
			if (Panel != null)
			{
				Panel.Id = SelectId;
			}
		}

        #endregion 
	}
}
