/*
 * Lists the main role's items that are classed as material and can be decomposed. They are ordered
 * by table sort value, then by stack size, largest first.
 */
using System.Collections.Generic;
using System.Linq;
using Lannono.DataMgr.Wrapper;
using Lannono.Logic.Culture;
using Lannono.Proto.FM;

namespace Lannono.UI.Culture.Item
{
    /// <summary>
    /// 材料分解页签
    /// </summary>
    public class MaterialDeComposeBagPageWidget : DeComposeBagPageWidget<MaterialDeComposeBagPageWidget>
    {
        /// <summary>
        /// 获得物品
        /// </summary>
        /// <returns></returns>
        protected override IEnumerable<ulong> GetItems()
        {
            //筛选
            //先根据排序值排序，再根据数量降序
            var equips = Helper.MainRole.Items.GetValues().Where(i =>
                DataMgr.Wrapper.ItemHash.GetUnit(i.ItemInfo.data_id).classify ==
                (int) PROTO_ITEM_CLASSIFY_TYPE.PROTO_ITEM_CLASSIFY_TYPE_MATERIAL &&
                DataMgr.Wrapper.ItemHash.GetUnit(i.ItemInfo.data_id).resolve_drop_id != 0).OrderBy(
                i => DataMgr.Wrapper.ItemHash.GetUnit(i.ItemInfo.data_id).sort_val
            ).ThenByDescending(i => i.ItemInfo.overlap_count);
            // The query is deferred until the page enumerates it. Each item needs an item table
            // entry, because the filter reads its classify and drop id.
            return equips.Select(i => i.ItemInfo.id);
        }
    }
}
