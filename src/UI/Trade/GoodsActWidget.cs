/*
 * Generic base for market goods detail popups. Awake binds the shared layout, Start wires the
 * buttons and fills the three money rows through virtual hooks, and OnRefresh draws the item grid,
 * coloured name and type line from GoodsInfo. Subclasses change captions and override
 * CreateMoneyFirst, CreateMoneySecond, CreateMoneyThird and OnClickFuncBtn to give the function
 * button its action. GoodsInfo has to be set before Start, because the money rows read its price
 * there.
 */
using System.Collections.Generic;
using Lannono.DataMgr.Wrapper;
using Lannono.Logic;
using Lannono.Proto.Com;
using Lannono.Proto.CS;
using Lannono.Proto.FM;
using UnityEngine.UI;
using Lannono.UI.Base;
using Lannono.UI.Culture.Item;
using Lannono.UI.Common;
using UnityEngine;
using Lannono.Logic.Culture;
using Lannono.Logic.Trade;

namespace Lannono.UI.Trade
{
    public class GoodsActWidget<T> : Widget<T> where T : Widget<T>, new()
    {
        /// <summary>
        /// The listing record this popup shows; null and a zero data_id both make the getter
        /// methods report no item.
        /// </summary>
        public ExchangeInfo GoodsInfo { get; set; }
        /// <summary>
        /// 关闭按钮
        /// </summary>
        Button _close;
        protected Text _txtItemName;
        protected Text _txtItemType;
        protected Text _txtTitle;
        protected Text _txtFirstCap;
        protected Text _txtThirdCap;
        protected Text _txtFirstVal;
        protected Text _txtScondCap;
        protected Text _txtFuncCap;
        protected Text _txtCancelCap;
        protected Text _txtTips;
        protected Button _btnCancel;
        protected Button _btnFunc;
        protected Button _btnOK;
        protected Transform _tfItem;
        protected Transform _tfCharge;
        protected Transform _tfPrice;
        protected Transform _tfTax;

        protected override void GetRegisterMsg(List<int> registerCmds)
        {
            // These response ids join the list collected by the base widget: market get-back,
            // pull-off and put-on, plus item use, equip and refine replies.
            registerCmds.AddRange(new List<int>
                {
                    (int) MessageCmd.SC_EXCHANGE_GET_BACK_RES,
                    (int) MessageCmd.SC_EXCHANGE_PULL_OFF_RES,
                    (int) MessageCmd.SC_EXCHANGE_PUT_ON_RES,
                    (int) MessageCmd.SC_USE_ITEM_RES,
                    (int) MessageCmd.SC_EQUIP_RES,
                    (int) MessageCmd.SC_REFINE_RES,
                });
        }

        public override void Awake()
        {
            _txtTips = Utils.FindComponent<Text>(transform, "Left/txtTips");
            _txtTitle = Utils.FindComponent<Text>(transform, "Left/txtTitle");
            _close = Utils.FindComponent<Button>(transform, "Left/btClose");
            _txtItemName = Utils.FindComponent<Text>(transform, "Left/itemName");
            _txtItemType = Utils.FindComponent<Text>(transform, "Left/itemType/content");
            _btnCancel = Utils.FindComponent<Button>(transform, "Left/btnCancel");
            _btnFunc = Utils.FindComponent<Button>(transform, "Left/btnOffSale");
            _btnOK = Utils.FindComponent<Button>(transform, "Left/btnOK");
            _txtFuncCap = Utils.FindComponent<Text>(transform, "Left/btnOffSale/Text");
            _txtCancelCap = Utils.FindComponent<Text>(transform, "Left/btnCancel/Text");
            _txtFirstCap = Utils.FindComponent<Text>(transform, "Left/imgSellInfo/txtType");
            _txtFirstVal = Utils.FindComponent<Text>(transform, "Left/imgSellInfo/txtType/value");
            _txtScondCap = Utils.FindComponent<Text>(transform, "Left/imgPrice/txtType");

            _tfItem = transform.Find("Left/ItemPos");
            _tfCharge = transform.Find("Left/imgCharge/txtType/MoneyPos");
            _txtThirdCap = Utils.FindComponent<Text>(transform, "Left/imgCharge/txtType");
            _tfPrice = transform.Find("Left/imgPrice/txtType/MoneyPos");
            _tfTax = transform.Find("Left/imgSellInfo/txtType/MoneyPos");

            // The tips text and the OK button start hidden.
            _txtTips.gameObject.SetActive(false);
            _btnOK.gameObject.SetActive(false);

            GameObject mask = Utils.FindComponent<Image>(transform, "Mask").gameObject;
            // Clicking outside the panel closes it through OnClose, which subclasses may override.
            Utils.GetGoButton(mask).onClick.AddListener(() => OnClose(mask));
        }

        protected virtual void OnClose(GameObject go)
        {
            DestroyMyself();
        }

        public override void Start()
        {
            base.Start();
            // Each close-type button destroys the popup; a subclass that needs other behaviour
            // must remove these listeners after base.Start.
            _btnCancel.onClick.AddListener(() => { DestroyMyself(); });
            _close.onClick.AddListener(() => { DestroyMyself(); });
            _btnOK.onClick.AddListener(() => { DestroyMyself(); });
            _btnFunc.onClick.AddListener(OnClickFuncBtn);
            // The rows fill in order: the first is empty here, the second shows the price and the
            // third shows the price divided by 100.
            CreateMoneyFirst();
            CreateMoneySecond();
            CreateMoneyThird();
        }

