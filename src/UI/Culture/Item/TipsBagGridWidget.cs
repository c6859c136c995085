/*
 * Display-only cell for the tips panel: it cannot be toggled, has no long press, ignores clicks,
 * and draws whatever Equip the caller put in FullInfo.
 */
using Lannono.Logic.Culture;

namespace Lannono.UI.Culture.Item
{
    /// <summary>
    /// Tips背包网格窗口部件
    /// </summary>
    public class TipsBagGridWidget : BaseEquipBagGridWidget<TipsBagGridWidget>, IGrid
    {
        /// <summary>
        /// Read by SetFullInfo each time that method runs, so a later change shows only after its
        /// next call.
        /// </summary>
        public Lannono.Logic.Culture.Equip FullInfo;

        /// <summary>
        /// 设置切换
        /// </summary>
        protected override void SetTog()
        {
            Tog.interactable = false;
        }

        /// <summary>
        /// 添加长按
        /// </summary>
        protected override void AddPointHold()
        {
        }

        /// <summary>
        /// 左侧单击
        /// </summary>
        protected override void OnClick()
        {
        }

        /// <summary>
        /// 设置完整信息
        /// </summary>
        protected override void SetFullInfo()
        {
            _full = FullInfo;
        }
    }
}
