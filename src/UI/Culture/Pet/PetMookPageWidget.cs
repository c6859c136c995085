/*
 * Pet handbook page on the tabbed layout. It uses the same packed pet ids as the pet list and
 * builds PetMookGridWidget grids. The first grid built while SelectId is 0 selects itself, and
 * each selection is pushed to the linked handbook panel's Id.
 */
using System.Collections.Generic;
using System.Linq;
using Lannono.Base;
using Lannono.UI.Base;
using Logic = Lannono.Logic;
using Proto = Lannono.Proto;
using Lannono.DataMgr.Wrapper;
using Lannono.UI.Culture.Item;
using Utils = Lannono.UI.Base.Utils;

namespace Lannono.UI.Culture.Pet
{
	////////////////////////////////////////////////////////
	public class PetMookPageWidget : TabBagPageWidget<PetMookPageWidget>
	{
		#region 变量定义
		public PetMookPanelWidget Panel;
		#endregion 
		#region 方法定义
		////////////////////////////////////////////////////////
		protected override IEnumerable<ulong> GetItems()
		{
			return PetHash.GetUnits().Select(e => (ulong)Lannono.View.Base.Utils.MakeInt(e.id, e.color)).ToList();
		}

		protected override void OnSelectId()
		{
			if (Panel != null)
			{
				// Panel stays null until the tab widget links it, so selections made before then
				// are not forwarded.
				Panel.Id = SelectId;
			}
		}

		////////////////////////////////////////////////////////
		protected override HotFixBase CreateGridWidget(ulong id)
		{
			if (SelectId == 0)
			{
				SelectId = id;
			}
			return Widget<PetMookGridWidget>.Create(BagGridPath);
		}
        #endregion 
	}
}