        /// <summary>
        /// Empty by default, so the first row's money position stays untouched unless a subclass
        /// fills it.
        /// </summary>
        protected virtual void CreateMoneyFirst()
        {
        }

        protected virtual void CreateMoneySecond()
        {
            Utils.DestroyChilds(_tfPrice);
            MoneyTipsWidget cwg = Widget<MoneyTipsWidget>.Create("Common/CostItemWidget");
            cwg.NeedNum = GoodsInfo.price.m_val;
            cwg.HaveNum = GoodsInfo.price.m_val;
            cwg.DataId = GoodsInfo.price.m_type;
            Utils.SetParent(_tfPrice, cwg.transform);
        }

        protected virtual  void CreateMoneyThird()
        {
            Utils.DestroyChilds(_tfCharge);
            MoneyTipsWidget cwg = Widget<MoneyTipsWidget>.Create("Common/CostItemWidget");
            // Integer division truncates: a price of 250 shows 2, and any price below 100 shows 0.
            // The currency is fixed to data id 3, not the price's own type.
            cwg.NeedNum = GoodsInfo.price.m_val / 100;
            cwg.HaveNum = GoodsInfo.price.m_val / 100;
            cwg.DataId = 3;
            Utils.SetParent(_tfCharge, cwg.transform);
        }

        protected virtual void OnClickFuncBtn()
        {
            DestroyMyself();
        }

        protected virtual ItemData GetGoodsItemData()
        {
            // A zero data_id counts as no item, the same as a missing GoodsInfo.
            if (GoodsInfo == null || GoodsInfo.item_info.data_id == 0)
            {
                return null;
            }

            ItemData itemData = DataMgr.Wrapper.ItemHash.GetUnit(GoodsInfo.item_info.data_id);
            return itemData;
        }

        protected virtual ItemInfo GetGoodsItemInfo()
        {
            if (GoodsInfo == null || GoodsInfo.item_info.data_id == 0)
            {
                return null;
            }
            return GoodsInfo.item_info;
        }

        protected virtual EquipSpecInfo GetGoodsEquipSpecInfo()
        {
            if (GoodsInfo == null || GoodsInfo.item_info.data_id == 0)
            {
                return null;
            }
            return GoodsInfo.equip_info;
        }

        protected virtual void CreateBagGrid()
        {
            ItemInfo itemInfo = this.GetGoodsItemInfo();
            Utils.DestroyChilds(_tfItem);
            TipsMarketBagGridWidget widget = Widget<TipsMarketBagGridWidget>.Create("Culture/Item/BagGridWidget");
            widget.GoodsInfo = this.GoodsInfo;
            // Assumes GetGoodsItemInfo returned an item; OnRefresh calls this only after checking
            // that.
            widget.Id = itemInfo.id;
            Utils.SetParent(_tfItem, widget.transform);
        }

        private string GetGoodsFullName()
        {
            EquipSpecInfo equipSpecInfo = this.GetGoodsEquipSpecInfo();
            ItemData itemData = this.GetGoodsItemData();
            string name = itemData != null ? Language.GetStr(itemData.name) : string.Empty;
            // Example: a name "Blade" with strength_level 3 becomes "Blade+3"; level 0 adds
            // nothing.
            if (equipSpecInfo != null && equipSpecInfo.strength_level > 0)
                name += "+" + equipSpecInfo.strength_level;

            // Equipment colour follows how many refine entries it carries; without equipment spec
            // data, the item table colour is used.
            int color = equipSpecInfo != null ? Logic.Culture.Equip.GetRefineColor(equipSpecInfo.refine_infos.Count) : itemData.color;
            string colorStr = Item.GetItemNameColorStr(color);
            // Wrapped in a rich-text colour tag so the Text component renders it coloured.
            return "<color=" + colorStr + ">" + name + "</color>";
        }

        protected override void OnRefresh()
        {
            ItemData itemData = GetGoodsItemData();
            ItemInfo goodsInfo = GetGoodsItemInfo();
            // Nothing is drawn until both table data and item info exist, so a popup without
            // usable GoodsInfo keeps its prefab contents.
            if (null == itemData || goodsInfo == null)
            {
                return;
            }

            CreateBagGrid();

            // Equipment shows the full name with strength and refine colour, plus a line built
            // from the equip level and the first wear part. Other items show their coloured name
            // and the name of their classify type.
            if (Utils.IsEquipType(itemData.classify))
            {
                EquipSpecInfo specInfo = GetGoodsEquipSpecInfo();
                EquipData equipData = DataMgr.Wrapper.EquipHash.GetUnit(itemData.id, false);
                _txtItemName.text = GetGoodsFullName();
                _txtItemType.text = Utils.GetWearPosName(equipData.wear_part[0]);
                _txtItemType.text = string.Format(Language.GetStr("ui_tips_part"), equipData.level, Utils.GetWearPosName(equipData.wear_part[0]));
            }
            else
            {
                string itemName = Language.GetStr(itemData.name);
                _txtItemName.text = Utils.GetItemNameWithColor(itemName, itemData.color);
                _txtItemType.text = Utils.GetItemTypeName(itemData.classify);
            }
        }
    }
}
