/*
 * Builds the list for the market bag's other page from the main role's tradable, unbound items. It
 * takes every classify except OBJECT_TYPE_ITEM_OTHER and OBJECT_TYPE_ITEM_MATERIAL, so none of its
 * entries also appear on the consumables page.
 */
using System.Collections.Generic;
using System.Linq;
using Lannono.DataMgr;
using Lannono.Logic.Culture;
using Lannono.Proto.FM;
using Wrapper = Lannono.DataMgr.Wrapper;

namespace Lannono.UI.Culture.Item
{
    public class OtherMarketBagPageWidget : MarketBagPageWidget<OtherMarketBagPageWidget>
    {
        /// <summary>
        /// 得到所有items的方法
        /// </summary>
        /// <returns></returns>
        protected override IEnumerable<ulong> GetItems()
        {
            // This uses the same price rule as the consumables page, keeping items whose trade
            // price is at least nCharge or at most 1. Ids come out ordered by sort_val, with the
            // larger overlap_count first on ties.
            return Helper.MainRole.Items.GetValues().Where(
                    i => Wrapper.ItemHash.GetUnit(i.ItemInfo.data_id).classify != (int)eObjectType.OBJECT_TYPE_ITEM_OTHER &&
                         (Wrapper.ItemHash.GetUnit(i.ItemInfo.data_id).price_trade.val >= nCharge ||
                          Wrapper.ItemHash.GetUnit(i.ItemInfo.data_id).price_trade.val <= 1) &&
                         Wrapper.ItemHash.GetUnit(i.ItemInfo.data_id).classify != (int)eObjectType.OBJECT_TYPE_ITEM_MATERIAL &&
                         Wrapper.ItemHash.GetUnit(i.ItemInfo.data_id).can_trade && !i.ItemInfo.is_bind)
                .OrderBy(i => Wrapper.ItemHash.GetUnit(i.ItemInfo.data_id).sort_val)
                .ThenByDescending(i => i.ItemInfo.overlap_count)
                .Select(e => e.ItemInfo.id);
        }
    }
}
