/*
 * A single goods cell of the mystery shop. Init fills the name, the item icon, and the original
 * and sale prices from a shop entry. The buy button sends the stored entry id to WelfareShop.Buy.
 * SetNotBuy shows the cantBuy overlay and disables the button; the shop list calls it for entries
 * already bought.
 */
using System.Collections.Generic;
using Lannono.DataMgr.Wrapper;
using Lannono.Proto.CS;
using Lannono.Proto.FM;
using Lannono.UI.Base;
using Lannono.UI.Culture.Item;
using UnityEngine.UI;
using UnityEngine;

namespace Lannono.UI.Welfare
{
    public class MysticalShopGridWidget : Widget<MysticalShopGridWidget>
    {
        private Transform _icon;
        private int _id;
        private Text _name;
        private Transform _cantBuy;
        private Button _btn;

        protected override void GetRegisterMsg(List<int> registerCmds)
        {
            registerCmds.AddRange(new List<int>{
                (int)MsgIDCS.DailyActBuyMysteryShopRes,
                (int)MsgIDCS.CommonRes});
        }

        public override void Awake()
        {
            // 0 stays the id until Init stores an entry id.
            _id = 0;
            _icon = transform.Find("icon");

            Utils.FindComponent<Text>(transform, "source").text = Language.GetStr("ui_shop_original_price");
            Utils.FindComponent<Text>(transform, "now").text = Language.GetStr("ui_shop_present_price");

            _btn = Utils.FindComponent<Button>(transform, "btn");
            _btn.onClick.AddListener(Buy);

            Utils.FindComponent<Text>(transform, "btn/text").text = Language.GetStr("ui_shop_btn_buy");

            _name = Utils.FindComponent<Text>(transform, "name");

            _cantBuy = transform.Find("btn/cantBuy");
            // The overlay starts hidden; only SetNotBuy shows it.
            this._cantBuy.gameObject.SetActive(false);
        }

        public void SetNotBuy()
        {
            this._cantBuy.gameObject.SetActive(true);
            this._btn.interactable = false;
        }

        public void Init(DailyMysteryShopData dailyMysteryShopData)
        {
            // The id is stored before the item lookup, so if the item data is missing, the cell
            // keeps its id but its name, icon and prices stay unfilled.
            _id = dailyMysteryShopData.id;
            ItemData itemData = ItemHash.GetUnit(dailyMysteryShopData.item.param);
            if (itemData == null)
                return;

            _name.text = Language.GetStr(itemData.name);
            // The localized name is then wrapped with the item's color.
            _name.text = Utils.GetItemNameWithColor(_name.text, itemData.color);

            AwardItemGrid iconWidget = AwardItemGrid.CreateAwardItemGrid(dailyMysteryShopData.item, "Culture/Item/BagGridWidget");
            iconWidget.IsBind = dailyMysteryShopData.is_bind;
            Utils.SetParent(_icon, iconWidget.transform);
            // The item grid is sized to match the icon slot it is placed in.
            Utils.RectTransform(iconWidget).sizeDelta = Utils.RectTransform(_icon).sizeDelta;

            // Each price shows its amount through SetMoneyCount and its currency icon by item type
            // id.
            Utils.FindComponent<Text>(transform, "source/value").text = SetMoneyCount(dailyMysteryShopData.price.val);
            Utils.FindComponent<Image>(transform, "source/moneyicon").sprite = Utils.GetItemIconByDataId(dailyMysteryShopData.price.type);
            Utils.FindComponent<Text>(transform, "now/value").text = SetMoneyCount(dailyMysteryShopData.price_trade.val);
            Utils.FindComponent<Image>(transform, "now/moneyicon").sprite = Utils.GetItemIconByDataId(dailyMysteryShopData.price_trade.type);
        }

        /// <summary>
        /// Shortens large amounts: above 100000000 it uses the yi unit, and from 10000 up the wan
        /// unit, each with at most one decimal. For example, 150000000 gives "1.5" plus yi, 25000
        /// gives "2.5" plus wan, and 9999 stays "9999". Exactly 100000000 is not above 1 yi, so it
        /// gives "10000" plus wan.
        /// </summary>
        private string SetMoneyCount(int val)
        {
            float yi = ((float)val) / 100000000;
            if (yi > 1)
            {
                return yi.ToString("0.#") + Language.GetStr("ui_unit_yi");
            }

            float wan = ((float)val) / 10000;
            if (wan >= 1)
            {
                return wan.ToString("0.#") + Language.GetStr("ui_unit_wan");
            }

            return val.ToString();
        }

        private void Buy()
        {
            Helper.MainRole.WelfareShop.Buy(this._id);
        }
    }
}
