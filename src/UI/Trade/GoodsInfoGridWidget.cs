/*
 * Market listing cells. The generic base builds the item cell, name, currency icon, price and
 * remaining time from an ExchangeInfo, and passes that ExchangeInfo to OnClickEvent on click. The
 * buy cell hides the timer and turns the price red when the player can't pay for the whole stack.
 * The reference cell tags a reference price, and the sale cell tags each listing as sold, expired
 * or on offer. The log cell tags what the player bought or sold.
 */
using System;
using Lannono.Base;
using Lannono.Logic.Trade;
using Lannono.Proto.FM;
using UnityEngine;
using UnityEngine.UI;

using Lannono.UI.Base;
using Lannono.UI.Culture.Item;
using Lannono.DataMgr.Wrapper;

namespace Lannono.UI.Trade
{
    public class GoodsInfoGridWidget<T> : Widget<T> where T : Widget<T>, new()
    {
        //  物品名称
        protected Text _txtName;
        //  物品价格
        protected Text _txtPrice;
        //  剩余时间
        protected Text _txtTime;
        //  状态标记
        protected Text _txtTag;
        //  价格标记
        protected Image _imgTag;

        protected Image _imgTime;
        protected Image _imgMoney;
        protected Image _imgFocus;

        /// <summary>
        /// The ItemPos anchor that receives the item cell.
        /// </summary>
        private Transform _pos;

        /// <summary>
        /// Tag sprites for on offer, sold and timed out; the reference and log cells reuse them
        /// with their own labels.
        /// </summary>
        protected const string UIMaketSelling = "Common/Icon/tag01";
        protected const string UIMaketSold = "Common/Icon/tag02";
        protected const string UIMaketTimeout = "Common/Icon/tag03";

        public Proto.Com.ExchangeInfo GoodsInfo { get; set; }

        public Action<Proto.Com.ExchangeInfo> OnClickEvent { get; set; }

        public override void Awake()
        {
            _imgTime = transform.FindComponent<Image>("bgTime");
            _txtName = transform.FindComponent<Text>("txtName");
            _txtPrice = transform.FindComponent<Text>("bgPrice/Text");
            _txtTime = transform.FindComponent<Text>("bgTime/Text");
            _txtTag = transform.FindComponent<Text>("bgTag/Text");
            _imgMoney = transform.FindComponent<Image>("bgPrice/Image");
            _imgFocus = transform.FindComponent<Image>("bgFocus");
            _imgTag = transform.FindComponent<Image>("bgTag");

            _pos = transform.Find("ItemPos");
            
            // Focus and tag start hidden; only SetTag turns the tag on.
            _imgFocus.gameObject.SetActive(false);
            _imgTag.gameObject.SetActive(false);
        }

        public override void Start()
        {
            base.Start();
            transform.GetComponent<Button>().onClick.AddListener(OnClickGoods);
            ShowGoodsInfo();
        }

        private void OnClickGoods()
        {
            if (OnClickEvent != null)
            {
                OnClickEvent(GoodsInfo);
            }
        }

        protected virtual void ShowGoodsInfo()
        {
            // Nothing is drawn until GoodsInfo is set and its data_id is found in ItemHash;
            // subclass overrides still run their own steps after an early return.
            if (GoodsInfo == null) return;

            ItemData itemData = ItemHash.GetUnit(GoodsInfo.item_info.data_id);
            if (itemData == null)
            {
                return;
            }

            // The old cell is removed so that redraws don't stack item cells under ItemPos.
            Utils.DestroyChilds(_pos);

            TradMarketBagGridWidget bagGridWidget = Widget<TradMarketBagGridWidget>.Create("Culture/Item/BagGridWidget");
            bagGridWidget.GoodsInfo = GoodsInfo;
            bagGridWidget.Id = (ulong)GoodsInfo.item_info.data_id;
            Utils.SetParent(_pos, bagGridWidget.transform);

            _txtName.text = Language.GetStr(itemData.name);
            // 显示价格标记
            _imgMoney.sprite = Utils.GetItemIconByDataId(GoodsInfo.price.m_type);
            SetPrice();

            // Days are folded into hours, e.g. 1 day 3 h 15 min shows as 27 and 15.
            TimeSpan leftTime = TimeHelper.LeftTime(GoodsInfo);
            _txtTime.text = string.Format(Language.GetStr("ui_buy_text_tiem"),
                leftTime.Days * 24 + leftTime.Hours, leftTime.Minutes);
        }

