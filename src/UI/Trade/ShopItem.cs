/*
 * Fills one shop cell from a GeneralShopData entry and opens a buy panel when its button is
 * pressed. Awake finds the child components and Init must follow it. Init puts an item grid under
 * the icon and sets the name and price. It tints the price red when the player holds less of the
 * price currency than the price. It shows a daily purchase count when the entry has a limit.
 * ShopWidget.OnRefresh also calls SetCount through IShopItem when purchase counts change.
 */
using Lannono.Base;
using Lannono.Proto.FM;
using Lannono.UI.Base;
using UnityEngine;
using UnityEngine.UI;

namespace Lannono.UI.Trade
{
    internal class ShopItem : HotFixBase, IShopItem
    {
        private Text _name;
        private Text _price;
        private Transform _icon;
        private Image _moneyIcon;
        private Button _btnBuy;
        private GeneralShopData _item;
        private Text _countText;
        private Text _count;
        private int _shopId;

        public override void Awake()
        {
            _name = Utils.FindComponent<Text>(transform, "Text_name");
            _price = Utils.FindComponent<Text>(transform, "bg_cash/Text_price");
            _icon = Utils.FindComponent<Transform>(transform, "icon");
            _moneyIcon = Utils.FindComponent<Image>(transform, "bg_cash/cash");
            _btnBuy = Utils.FindComponent<Button>(transform, "Btn_buy");
            _countText = Utils.FindComponent<Text>(transform, "count");
            _count = Utils.FindComponent<Text>(transform, "count/Text");
        }

        public void Init(GeneralShopData tempItem, int shopId)
        {
            _btnBuy.onClick.AddListener(OnBtnBuyClicked);
            _shopId = shopId;
            _item = tempItem;
            var grid =Base.Widget<UI.Culture.Item.AwardItemGrid>.Create("Culture/Item/BagGridWidget");
            grid.Id = (ulong) _item.item;
            grid.Count = 0;
            grid.IsBind = _item.is_bind;

            Utils.SetParent(_icon, grid.transform);

            var name = DataMgr.Wrapper.ItemHash.GetUnit(_item.item).name;
            _name.text = DataMgr.Wrapper.Language.GetStr(name);
            _price.text = _item.price.val.ToString();
            if (Utils.GetCurrencyByType(_item.price.type) < _item.price.val)
            {
                _price.color = Color.red;
            }
            _moneyIcon.sprite = Utils.GetItemIconByDataId(_item.price.type);

            // A max_day_num of zero means no daily limit: both count texts are blanked and the
            // shop-info lookup is skipped.
            if (_item.max_day_num == 0)
            {
                _count.text = string.Empty;
                _countText.text = string.Empty;
                return;
            }

            _countText.text = DataMgr.Wrapper.Language.GetStr("ui_shop_daily_purchase") + ":";

            var shopInfo = Helper.MainRole.Shop.ShopInfo;

            // The count starts at zero over the limit. It is replaced only when the role's
            // ShopInfo is for this shop and lists this goods_idx; with a limit of 5 and bought_num
            // 2, it reads "2/5".
            SetCount(0, _item.max_day_num);
            if (shopInfo.shop_id != shopId)
            {
                return;
            }
            
            foreach (var goodinfo in shopInfo.goods_infos)
            {
                if (goodinfo.goods_idx != _item.goods_idx)
                {
                    continue;
                }
                SetCount(goodinfo.bought_num, _item.max_day_num);
                return;
            }
        }

        private void OnBtnBuyClicked()
        {
            var panel = Base.Widget<BuyItemPanel>.Create("");
            // The buy panel receives the entry, the shop id and the role's NPC shop buy request as
            // the action to run.
            panel.Init(_item, _shopId, Helper.MainRole.Shop.NPCShopBuyReq);
            panel.SinkWidget(false);
        }

        public void SetCount(int num, int maxNum)
        {
            _count.text = num + "/" + maxNum;
        }
    }
}
