/*
 * One guild shop row, which needs Init before use. Init finds its own components, shows the item
 * name, price and an icon grid for the item, colours the price red when the player's current
 * contribution is below it, and hooks the buy button. Buying opens a BuyItemPanel with this row's
 * data and shop id. The panel calls GuildShopBuy, which sends the purchase request with the shop
 * id, goods index and count it receives.
 */
using Lannono.UI.Base;
using UnityEngine;
using UnityEngine.UI;
using DataWrapper = Lannono.DataMgr.Wrapper;
using Lannono.Proto;
using Lannono.Proto.FM;
using Lannono.UI.Trade;
using Lannono.UI.Culture.Item;

namespace Lannono.UI.Social.Guild
{
    /// <summary>
    /// 公会商城条目
    /// </summary>
    public class GuildShopItem : Lannono.Base.HotFixBase
    {
        Text _itemName;
        Text _payValue;
        Transform _icon;
        Image _moneyIcon;
        Button _btnBuy;

        private GeneralShopData _shopData;
        private int _shopId;

        public void Init(GeneralShopData data, int shopId)
        {
            _shopData = data;
            _shopId = shopId;

            _itemName = Utils.FindComponent<Text>(transform, "Text_name");
            _payValue = Utils.FindComponent<Text>(transform, "cash/Text_price");
            _icon = transform.Find("icon");
            _btnBuy = Utils.FindComponent<Button>(transform, "Button");

            _moneyIcon = Utils.FindComponent<Image>(transform, "cash/Image");

            var item = DataWrapper.ItemHash.GetUnit(_shopData.item);
            _itemName.text = DataWrapper.Language.GetStr(item.name);
            _payValue.text = _shopData.price.val.ToString();

            var icon = AwardItemGrid.Create("Culture/Item/BagGridWidget");
            icon.Id = (ulong)_shopData.item;
            icon.Count = 0;
            icon.IsBind = _shopData.is_bind;
            Utils.SetParent(_icon, icon.transform);

            // The price is compared with current contribution, not total, e.g. 50 against a price
            // of 80 turns the price red; the button still opens the panel.
            if (Helper.MainRole.RoleAlways.RoleInfoAlways.cur_contribution < _shopData.price.val)
            {
                _payValue.color = Color.red;
            }
            _btnBuy.onClick.AddListener(OnClick);
        }

        private void OnClick()
        {
            BuyItemPanel selector = BuyItemPanel.Create("");
            selector.Init(_shopData, _shopId, GuildShopBuy);
            selector.SinkWidget(false);
        }

        /// <summary>
        /// The arguments come from BuyItemPanel, not from this row's fields.
        /// </summary>
        private void GuildShopBuy(int shopId, int goodsId, int num)
        {
            var req = new Proto.CS.GuildShopBuyReq();
            req.shop_id = shopId;
            req.goods_data_idx = goodsId;
            req.count = num;
            Helper.Channel.Send((int)CommandDef.CMD_GUILD_SHOP_BUY_REQ, req);
        }
    }
}
