/*
 * Builds the rows of a survival shop, where the widget creates one SurvivalShopItem per goods
 * entry from a prefab and passes in its shop id. Init fills each row's icon, name and price. It
 * chooses what the buy button does from the first purchase limit, the role's match experience and
 * the currency held. For goods with a daily limit the row shows bought/max, read from the role's
 * shop info only when that info is for this shop. The button either opens the buy panel or shows a
 * hint.
 */
using Lannono.Base;
using Lannono.DataMgr.Wrapper;
using Lannono.Proto.CS;
using Lannono.Proto.FM;
using Lannono.UI.Base;
using Lannono.UI.Culture.Item;
using UnityEngine;
using UnityEngine.UI;

namespace Lannono.UI.Trade
{
    class SurvivalShopItem : HotFixBase, IShopItem
    {
        private Text _name;
        private Text _price;
        private Image _moneyIcon;
        private Transform _icon;
        private Button _btnBuy;
        private GeneralShopData _item;
        private Text _count;
        private Text _title;
        private int _shopId;
        private Text _countText;
        private Text _num;

        /// <summary>
        /// Caches child components by path; Init writes to all of them.
        /// </summary>
        public override void Awake()
        {
            _name = this.transform.FindComponent<Text>("Text_name");
            _price = this.transform.FindComponent<Text>("bg_cash/Text_price");
            _icon = this.transform.FindComponent<Transform>("icon");
            _moneyIcon = this.transform.FindComponent<Image>("bg_cash/cash");
            _btnBuy = this.transform.FindComponent<Button>("Btn_buy");
            _title = this.transform.FindComponent<Text>("title");
            _count = this.transform.FindComponent<Text>("title/text");
            _countText = this.transform.FindComponent<Text>("count");
            _num = this.transform.FindComponent<Text>("count/Text");
        }

        public void Init(GeneralShopData tempItem, int shopId)
        {
            _shopId = shopId;
            _item = tempItem;
            var item = Widget<AwardItemGrid>.Create("Culture/Item/BagGridWidget");
            // Count 0 makes the grid show the item icon alone.
            item.Id = (ulong) _item.item;
            item.Count = 0;
            item.IsBind = _item.is_bind;
            Utils.SetParent(_icon.transform, item.transform);
            var itemData = ItemHash.GetUnit(_item.item);
            _name.text = Language.GetStr(itemData.name);
            _price.text = "" + _item.price.val;

            var currency = Utils.GetCurrencyByType(_item.price.type);

            // limits must not be empty. A click handler is attached only for a MatchExp limit
            // type, so for any other type the button has no listener.
            GenralType lv=(GenralType)_item.limits[0].type;
            if (lv == GenralType.MatchExp)
            {
                if (Helper.MainRole.RoleInfo.match_exp < _item.limits[0].val)
                {
                    // The button is grayed when match experience is below the requirement, and
                    // clicking it shows a hint instead of buying.
                    _btnBuy.GetComponent<Image>().sprite = ResourceMgr.LoadSprite("Common/Button/icon_btn_gray");

                    _btnBuy.onClick.AddListener(() =>
                    {
                        OnBtnBuyClicked("ui_shop_survival_no_eatch_exp");
                    });
                    // Shows the honor of the first level whose score exceeds the requirement, in
                    // GetUnits order. Example: with scores 100 and 200 and a requirement of 150,
                    // the honor of the 200 entry is shown.
                    foreach (var info in  PlayingMatchingLvHash.GetUnits())
                    {
                        if (_item.limits[0].val < info.score)
                        {
                            _count.text = Language.GetStr(info.honor);
                            _title.text = Language.GetStr("ui_shop_survival_title")+":";
                            break;
                        }
                    }
                }
                else if (currency < _item.price.val)
                {
                    _btnBuy.onClick.AddListener(() =>
                    {
                        OnBtnBuyClicked("ui_shop_survival_no_money");
                    });
                }
                else
                {
                    _btnBuy.onClick.AddListener(OnBtnBuyClicked);
                }
            }
            // The price turns red whenever currency is short, whatever the limit branch above
            // decided.
            if (currency < _item.price.val)
            {
                _price.color = UnityEngine.Color.red;
            }
            _moneyIcon.sprite = _item.price.type.GetItemIconByDataId();
            // A max_day_num of 0 means no daily limit, so both count texts are emptied.
            if (_item.max_day_num == 0)
            {
                _num.text = string.Empty;
                _countText.text = string.Empty;
                return;
            }
            _countText.text = Language.GetStr("ui_shop_daily_purchase")+":";
            var shopInfo = Helper.MainRole.Shop.ShopInfo;
            // 0/max stays shown when the role's shop info is for another shop or has no entry for
            // these goods.
            SetCount(0, _item.max_day_num);
            if (shopInfo.shop_id != shopId)
            {
                return;
            }
            // Matched by goods_idx, and the first match wins. Example: bought_num 2 with
            // max_day_num 5 shows "2/5".
            foreach (var infos in shopInfo.goods_infos)
            {
                if (infos.goods_idx != _item.goods_idx)
                {
                    continue;
                }
                SetCount(infos.bought_num, _item.max_day_num);
                break;

            }

        }

        private void OnBtnBuyClicked()
        {
            var widget = Widget<BuyItemPanel>.Create("");
            // The panel receives the goods, this row's shop id and the role's NPCShopBuyReq.
            widget.Init(_item, _shopId, Helper.MainRole.Shop.NPCShopBuyReq);
            widget.SinkWidget(false);
        }

        private void OnBtnBuyClicked(string str)
        {
            // Only shows the localized hint; nothing is bought.
            EvtDispatcher.Dispatch((int) EvtDefine.HintWidget, Language.GetStr(str), (ulong) 0);
        }

        public void SetCount(int num, int maxNum)
        {
            _num.text = num + "/" + maxNum;
        }
    }

    public class SurvivalShopWidget : ShopWidget
    {
        /// <summary>
        /// Called by the base ShopWidget for each goods entry, with _shopId taken from the base.
        /// </summary>
        protected override HotFixBase InitShopItem(GeneralShopData item)
        {
            var i = new SurvivalShopItem();
            i.InitGameObject(ResourceMgr.Instantiate("Prefabs/UI/Trade/ShopSurvivalItem"));
            i.Init(item, _shopId);
            return i;
        }
    }
}
