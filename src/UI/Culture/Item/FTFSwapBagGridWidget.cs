/*
 * Bag cell for a face-to-face trade. The count shows how much of a stack is still not offered, the
 * disable overlay marks items already offered, and the focus frame marks items the trade reports
 * as updated.
 */
using UnityEngine;

namespace Lannono.UI.Culture.Item
{
    /// <summary>
    /// FTF交易背包网格窗口部件
    /// </summary>
    public class FTFSwapBagGridWidget : EquipBagGridWidget, IGrid
    {
        /// <summary>
        /// Amount of this item the main role has offered, as of the last SetCount.
        /// </summary>
        private int _count = 0;
        /// <summary>
        /// 设置数量部件
        /// </summary>
        protected override void SetCount()
        {
            if (_full != null && _full.ItemInfo != null)
            {
                if (MainRole.FTFSwap.GetSelfItemsInfo().ContainsKey(_full.ItemInfo.id))
                {
                    _count = MainRole.FTFSwap.GetSelfItemsInfo()[_full.ItemInfo.id];
                }
                else
                {
                    _count = 0;
                }

                // For example, a stack of 10 with 3 offered shows 7.
                _txtCount.text = (_full.ItemInfo.overlap_count - _count).ToString();
                // This overlay takes the place of the level and class check, which this class
                // turns off.
                _bgDisable.gameObject.SetActive(_count!=0);
            }
        }
        /// <summary>
        /// 设置限制图片
        /// </summary>
        protected override void SetLimitSprite()
        {
            
        }
        /// <summary>
        /// 设置切换
        /// </summary>
        protected override void SetTog()
        {
            base.SetTog();
            _bgFocus.gameObject.SetActive(MainRole.FTFSwap.IsUpdatedItem(Id));
        }
    }
}
