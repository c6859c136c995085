/*
 * Turns an equipment cell into a standalone one. The toggle works only when the cell holds
 * something, and any toggle change, on or off, runs the inherited click, which ends in this
 * class's ShowTips and skips the worn-state checks.
 */
using UnityEngine;

namespace Lannono.UI.Culture.Item
{
    /// <summary>
    /// 单独背包网格窗口部件
    /// 交互方式为：显示Tips后，必须单击其它页才能返回
    /// </summary>
    public class BaseAloneBagGridWidget<T> : BaseEquipBagGridWidget<T> where T : BaseEquipBagGridWidget<T>, IGrid, new()
    {
        /// <summary>
        /// 设置切换
        /// </summary>
        protected override void SetTog()
        {
            // An empty cell with Id 0 cannot be toggled.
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