        protected virtual void SetPrice()
        {
            _txtPrice.text = GoodsInfo.price.m_val.ToString();
        }

        /// <summary>
        /// The tag text is shown as given; callers pass in text that is already localized.
        /// </summary>
        protected void SetTag(bool bShow, Sprite sprite, string szTagName)
        {
            _imgTag.gameObject.SetActive(bShow);
            _imgTag.sprite = sprite;
            _txtTag.text = szTagName;
        }
    }

    public class BuyGoodsInfoGridWidget : GoodsInfoGridWidget<BuyGoodsInfoGridWidget>
    {
        public override void Start()
        {
            base.Start();
            _imgTime.gameObject.SetActive(false);
        }

        protected override void SetPrice()
        {
            base.SetPrice();

            // The check covers the whole stack, e.g. unit 20 × 5 = 100; holding 80 of that
            // currency turns the shown unit price red.
            long sumMoney = GoodsInfo.price.m_val * GoodsInfo.item_info.overlap_count;
            //  没钱则文本显示为红色
            if (Utils.GetCurrencyByType(GoodsInfo.price.m_type) < sumMoney)
            {
                _txtPrice.color = Color.red;
            }
        }
    }

    public class ReferGoodsInfoGridWidget : GoodsInfoGridWidget<ReferGoodsInfoGridWidget>
    {
        protected override void ShowGoodsInfo()
        {
            base.ShowGoodsInfo();
            _imgTime.gameObject.SetActive(false);
            // Reference cells reuse the sold sprite with a reference-price label and no timer.
            SetTag(true, ResourceMgr.LoadSprite(UIMaketSold), Language.GetStr("ui_buy_text_referenceprice"));
        }
    }

    public class SaleGoodsInfoGridWidget : GoodsInfoGridWidget<SaleGoodsInfoGridWidget>
    {
        protected override void ShowGoodsInfo()
        {
            base.ShowGoodsInfo();
            _txtTime.gameObject.SetActive(false);
            // Checked again because the base returns early on a missing GoodsInfo, and the code
            // below reads it.
            if (GoodsInfo == null) return;

            // Order matters: sold beats expired, and only an unsold, unexpired listing is tagged
            // as on offer.
            if (GoodsInfo.sold)
            {
                SetTag(true, ResourceMgr.LoadSprite(UIMaketSold), Language.GetStr("ui_buy_text_besold"));
                return;
            }

            if (TimeHelper.IsExpired(GoodsInfo))
            {
                SetTag(true, ResourceMgr.LoadSprite(UIMaketTimeout), Language.GetStr("ui_buy_text_outofdata"));
                return;
            }

            SetTag(true, ResourceMgr.LoadSprite(UIMaketSelling), Language.GetStr("ui_buy_text_onoffer"));
        }
    }

    public class LogGoodsInfoGridWidget : GoodsInfoGridWidget<LogGoodsInfoGridWidget>
    {
        protected override void ShowGoodsInfo()
        {
            base.ShowGoodsInfo();
            _txtTime.gameObject.SetActive(false);
            if (GoodsInfo == null) return;

            // The buyer check comes first, so a record where the player is both buyer and seller
            // is tagged as bought; if neither id matches, SetTag is not called.
            if (GoodsInfo.buyer_id == Helper.MainRole.Id)
            {
                SetTag(true, ResourceMgr.LoadSprite(UIMaketTimeout), Language.GetStr("ui_buy_text_havebought"));
                return;
            }

            if (GoodsInfo.role_id == Helper.MainRole.Id)
            {
                SetTag(true, ResourceMgr.LoadSprite(UIMaketSold), Language.GetStr("ui_buy_text_besold"));
            }
        }
    }
}
