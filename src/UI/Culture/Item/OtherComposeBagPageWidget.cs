/*
 * Lists compose table entries whose product is not equipment, material, a usable item or return
 * material, and hands their compose ids to the compose page.
 */
using System.Collections.Generic;
using System.Linq;
using Lannono.Proto.FM;

namespace Lannono.UI.Culture.Item
{
    /// <summary>
    /// 其它页签
    /// </summary>
    public class OtherComposeBagPageWidget : ComposeBagPageWidget<OtherComposeBagPageWidget>
    {
        /// <summary>
        /// 获得物品
        /// </summary>
        /// <returns></returns>
        protected override IEnumerable<ulong> GetItems()
        {
            // The first check guards the later lookups: && stops before them when the product has
            // no item table entry, so such entries are dropped.
            var equips = DataMgr.Wrapper.ItemComposeHash.GetUnits().Where(e => DataMgr.Wrapper.ItemHash.GetUnit(e.dataid, false) != null &&
                DataMgr.Wrapper.ItemHash.GetUnit(e.dataid).classify != (int)PROTO_ITEM_CLASSIFY_TYPE.PROTO_ITEM_CLASSIFY_TYPE_EQUIP &&
                DataMgr.Wrapper.ItemHash.GetUnit(e.dataid).classify != (int)PROTO_ITEM_CLASSIFY_TYPE.PROTO_ITEM_CLASSIFY_TYPE_MATERIAL &&
                DataMgr.Wrapper.ItemHash.GetUnit(e.dataid).classify != (int)PROTO_ITEM_CLASSIFY_TYPE.PROTO_ITEM_CLASSIFY_TYPE_USE &&
                DataMgr.Wrapper.ItemHash.GetUnit(e.dataid).classify != (int)PROTO_ITEM_CLASSIFY_TYPE.PROTO_ITEM_CLASSIFY_TYPE_RETURN_MATERIAL);

            // The ids are widened to ulong and copied into a list, so the result no longer follows
            // the table.
            return equips.Select(e => (ulong)e.id).ToList<ulong>();
        }
    }
}
