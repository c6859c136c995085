/*
 * Warehouse bag pages create their info bar once and show a filled/max count there. They work out
 * how many empty cells to pad the grid with and build cells as equip grid widgets. Subclasses
 * choose the ids shown: all storage items plus unworn helmet-class equips, only storage materials,
 * storage non-materials, or the base selection for the equip page. A sort click on the info bar
 * just calls OnRefresh, since each GetItems already returns ids in sorted order.
 */
using System.Linq;
using Lannono.DataMgr;
using Lannono.UI.Base;
using UnityEngine;
using Wrapper = Lannono.DataMgr.Wrapper;

namespace Lannono.UI.Culture.Item
{
    public class WarehousePageWidget<T> : TabBagPageWidget<T>
        where T : TabBagPageWidget<T>, new()
    {
        private WarehouseBagInfoWidget _pageInfo;

        protected override void SetPageInfo()
        {
            if (_pageInfo == null)
            {
                _pageInfo = Widget<WarehouseBagInfoWidget>.Create("Culture/Item/BagInfoWidget");
                _pageInfo.OnClickSort = OnClickSort;
                Utils.SetParent(_tfPageInfo,_pageInfo.transform);
            }
        }

        private void OnClickSort()
        {
            OnRefresh();
        }

        /// <summary>
        /// Free cells are max minus filled. When filled exceeds max, only the rest of the last row
        /// is padded, e.g. 23 filled with 5 cells per row gives 5 - 23 % 5 = 2.
        /// </summary>
        protected override int GetFreeGridsNum(int nFillNum)
        {
            int max = Helper.MainRole.Storages.MaxNum;
            if (_pageInfo != null)
            {
                // The text reads as filled/max, e.g. 12 filled of 40 shows "12/40".
                _pageInfo.Info = nFillNum + "/" + max;
            }

            if (nFillNum>max)
            {
                return RowGridNum - nFillNum%RowGridNum;
            }

            return max - nFillNum;
        }

        protected override void OnClickGrid(ulong id)
        {
            base.OnClickGrid(id);
            Debug.Log("WarehousePageWidget->OnClick()");
        }

        protected override Lannono.Base.HotFixBase CreateGridWidget(ulong id) { return Widget<EquipBagGridWidget>.Create(BagGridPath); }
    }
    public class AllWarehousePageWidget : WarehousePageWidget<AllWarehousePageWidget>
    {
        protected override System.Collections.Generic.IEnumerable<ulong> GetItems()
        {
            // Storage items come first, and within the same sort value larger stacks come first.
            // Unworn helmet-class equips follow, ordered by sort value, first wear part, higher
            // strengthen level and more refine entries, so each needs at least one wear_part
            // entry. Union keeps this order and drops repeated ids.
            return Helper.MainRole.Storages.GetValues()
                .OrderBy(i => Wrapper.ItemHash.GetUnit(i.ItemInfo.data_id).sort_val)
                .ThenByDescending(i => i.ItemInfo.overlap_count)
                .Select(i => i.ItemInfo.id)
                .Union(
                       Helper.MainRole.Equips.GetValues()
                             .Where(i => !Helper.MainRole.EquipBar.IsWearing(i.ItemInfo.id) && Wrapper.EquipHash.GetUnit(i.ItemInfo.data_id).classify == EquipType.EQUIP_TYPE_HELMET)
                             .OrderBy(e => Wrapper.EquipHash.GetUnit(e.ItemInfo.data_id).sort_val)
                             .ThenBy(e => Wrapper.EquipHash.GetUnit(e.ItemInfo.data_id).wear_part[0])
                             .ThenByDescending(e => e.EquipSpecInfo.strength_level)
                             .ThenByDescending(e => e.EquipSpecInfo.refine_infos.Count)
                             .Select(e => e.ItemInfo.id)
                );
        }
    }

    public class EquipWarehousePageWidget : WarehousePageWidget<EquipWarehousePageWidget>
    {
    }
    public class MaterialWarehousePageWidget : WarehousePageWidget<MaterialWarehousePageWidget>
    {
        protected override System.Collections.Generic.IEnumerable<ulong> GetItems()
        {
            return Helper.MainRole.Storages.GetValues()
                .Where(i => Wrapper.ItemHash.GetUnit(i.ItemInfo.data_id).classify == (int)Proto.CS.ItemType.ITEM_TYPE_MATERIAL)
                .OrderBy(i => Wrapper.ItemHash.GetUnit(i.ItemInfo.data_id).sort_val)
                .ThenByDescending(i => i.ItemInfo.overlap_count)
                .Select(e => e.ItemInfo.id);
        }
    }
    public class OtherWarehousePageWidget : WarehousePageWidget<OtherWarehousePageWidget>
    {
        protected override System.Collections.Generic.IEnumerable<ulong> GetItems()
        {
            // Covers everything in storage whose classify is not material, the complement of the
            // material page.
            return Helper.MainRole.Storages.GetValues()
                .Where(i => !(Wrapper.ItemHash.GetUnit(i.ItemInfo.data_id).classify == (int)Proto.CS.ItemType.ITEM_TYPE_MATERIAL))
                .OrderBy(i => Wrapper.ItemHash.GetUnit(i.ItemInfo.data_id).sort_val)
                .ThenByDescending(i => i.ItemInfo.overlap_count)
                .Select(e => e.ItemInfo.id);
        }
    }
}
