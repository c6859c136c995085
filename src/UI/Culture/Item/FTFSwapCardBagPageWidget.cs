/*
 * Lists the main role's card items that are not bound, for a swap bag page, as ids ordered by the
 * item table's sort value, lowest first.
 */
using System.Collections.Generic;
using System.Linq;
namespace Lannono.UI.Culture.Item
{
    public class FTFSwapCardBagPageWidget : FTFBagPageWidget
    {
        protected override IEnumerable<ulong> GetItems()
        {
            return Helper.MainRole.Items.GetValues().Where(i => DataMgr.Wrapper.ItemHash.GetUnit(i.ItemInfo.data_id).classify == (int)Proto.CS.ItemType.ITEM_TYPE_CARD && !i.ItemInfo.is_bind)
                .OrderBy(i => DataMgr.Wrapper.ItemHash.GetUnit(i.ItemInfo.data_id).sort_val)
                .Select(e => e.ItemInfo.id);
        }
    }
}
