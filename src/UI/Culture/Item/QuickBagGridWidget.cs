/*
 * Standalone cell whose tips depend on whether the Id is in the main role's items: owned items
 * open with the flags false and true, and anything else opens with the panel's defaults.
 */
using Lannono.Base;

namespace Lannono.UI.Culture.Item
{
    /// <summary>
    /// QuickBag网格窗口部件
    /// 交互方式为：显示Tips后，必须单击其它页才能返回
    /// </summary>
    public class QuickBagGridWidget : BaseAloneBagGridWidget<QuickBagGridWidget>, IGrid
    {
        /// <summary>
        /// 显示提示
        /// </summary>
        protected override void ShowTips()
        {
            if (Helper.MainRole.Items.Gets().ContainsKey(Id))
                BagTips.Open(GetFullInfo(), false, true);
            else
                BagTips.Open(GetFullInfo());
        }
    }
}
