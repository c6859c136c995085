/*
 * Lists the main role's equipment that is not being worn and can be decomposed. It is ordered by
 * table sort value, then by first wear part, then by enhancement level and by refine count, both
 * highest first.
 */
using System.Collections.Generic;
using System.Linq;
using Lannono.DataMgr.Wrapper;
using Lannono.Logic.Culture;

namespace Lannono.UI.Culture.Item
{
    /// <summary>
    /// 装备分解页签
    /// </summary>
    public class EquipDeComposeBagPageWidget : DeComposeBagPageWidget<EquipDeComposeBagPageWidget>
    {
        /// <summary>
        /// 获得物品
        /// </summary>
        /// <returns></returns>
        protected override IEnumerable<ulong> GetItems()
        {
            //先去掉穿戴的再排序
            //先根据装备类型排序
            var equips = Helper.MainRole.Equips.GetValues().Where(e =>
                !Helper.MainRole.EquipBar.IsWearing(e.ItemInfo.id)).Where(e =>
                    DataMgr.Wrapper.ItemHash.GetUnit(e.ItemInfo.data_id).resolve_drop_id != 0
            ).OrderBy(
                i => DataMgr.Wrapper.ItemHash.GetUnit(i.ItemInfo.data_id).sort_val
            ).ThenBy(
                i => DataMgr.Wrapper.EquipHash.GetUnit(i.ItemInfo.data_id).wear_part[0]
            ).ThenByDescending(i=> i.EquipSpecInfo.strength_level)
                .ThenByDescending(i => i.EquipSpecInfo.refine_infos.Count);
            // Each listed equip needs an equip table entry with at least one wear part, plus spec
            // info, because the sort keys read them.
            return equips.Select(e => e.ItemInfo.id);
        }
    }
}
