/*
 * Shared base for the market listing form. Awake binds the UI and reads the fee factor. Start lets
 * the subclass build its quantity UI, then creates the price selector and the fee display.
 * OnRefresh fills in the goods' name, type, market count and tax, and shows up to five cheapest
 * comparable listings. Subclasses override ShowSaleNumUI, GetSaleNum and OnEndEdit to supply the
 * quantity and recompute the fee. OnClickSale checks the price input, funds and the listing limit
 * before it sends the put-on request and closes.
 */
using Lannono.DataMgr.Wrapper;
using Lannono.Logic.Culture;
using Lannono.Proto;
using Lannono.Proto.Com;
using Lannono.Proto.FM;
using Lannono.UI.Base;
using Lannono.UI.Common;
using Lannono.UI.Culture.Item;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Lannono.UI.Trade
{
	public class OnSaleWidget<T> : Widget<T> where T : Widget<T>, new()
	{
		private Text _txtLeftName;

		private Text _txtLeftType;

		private Text _txtLeftTitle;

		private Text _txtRightTitle;

		private Text _txtRightName;

		private Text _txtMarketNum;

		private Text _txtTax;

		private Button _close;

		private Button _help2;

		protected Text _txtSellNum;

		protected Text _txtCharge;

		protected Text _txtPriceHint;

		protected Button _onSale;

		protected Button _cancel;

		protected Transform _tfItem;

		protected Transform _tfSales;

		protected Transform _tfUpDownNum;

		protected Transform _tfUpDownPrice;

		protected Transform _tfCharge;

		protected Transform _tfEmptyTip;

		/// <summary>
		/// Quantity selector. Only subclasses that override ShowSaleNumUI create it; otherwise it
		/// stays null.
		/// </summary>
		protected MaxUpDownWidget _udNum;

		protected UpDownWidget _udPrice;

		/// <summary>
		/// Fee display. Its NeedNum is compared with HaveNum before a sale is sent.
		/// </summary>
		protected MoneyCostWidget _moneyCharge;

		/// <summary>
		/// Fee factor: the exchange_factorage config value divided by 100, so a value of 5 gives
		/// 0.05.
		/// </summary>
		protected float _exchangeFactorage;

		private const int MaxCountOfReference = 5;

		/// <summary>
		/// Id of the goods being listed. It is looked up first among bag items and then among
		/// equipment.
		/// </summary>
		public ulong Id
		{
			get;
			set;
		}

		public override void Awake()
		{
			_txtSellNum = Utils.FindComponent<Text>(base.transform, "Left/imgSellInfo/txtType/Text");
			_tfEmptyTip = base.transform.Find("Right/EmptyTip");
			_tfUpDownNum = base.transform.Find("Left/imgSellInfo/txtType/UpDownPos");
			_tfUpDownPrice = base.transform.Find("Left/imgPrice/txtType/UpDownPos");
			_txtPriceHint = Utils.FindComponent<Text>(base.transform, "Left/imgPrice/txtPriceHint");
			_tfSales = Utils.FindComponent<Transform>(base.transform, "Right/ScrollView/Viewport/Content");
			_txtLeftTitle = Utils.FindComponent<Text>(base.transform, "Left/txtTitle");
			_txtRightTitle = Utils.FindComponent<Text>(base.transform, "Right/txtTitle");
			_close = Utils.FindComponent<Button>(base.transform, "Left/btClose");
			_txtLeftName = Utils.FindComponent<Text>(base.transform, "Left/itemName");
			_txtLeftType = Utils.FindComponent<Text>(base.transform, "Left/itemType/content");
			_txtCharge = Utils.FindComponent<Text>(base.transform, "Left/imgCharge/txtType/Text");
			_onSale = Utils.FindComponent<Button>(base.transform, "Left/btnOnSale");
			_cancel = Utils.FindComponent<Button>(base.transform, "Left/btnCancel");
			_tfItem = base.transform.Find("Left/ItemPos");
			_txtRightName = Utils.FindComponent<Text>(base.transform, "Right/itemName");
			_txtMarketNum = Utils.FindComponent<Text>(base.transform, "Right/txtNum/Text");
			_txtTax = Utils.FindComponent<Text>(base.transform, "Right/txtRax/Text");
			_tfCharge = base.transform.Find("Left/imgCharge/txtType/MoneyPos");
			_txtMarketNum.text = "???";
			_help2 = Utils.FindComponent<Button>(base.transform, "Right/EmptyTip/Image");
			_tfEmptyTip.gameObject.SetActive(value: false);
			_txtSellNum.gameObject.SetActive(value: false);
			GameObject mask = Utils.FindComponent<Image>(base.transform, "Mask").gameObject;
			// Clicking the mask behind the form closes it through the overridable OnClose.
			Utils.GetGoButton(mask).onClick.AddListener(delegate
			{
				OnClose(mask);
			});
			_exchangeFactorage = (float)MiscHash.GetUnit("exchange_factorage", notice: true).value / 100f;
		}

		protected virtual void OnClose(GameObject go)
		{
			RiseWidget();
		}

		public override void Start()
		{
			base.Start();
			_help2.onClick.AddListener(SaleHelp2);
			_cancel.onClick.AddListener(delegate
			{
				RiseWidget();
			});
			_close.onClick.AddListener(delegate
			{
				RiseWidget();
			});
			_onSale.onClick.AddListener(OnClickSale);
			// Runs before the price selector exists, so the subclass quantity UI is in place
			// before any price edit reaches OnEndEdit.
			ShowSaleNumUI();
			// Created only while null, as is the fee display below.
			if (_udPrice == null)
			{
				MoneyInfo salePrice = GetSalePrice();
				// A trade price of type 0, or of 1 or less, counts as having no default, so the
				// player must type a price.
				bool noDef = salePrice.m_type == 0 || salePrice.m_val <= 1;
				int value = MiscHash.GetUnit("exchange_min_price", notice: true).value;
				int value2 = MiscHash.GetUnit("exchange_max_price", notice: true).value;
				// The bounds are offsets in ten-thousandths of the trade price: with price 1000,
				// min -2000 and max 3000, this gives 800 and 1300.
				int num = (int)((double)salePrice.m_val * (10000.0 + (double)value) / 10000.0);
				int num2 = (int)((double)salePrice.m_val * (10000.0 + (double)value2) / 10000.0);
				// Bounds are kept at 1 or more. E.g. a price of 1 with an offset of -2000
				// truncates to 0 and becomes 1.
				num = ((num > 0) ? num : 1);
				num2 = ((num2 > 0) ? num2 : 1);
				GetGoodsItemData();
				_udPrice = Widget<UpDownWidget>.Create("Common/UpDownWidget");
				_udPrice.OnValueChanged = OnPriceUpDownValueChanged;
				_udPrice.OnEndEdit = OnEndEdit;
				_udPrice.OnMaxValueError = OnMaxValueError;
				_udPrice.OnMinValueError = OnMinValueError;
				_udPrice.Sprite = Utils.GetItemIconByDataId(3);
				_udPrice.MaxNum = num2;
				_udPrice.MinNum = num;
				_udPrice.FirstNum = (int)salePrice.m_val;
				_udPrice.NowNum = (int)salePrice.m_val;
				_udPrice.NoDef = noDef;
				_udPrice.StepPer = 500;
				Utils.SetParent(_tfUpDownPrice, _udPrice.transform);
				// The max offset divided by 100 gives a whole percent, e.g. 3000 becomes 30.
				_txtPriceHint.text = string.Format(Language.GetStr("ui_buy_text_pricefluctuation"), value2 / 100);
			}
			int num3 = 0;
			if (_moneyCharge == null)
			{
				num3 = MiscHash.GetUnit("exchange_factorage", notice: true).value;
				_moneyCharge = Widget<MoneyCostWidget>.Create("Common/CostItemWidget");
				_moneyCharge.DataId = 4;
				// Starts at the raw exchange_factorage config value; OnEndEdit replaces it with
				// the computed fee once a price is entered.
				_moneyCharge.NeedNum = num3;
				_moneyCharge.HaveNum = Utils.GetCurrencyByType(4);
				Utils.SetParent(_tfCharge, _moneyCharge.transform);
			}
			// With no default price, the hint is hidden, the value text asks for a price and
			// CloseBtn is called on the selector.
			if (_udPrice.NoDef)
			{
				_txtPriceHint.gameObject.SetActive(value: false);
				Utils.FindComponent<Text>(_udPrice.transform, "txtValue/text").text = Language.GetStr("ui_buy_text_pleaseinputprice");
				_udPrice.CloseBtn();
			}
		}

		private void OnMinValueError()
		{
			PromptBoxMgr.Open(Language.GetStr("ui_buy_text_minofferprice"), 1);
		}

		private void OnMaxValueError()
		{
			PromptBoxMgr.Open(Language.GetStr("ui_buy_text_maxofferprice"), 1);
		}

		private void OnClickSale()
		{
			// Refuses the sale until the price selector reports FirstInput.
			if (!_udPrice.FirstInput)
			{
				PromptBoxMgr.Open(Language.GetStr("ui_buy_text_pleaseinputprice"), 1);
				return;
			}
			if (_moneyCharge.NeedNum <= _moneyCharge.HaveNum)
			{
				if (!SaleNumLimit())
				{
					// Sends the id, the subclass quantity and the selected price, then closes the
					// form without waiting for a reply.
					Helper.MainRole.Market.ReqMarketPutOn(Id, GetSaleNum(), 3, _udPrice.NowNum);
					RiseWidget();
				}
				else
				{
					PromptBoxMgr.Open(Language.GetStr("ui_buy_text_unableputaway"), 1);
				}
			}
			else
			{
				PromptBoxMgr.Open(Language.GetStr("ui_buy_text_nogoldunableputaway"), 1);
			}
		}

		/// <summary>
		/// True when the player's unsold listings in SelfSales reach the exchange_max_count config
		/// value. Sold entries are counted separately and do not count toward the limit.
		/// </summary>
		private bool SaleNumLimit()
		{
			int num = 0;
			int num2 = 0;
			IEnumerable<ExchangeInfo> infos = Helper.MainRole.Market.SelfSales.infos;
			foreach (ExchangeInfo item in from i in from e in infos
			select e
			orderby i.sold descending, i.expire_time
			select i)
			{
				if (item.sold)
				{
					num2++;
				}
				else
				{
					num++;
				}
			}
			return num >= MiscHash.GetUnit("exchange_max_count", notice: true).value;
		}

		protected virtual void ShowSaleNumUI()
		{
		}

		/// <summary>
		/// Default quantity of 1, used by forms without a quantity selector, such as the equipment
		/// form.
		/// </summary>
		protected virtual int GetSaleNum()
		{
			return 1;
		}

		protected virtual void OnNumUpDownValueChanged(int obj)
		{
		}

		protected virtual void OnPriceUpDownValueChanged(int obj)
		{
		}

		/// <summary>
		/// Called by the price selector when an edit ends. It is empty here, so the base form
		/// itself never updates the fee.
		/// </summary>
		protected virtual void OnEndEdit(string str)
		{
		}

		protected Proto.FM.ItemData GetGoodsItemData()
		{
			return Utils.GetItemData(Id);
		}

		protected ItemInfo GetGoodsItemInfo()
		{
			if (Helper.MainRole.Items.Gets().ContainsKey(Id))
			{
				return Helper.MainRole.Items.Get(Id, log: false).ItemInfo;
			}
			// Ids not found among bag items are looked up in the equipment set; an id held in
			// neither (none is set before Init) gives null.
			return Helper.MainRole.Equips.Get(Id, log: false)?.ItemInfo;
		}

		/// <summary>
		/// Only equipment has spec info; bag items give null.
		/// </summary>
		protected EquipSpecInfo GetGoodsEquipSpecInfo()
		{
			if (Helper.MainRole.Equips.Gets().ContainsKey(Id))
			{
				return Helper.MainRole.Equips.Get(Id, log: false).EquipSpecInfo;
			}
			return null;
		}

		/// <summary>
		/// Lists up to five market listings with the same data id, cheapest first. Shows the empty
		/// tip when there are none or when the market data is missing.
		/// </summary>
		protected virtual void ShowReferenceGoods()
		{
			if (Helper.MainRole.Market.AllSales == null || Helper.MainRole.Market.AllSales == null)
			{
				_tfEmptyTip.gameObject.SetActive(value: true);
				return;
			}
			int goodsItemId = GetGoodsItemInfo().data_id;
			// The query is lazy, so Count() and the foreach below each evaluate it against
			// AllSales.
			IEnumerable<ExchangeInfo> enumerable = Helper.MainRole.Market.AllSales.infos.Where(delegate(ExchangeInfo i)
			{
				return i.item_info.data_id == goodsItemId;
			}).OrderBy(delegate(ExchangeInfo i)
			{
				return i.price.m_val;
			})
				.Take(5);
			Utils.DestroyChilds(_tfSales);
			_tfEmptyTip.gameObject.SetActive(enumerable.Count() == 0);
			foreach (ExchangeInfo item in enumerable)
			{
				ReferGoodsInfoGridWidget referGoodsInfoGridWidget = Widget<ReferGoodsInfoGridWidget>.Create("Trade/GoodsInfoGridWidget");
				referGoodsInfoGridWidget.GoodsInfo = item;
				Utils.SetParent(_tfSales, referGoodsInfoGridWidget.transform);
			}
		}

		/// <summary>
		/// Builds the colored display name from the localized item name. Equipment with a strength
		/// level above 0 gets "+level" appended, e.g. strength 3 gives "Name+3". Equipment is
		/// colored by its refine count, other goods by their item color.
		/// </summary>
		private string GetGoodsFullName()
		{
			EquipSpecInfo goodsEquipSpecInfo = GetGoodsEquipSpecInfo();
			Proto.FM.ItemData goodsItemData = GetGoodsItemData();
			string text = (goodsItemData != null) ? Language.GetStr(goodsItemData.name) : string.Empty;
			if (goodsEquipSpecInfo != null && goodsEquipSpecInfo.strength_level > 0)
			{
				text = text + "+" + goodsEquipSpecInfo.strength_level;
			}
			int key = (goodsEquipSpecInfo != null) ? Equip.GetRefineColor(goodsEquipSpecInfo.refine_infos.Count) : goodsItemData.color;
			return "<color=" + Lannono.Logic.Culture.Item.GetItemNameColorStr(key) + ">" + text + "</color>";
		}

		protected override void GetRegisterMsg(List<int> registerCmds)
		{
			registerCmds.AddRange(new List<int>
			{
				4846,
				4854
			});
		}

		/// <summary>
		/// Fills the left and right panels; does nothing if the goods' item data or item info
		/// cannot be found.
		/// </summary>
		protected override void OnRefresh()
		{
			Proto.FM.ItemData goodsItemData = GetGoodsItemData();
			GetGoodsEquipSpecInfo();
			ItemInfo goodsItemInfo = GetGoodsItemInfo();
			if (goodsItemData == null || goodsItemInfo == null)
			{
				return;
			}
			Utils.DestroyChilds(_tfItem);
			AloneBagGridWidget aloneBagGridWidget = Widget<AloneBagGridWidget>.Create("Culture/Item/BagGridWidget");
			aloneBagGridWidget.Id = GetGoodsItemInfo().id;
			Utils.SetParent(_tfItem, aloneBagGridWidget.transform);
			// Equipment shows its level and first wear part; other goods show a colored name and
			// their item type.
			if (Utils.IsEquipType(goodsItemData.classify))
			{
				EquipData unit = DataMgr.Wrapper.EquipHash.GetUnit(goodsItemData.id, notice: false);
				_txtLeftName.text = GetGoodsFullName();
				_txtLeftType.text = Utils.GetWearPosName(unit.wear_part[0]);
				_txtLeftType.text = string.Format(Language.GetStr("ui_tips_part"), unit.level, Utils.GetWearPosName(unit.wear_part[0]));
			}
			else
			{
				string str = Language.GetStr(goodsItemData.name);
				_txtLeftName.text = Utils.GetItemNameWithColor(str, goodsItemData.color);
				_txtLeftType.text = Utils.GetItemTypeName(goodsItemData.classify);
			}
			_txtRightName.text = _txtLeftName.text;
			int onSaleSumByDataID = Helper.MainRole.Market.GetOnSaleSumByDataID(goodsItemData.id);
			_txtMarketNum.text = onSaleSumByDataID.ToString();
			int value = MiscHash.GetUnit("exchange_tax_rate", notice: true).value;
			// The tax config value is divided by 100 for display, e.g. 500 shows as 5%.
			_txtTax.text = ((float)value / 100f).ToString() + "%";
			ShowReferenceGoods();
		}

		protected MoneyInfo GetSalePrice()
		{
			// The fields are set only when item data exists; otherwise the MoneyInfo is returned
			// as created.
			MoneyInfo moneyInfo = new MoneyInfo();
			Proto.FM.ItemData goodsItemData = GetGoodsItemData();
			if (goodsItemData != null)
			{
				moneyInfo.m_type = goodsItemData.price_trade.type;
				moneyInfo.m_val = goodsItemData.price_trade.val;
			}
			return moneyInfo;
		}

		public override void OnDestroy()
		{
			base.OnDestroy();
			_udNum = null;
			_udPrice = null;
			_moneyCharge = null;
		}

		private void SaleHelp2()
		{
			MiniTextTipsWidget.Open(Language.GetStr("ui_sale_help2"), "提示");
		}
	}
}
