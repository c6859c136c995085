using Lannono.Logic.Culture;
using Lannono.Proto.Com;

namespace Lannono.UI.Culture.Item
{
    /// <summary>
    /// Reward slot for swapped equipment; it stays empty until InitItemInfo gives it the stored
    /// equipment (the refresh on creation comes first).
    /// </summary>
    public class FTFSwapGridWidget : AwardItemGrid
    {
        private EquipInfo _itemInfo;

        public void InitItemInfo(EquipInfo itemInfo)
        {
            _itemInfo = itemInfo;
            Id = _itemInfo.item_info.id;
            Count = _itemInfo.item_info.overlap_count;
            IsBind = _itemInfo.item_info.is_bind;
        }

        /// <summary>
        /// Builds an Equip from the stored equipment so tips include its equipment specifics, not
        /// just the item data.
        /// </summary>
        protected override void SetFullInfo()
        {
            if (_itemInfo == null)
            {
                base.SetFullInfo();
                return;
            }
            _full = new Logic.Culture.Equip();
            _full.ItemInfo = _itemInfo.item_info;
            _full.EquipSpecInfo = _itemInfo.equip_spec_info;
        }
    }
}
