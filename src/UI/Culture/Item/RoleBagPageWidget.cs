/*
 * Defines the role bag's tab pages. The generic RoleBagPageWidget sets the page's common
 * behaviour: it shows a used/maximum count label, works out how many empty cells to pad, builds
 * each cell as an equipment grid cell and clears an entry's new mark when it is clicked. Each
 * concrete page only overrides GetItems to decide which ids appear and in what order. The FTF
 * pages swap the cell type for FTFSwapBagGridWidget, and their FTFSwap subclasses also leave out
 * bound entries.
 */
using System.Collections.Generic;
using System.Linq;
using Lannono.Base;
using Lannono.DataMgr;
using Lannono.Logic.Culture;
using Lannono.UI.Base;
using UnityEngine;
using Wrapper = Lannono.DataMgr.Wrapper;

namespace Lannono.UI.Culture.Item
{
    /// <summary>
    /// IsLinkage is a public flag that is not read anywhere in this class.
    /// </summary>
    public class RoleBagPageWidget<T> : TabBagPageWidget<T>
        where T : TabBagPageWidget<T>, new()
    {
        private RoleBagInfoWidget _pageInfo;
        public bool IsLinkage;

        /// <summary>
        /// The whole bag (the answer to a sort) builds the page again.
        /// </summary>
        protected override void GetRegisterMsg(List<int> registerCmds)
        {
            // ITEM_GET_RES is added to the command list handed in by the base page.
            registerCmds.Add((int)Proto.CS.Code.ITEM_GET_RES);
        }

        /// <summary>
        /// 获取信息显示Widget位置
        /// </summary>
        protected override void SetPageInfo()
        {
            // The info widget is created on the first call and reused afterwards, parented under
            // _tfPageInfo and shifted 50 units to the right.
            if (_pageInfo == null)
            {
                _pageInfo = Widget<RoleBagInfoWidget>.Create(
                    "Culture/Item/BagInfoWidget");
                Utils.SetParent(_tfPageInfo, _pageInfo.transform);
                _pageInfo.transform.localPosition = Vector3.right * 50;
            }
        }
        /// <summary>
        /// 获取空格子的数量
        /// </summary>
        /// <param name="nFillNum"></param>
        /// <returns></returns>
        protected override int GetFreeGridsNum(int nFillNum)
        {
            // Takes the number of filled cells, writes "filled/max" into the info label when it
            // exists, and returns how many empty cells to add after the filled ones.
            int nMaxNum = Helper.MainRole.Items.MaxNum;
            if (_pageInfo != null)
            {
                _pageInfo.Info = nFillNum + "/" + nMaxNum;
            }
            if (nFillNum > nMaxNum)
            {
                // If the bag holds more than MaxNum, padding only completes the last row. For
                // example, with RowGridNum 5, 23 filled gives 5 - 23 % 5 = 2 empty cells, for 25
                // in total. An exact multiple such as 25 still adds a full row of 5.
                return RowGridNum - nFillNum % RowGridNum;
            }
            // Otherwise padding fills up to the capacity, so MaxNum 40 with 23 filled gives 17
            // empty cells, and a full bag gives 0.
            return nMaxNum - nFillNum;
        }
        /// <summary>
        /// 创建单个格子Widget,可派生
        /// </summary>
        /// <returns></returns>
        protected override Lannono.Base.HotFixBase CreateGridWidget(ulong id)
        {
            // The id is ignored, and every cell is an EquipBagGridWidget created from BagGridPath.
            return Widget<EquipBagGridWidget>.Create(BagGridPath);
        }
        protected override void OnClickGrid(ulong id)
        {
            base.OnClickGrid(id);
            // After the base handling runs, a request is sent to clear the clicked entry's new
            // mark.
            Helper.MainRole.Items.ReqEndNewSign(id);
        }
    }
    public class AllBagPageWidget : RoleBagPageWidget<AllBagPageWidget>
    {
        /// <summary>
        /// 得到所有items的方法
        /// </summary>
        /// <returns></returns>
        protected override IEnumerable<ulong> GetItems()
        {
            // Items come first, ordered by sort_val. Union then appends the unworn weapons and
            // OBJECT_TYPE_EQUIP_PAIJU equipment, keeping the first occurrence and dropping any id
            // already listed. Equipment is sorted by sort_val, then the first wear_part (so each
            // listed equip needs at least one), then higher strength_level, then more refine
            // entries, then bound before unbound.
            return Helper.MainRole.Items.GetValues()
                    .OrderBy(i => Wrapper.ItemHash.GetUnit(i.ItemInfo.data_id).sort_val)
                    .Select(i => i.ItemInfo.id)
                .Union(Helper.MainRole.Equips.GetValues()
                    .Where(i =>
                               !Helper.MainRole.EquipBar.IsWearing(i.ItemInfo.id) &&
                               (Wrapper.EquipHash.GetUnit(i.ItemInfo.data_id).classify ==
                                (int)eObjectType.OBJECT_TYPE_EQUIP_WEAPON ||
                                Wrapper.EquipHash.GetUnit(i.ItemInfo.data_id).classify ==
                                (int)eObjectType.OBJECT_TYPE_EQUIP_PAIJU))
                    .OrderBy(i => Wrapper.EquipHash.GetUnit(i.ItemInfo.data_id).sort_val)
                    .ThenBy(i => Wrapper.EquipHash.GetUnit(i.ItemInfo.data_id).wear_part[0])
                    .ThenByDescending(e => e.EquipSpecInfo.strength_level)
                    .ThenByDescending(e => e.EquipSpecInfo.refine_infos.Count)
                    .ThenByDescending(e => e.ItemInfo.is_bind)
                    .Select(e => e.ItemInfo.id));
                
        }
    }
    public class FTFBagPageWidget : RoleBagPageWidget<FTFBagPageWidget>
    {
        /// <summary>
        /// 创建单个格子Widget,可派生
        /// </summary>
        /// <returns></returns>
        protected override Lannono.Base.HotFixBase CreateGridWidget(ulong id)
        {
            // FTF pages build each cell as an FTFSwapBagGridWidget through CreateDerived, still
            // from BagGridPath, and every FTFSwap subclass below inherits this.
            return Widget<EquipBagGridWidget>.CreateDerived<FTFSwapBagGridWidget>(BagGridPath);
        }
    }
    public class FTFSwapAllBagPageWidget : FTFBagPageWidget
    {
        /// <summary>
        /// 得到所有items的方法
        /// </summary>
        /// <returns></returns>
        protected override IEnumerable<ulong> GetItems()
        {
            // This works like the all page, except bound entries are left out and only weapons
            // join from equipment, with no OBJECT_TYPE_EQUIP_PAIJU.
            return Helper.MainRole.Items.GetValues()
                    .Where(i=>!i.ItemInfo.is_bind)
                    .OrderBy(i => Wrapper.ItemHash.GetUnit(i.ItemInfo.data_id).sort_val)
                    .Select(i => i.ItemInfo.id)
                .Union(Helper.MainRole.Equips.GetValues()
                    .Where(i =>
                               !Helper.MainRole.EquipBar.IsWearing(i.ItemInfo.id) &&
                               Wrapper.EquipHash.GetUnit(i.ItemInfo.data_id).classify ==
                                (int)eObjectType.OBJECT_TYPE_EQUIP_WEAPON && !i.ItemInfo.is_bind)
                    .OrderBy(i => Wrapper.EquipHash.GetUnit(i.ItemInfo.data_id).sort_val)
                    .ThenBy(i => Wrapper.EquipHash.GetUnit(i.ItemInfo.data_id).wear_part[0])
                    .ThenByDescending(e => e.EquipSpecInfo.strength_level)
                    .ThenByDescending(e => e.EquipSpecInfo.refine_infos.Count)
                    .ThenByDescending(e => e.ItemInfo.is_bind)
                    .Select(e => e.ItemInfo.id));
        }
    }
    public class EquipBagPageWidget : RoleBagPageWidget<EquipBagPageWidget>
    {
        /// <summary>
        /// 得到所有items的方法
        /// </summary>
        /// <returns></returns>
        protected override IEnumerable<ulong> GetItems()
        {
            // Only weapons that are not being worn are listed, using the same tie-breaking order
            // as the equipment part of the all page.
            return Helper.MainRole.Equips.GetValues()
                .Where(e => !Helper.MainRole.EquipBar.IsWearing(e.ItemInfo.id) &&
                            Wrapper.EquipHash.GetUnit(e.ItemInfo.data_id).classify ==
                            (int)eObjectType.OBJECT_TYPE_EQUIP_WEAPON)
                .OrderBy(i => Wrapper.EquipHash.GetUnit(i.ItemInfo.data_id).sort_val)
                .ThenBy(i => Wrapper.EquipHash.GetUnit(i.ItemInfo.data_id).wear_part[0])
                .ThenByDescending(e => e.EquipSpecInfo.strength_level)
                .ThenByDescending(e => e.EquipSpecInfo.refine_infos.Count)
                .ThenByDescending(e => e.ItemInfo.is_bind)
                .Select(e => e.ItemInfo.id);
        }
    }
    public class FTFSwapEquipBagPageWidget : FTFBagPageWidget
    {
        /// <summary>
        /// 得到所有items的方法
        /// </summary>
        /// <returns></returns>
        protected override IEnumerable<ulong> GetItems()
        {
            // The order matches the equipment tab, but bound weapons are removed.
            return Helper.MainRole.Equips.GetValues()
                .Where(e => !Helper.MainRole.EquipBar.IsWearing(e.ItemInfo.id) &&
                            Wrapper.EquipHash.GetUnit(e.ItemInfo.data_id).classify ==
                            (int) eObjectType.OBJECT_TYPE_EQUIP_WEAPON && !e.ItemInfo.is_bind)
                .OrderBy(i => Wrapper.EquipHash.GetUnit(i.ItemInfo.data_id).sort_val)
                .ThenBy(i => Wrapper.EquipHash.GetUnit(i.ItemInfo.data_id).wear_part[0])
                .ThenByDescending(e => e.EquipSpecInfo.strength_level)
                .ThenByDescending(e => e.EquipSpecInfo.refine_infos.Count)
                .ThenByDescending(e => e.ItemInfo.is_bind)
                .Select(e => e.ItemInfo.id);
        }
    }
    public class MaterialBagPageWidget : RoleBagPageWidget<MaterialBagPageWidget>
    {
        /// <summary>
        /// 得到所有items的方法
        /// </summary>
        /// <returns></returns>
        protected override IEnumerable<ulong> GetItems()
        {
            // Only items with the material classify are shown, ordered by sort_val alone.
            return Helper.MainRole.Items.GetValues()
                .Where(i => Wrapper.ItemHash.GetUnit(i.ItemInfo.data_id).classify ==
                            (int) eObjectType.OBJECT_TYPE_ITEM_MATERIAL)
                .OrderBy(i => Wrapper.ItemHash.GetUnit(i.ItemInfo.data_id).sort_val)
                .Select(i => i.ItemInfo.id);
        }
    }
    public class FTFSwapMaterialBagPageWidget : FTFBagPageWidget
    {
        /// <summary>
        /// 得到所有items的方法
        /// </summary>
        /// <returns></returns>
        protected override IEnumerable<ulong> GetItems()
        {
            // This matches the material tab, except bound materials are left out.
            return Helper.MainRole.Items.GetValues()
                .Where(i => Wrapper.ItemHash.GetUnit(i.ItemInfo.data_id).classify ==
                            (int)eObjectType.OBJECT_TYPE_ITEM_MATERIAL && !i.ItemInfo.is_bind)
                .OrderBy(i => Wrapper.ItemHash.GetUnit(i.ItemInfo.data_id).sort_val)
                .Select(i => i.ItemInfo.id);
        }
    }
    public class OtherBagPageWidget : RoleBagPageWidget<OtherBagPageWidget>
    {
        /// <summary>
        /// 得到所有items的方法
        /// </summary>
        /// <returns></returns>
        protected override IEnumerable<ulong> GetItems()
        {
            // Every item that is not a material appears here, so this tab and the material tab
            // split the item list between them and equipment never shows up.
            return Helper.MainRole.Items.GetValues()
                .Where(i =>
                       Wrapper.ItemHash.GetUnit(i.ItemInfo.data_id).classify !=
                       (int)eObjectType.OBJECT_TYPE_ITEM_MATERIAL)
                .OrderBy(i => Wrapper.ItemHash.GetUnit(i.ItemInfo.data_id).sort_val)
                .Select(i => i.ItemInfo.id);
        }
    }
    public class FTFSwapOtherBagPageWidget : FTFBagPageWidget
    {
        /// <summary>
        /// 得到所有items的方法
        /// </summary>
        /// <returns></returns>
        protected override IEnumerable<ulong> GetItems()
        {
            // This matches the other tab, except bound items are left out.
            return Helper.MainRole.Items.GetValues()
                .Where(i =>
                       Wrapper.ItemHash.GetUnit(i.ItemInfo.data_id).classify !=
                       (int)eObjectType.OBJECT_TYPE_ITEM_MATERIAL && !i.ItemInfo.is_bind)
                .OrderBy(i => Wrapper.ItemHash.GetUnit(i.ItemInfo.data_id).sort_val)
                .Select(i => i.ItemInfo.id);
        }
    }
}
