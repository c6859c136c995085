/*
 * Smithing bag pages share a scroll layout of row 5, col 5 and height 88, and build each cell as a
 * smithing grid widget. The upgrade page lists every equip of the main role with worn ones first,
 * and on selection re-inits the upgrade panel if it is active. The refine page lists helmet-class
 * equips in the same order in a row 5, col 3 layout, and dispatches a refine material change event
 * with the selected id while the refine tab is active.
 */
using System.Collections.Generic;
using System.Linq;
using Lannono.Base;
using EvtType = Lannono.Logic.EvtType;

namespace Lannono.UI.Culture.Item
{
	public class BaseSmithingBagPageWidget<T> : BaseBagPageWidget<T> where T : BaseBagPageWidget<T>, new()
	{
		protected override ScrollInfo GetScrollViewExInfo() { return new ScrollInfo { row = 5, col = 5, hei = 88 }; }

		protected override Lannono.Base.HotFixBase CreateGridWidget(ulong id) { return UI.Base.Widget<SmithingBagGridWidget>.Create(BagGridPath); }
	}

	public class UpgradeBagPageWidget : BaseSmithingBagPageWidget<UpgradeBagPageWidget>
	{
		protected override IEnumerable<ulong> GetItems()
		{
			// OrderByDescending on a bool puts true before false, so worn equips come first; ties
			// are ordered by the equip table's sort value.
			return Helper.MainRole.Equips.GetValues()
				.OrderByDescending(i => Helper.MainRole.EquipBar.IsWearing(i.ItemInfo.id))
				.ThenBy(i => DataMgr.Wrapper.EquipHash.GetUnit(i.ItemInfo.data_id).sort_val)
				.Select(e => e.ItemInfo.id);
		}

		protected override void OnSelectId()
		{
			Equip.UpgradePanelWidget up = UI.Base.Widget<Equip.UpgradePanelWidget>.GetWidget();
			if(up != null && up.gameObject.activeSelf)
			{
				up.Init(SelectId);
			}
		}
	}

	public class RefineBagPageWidget : BaseSmithingBagPageWidget<RefineBagPageWidget>
	{
		public override void Awake()
		{
			VisibleGridsNum = 20;
			base.Awake();
		}

		protected override ScrollInfo GetScrollViewExInfo() { return new ScrollInfo { row = 5, col = 3, hei = 88 }; }

		protected override IEnumerable<ulong> GetItems()
		{
			return Helper.MainRole.Equips.GetValues()
				.Where(i => DataMgr.Wrapper.EquipHash.GetUnit(i.ItemInfo.data_id).classify == EquipType.EQUIP_TYPE_HELMET)
				.OrderByDescending(i => Helper.MainRole.EquipBar.IsWearing(i.ItemInfo.id))
				.ThenBy(i => DataMgr.Wrapper.EquipHash.GetUnit(i.ItemInfo.data_id).sort_val)
				.Select(e => e.ItemInfo.id);
		}

		protected override void OnSelectId()
		{
			Equip.RefineTabWidget rt = UI.Base.Widget<Equip.RefineTabWidget>.GetWidget();
			if(rt != null && rt.gameObject.activeSelf)
			{
				EvtDispatcher.Dispatch((uint) EvtType.MATERIAL_REFINE_CHANGE, SelectId);
			}
		}
	}
}
