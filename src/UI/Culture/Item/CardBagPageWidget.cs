/*
 * Lists the main role's card items, meaning those whose item-table classify equals the card type,
 * as ids ordered by the item table's sort value, lowest first.
 */
using System.Collections.Generic;
using System.Linq;

namespace Lannono.UI.Culture.Item
{
    public class CardBagPageWidget : BaseBagPageWidget<CardBagPageWidget>
    {
        protected override IEnumerable<ulong> GetItems()
        {
            return Helper.MainRole.Items.GetValues().Where(i => DataMgr.Wrapper.ItemHash.GetUnit(i.ItemInfo.data_id).classify == (int)Proto.CS.ItemType.ITEM_TYPE_CARD)
                                                    .OrderBy(i => DataMgr.Wrapper.ItemHash.GetUnit(i.ItemInfo.data_id).sort_val)
                                                    .Select(e => e.ItemInfo.id);
        }
    }
}
