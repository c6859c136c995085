/*
 * Lists the main role's amulets that are not being worn, as item ids for bag pages. They are
 * ordered by the item table's sort value and then by strengthen level, both ascending. The swap
 * variant also leaves out bound items.
 */
using System.Collections.Generic;
using System.Linq;

namespace Lannono.UI.Culture.Item
{
    public class AmuletBagPageWidget : BaseBagPageWidget<AmuletBagPageWidget>
    {
        protected override IEnumerable<ulong> GetItems()
        {
            // The category comes from the equip table but the sort value from the item table, both
            // keyed by the item's data_id.
            return Helper.MainRole.Equips.GetValues().Where(i => DataMgr.Wrapper.EquipHash.GetUnit(i.ItemInfo.data_id).classify == EquipType.EQUIP_TYPE_AMULET &&
                                                                 !Helper.MainRole.EquipBar.IsWearing(i.ItemInfo.id))
                                                     .OrderBy(i => DataMgr.Wrapper.ItemHash.GetUnit(i.ItemInfo.data_id).sort_val)
                                                     .ThenBy(i => i.EquipSpecInfo.strength_level)
                                                     .Select(e => e.ItemInfo.id);
        }
    }

    public class FTFSwapAmuletBagPageWidget : FTFBagPageWidget
    {
        protected override IEnumerable<ulong> GetItems()
        {
            // Same query as the plain amulet page with the extra is_bind check, so only unbound
            // amulets are offered here.
            return Helper.MainRole.Equips.GetValues().Where(i => DataMgr.Wrapper.EquipHash.GetUnit(i.ItemInfo.data_id).classify == EquipType.EQUIP_TYPE_AMULET &&
                                                                 !Helper.MainRole.EquipBar.IsWearing(i.ItemInfo.id) && !i.ItemInfo.is_bind)
                                                     .OrderBy(i => DataMgr.Wrapper.ItemHash.GetUnit(i.ItemInfo.data_id).sort_val)
                                                     .ThenBy(i => i.EquipSpecInfo.strength_level)
                                                     .Select(e => e.ItemInfo.id);
        }
    }
}
