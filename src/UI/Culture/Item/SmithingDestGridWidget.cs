/*
 * Equipment cell on which only non-empty cells can be toggled and the focus frame is always
 * hidden. Any toggle change runs the click, and the tips open with the flags false and true
 * instead of going through the worn-state checks.
 */
namespace Lannono.UI.Culture.Item
{
    //重铸右侧交易背包
    public class SmithingDestGridWidget : BaseEquipBagGridWidget<SmithingDestGridWidget>, IGrid
    {
        /// <summary>
        /// 设置切换
        /// </summary>
        protected override void SetTog()
        {
            Tog.interactable = Id != 0;
            if (_bgFocus.gameObject.activeSelf)
                _bgFocus.gameObject.SetActive(false);
        }
        /// <summary>
        /// 切换后
        /// </summary>
        /// <param name="bOn"></param>
        protected override void OnTogChanged(bool bOn)
        {
            //直接调用左侧单击即可
            OnClick();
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
