/*
 * Category cell for an item type. It looks Id up in ItemHash and hides itself when there is no
 * entry. Otherwise it shows the name, icon and Count, plus a quality frame for non-equipment, and
 * sends clicks to OnClickEvent.
 */
using System;

using Lannono.Base;
using Lannono.Proto.FM;
using UnityEngine;
using UnityEngine.UI;

using Lannono.UI.Base;
using Lannono.DataMgr.Wrapper;

namespace Lannono.UI.Trade
{
    public class ItemGoodsTypeGridWidget : BaseGoodsTypeGridWidget<ItemGoodsTypeGridWidget>
    {
        public Action<ItemGoodsTypeGridWidget> OnClickEvent { get; set; }

        protected override void OnClick()
        {
            if (OnClickEvent != null)
            {
                OnClickEvent(this);
            }
        }

        protected override void ShowGoodsTypeInfo()
        {
            ItemData itemData = ItemHash.GetUnit(Id, false);
            if (itemData == null)
            {
                gameObject.SetActive(false);
                return;
            }
            _txtName.text = Language.GetStr(itemData.name);
            _imgIcon.sprite = Utils.GetItemIconByDataId(Id);
            if (!Utils.IsEquipType(itemData.classify))
            {
                // The frame sprite is picked by the item's color, e.g. color 3 loads
                // UIcom_item_quality3.
                _imgQuality.sprite = ResourceMgr.LoadSprite("Culture/Item/UIcom_item_quality" + itemData.color);
            }
            _txtNum.text = Count.ToString();
        }
    }
}
