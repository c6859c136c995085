/*
 * Grid cell whose Id is a compose table key, not an owned item. SetFullInfo builds a one-count
 * item record from the compose entry so the cell can draw it, and a click only reports the Id to
 * OnClickGrid without opening tips.
 */
using Lannono.DataMgr.Wrapper;
using Lannono.Logic.Culture;
using Lannono.Proto.Com;

namespace Lannono.UI.Culture.Item
{
    /// <summary>
    /// 可合成背包网格窗口部件
    /// 交互方式为：显示Tips后，必须单击其它页才能返回
    /// </summary>
    public class ComposeBagGridWidget : BaseEquipBagGridWidget<ComposeBagGridWidget>, IGrid
    {
        /// <summary>
        /// 设置完整信息
        /// </summary>
        protected override void SetFullInfo()
        {
            // When there is no compose entry, the method returns without touching _full.
            var item = ItemComposeHash.GetUnit((int)Id, false);
            if (item == null)
                return;
            _full = new Lannono.Logic.Culture.Equip();
            ItemInfo itemInfo = new ItemInfo();
            itemInfo.id = Id;
            itemInfo.data_id = item.dataid;
            itemInfo.overlap_count = 1;
            _full.ItemInfo = itemInfo;
        }

        /// <summary>
        /// 左侧单击
        /// </summary>
        protected override void OnClick()
        {
            OnClickGrid?.Invoke(Id);
        }
        /// <summary>
        /// 显示提示
        /// </summary>
        protected override void ShowTips()
        {
            BagTips.Open(GetFullInfo(), false, true);
        }
    }
}
