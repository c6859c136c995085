/*
 * Form for selling one bag item or one equipment piece. Start builds the icon and name and, for
 * non-equipment, a quantity selector. The money tip shows quantity times unit sale price and
 * follows the selector. Clicking sale asks for confirmation when the goods are valuable, then
 * sends one id-and-count pair and destroys the form without waiting for a reply.
 */
using Lannono.DataMgr.Wrapper;
using Lannono.Proto.Com;
using Lannono.Proto.FM;
using Lannono.UI.Base;
using Lannono.UI.Common;
using Lannono.UI.Culture.Item;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Lannono.UI.Trade
{
	public class SaleItemWidget : Widget<SaleItemWidget>
	{
		private Text _itemName;

		private Text _partName;

		private Button _close;

		private Button _sale;

		private Transform _rootItem;

		private Transform _rootUpDown;

		private Transform _rootMoney;

		private MinMaxUpDownWidget _ud;

		private MoneyTipsWidget _money;

		/// <summary>
		/// Id of the goods; it is looked up in both the bag items and the equipment set.
		/// </summary>
		public ulong Id
		{
			get;
			set;
		}

		public override void Awake()
		{
			_rootItem = base.transform.Find("ItemPos");
			_rootUpDown = base.transform.Find("UpDownPos");
			_rootMoney = base.transform.Find("bg_tips/MoneyPos");
			_itemName = Utils.FindComponent<Text>(base.transform, "itemName");
			_partName = Utils.FindComponent<Text>(base.transform, "partName");
			_close = Utils.FindComponent<Button>(base.transform, "btClose");
			_sale = Utils.FindComponent<Button>(base.transform, "btnSale");
			Utils.FindComponent<Text>(base.transform, "caption").text = Language.GetStr("ui_etipsbtntype_sale");
		}

		public override void Start()
		{
			base.Start();
			Proto.FM.ItemData itemData = Utils.GetItemData(Id);
			_close.onClick.AddListener(delegate
			{
				DestroyMyself();
			});
			_sale.onClick.AddListener(OnSaleClick);
			Utils.DestroyChilds(_rootItem);
			AloneBagGridWidget aloneBagGridWidget = Widget<AloneBagGridWidget>.Create("Culture/Item/BagGridWidget");
			aloneBagGridWidget.Id = Id;
			Utils.SetParent(_rootItem, aloneBagGridWidget.transform);
			// Stack size for bag items. Anything not in the bag, such as equipment, counts as 1.
			int overlapCount = Helper.MainRole.Items.Gets().ContainsKey(Id) ? Helper.MainRole.Items.Get(Id, log: true).ItemInfo.overlap_count : 1;
			// Equipment gets its name and a level and wear-part line but no quantity selector, so
			// _ud stays null.
			if (Helper.MainRole.Equips.Gets().ContainsKey(Id))
			{
				Lannono.Logic.Culture.Equip equip = Helper.MainRole.Equips.Get(Id, log: true);
				_itemName.text = equip.GetName();
				_partName.text = string.Format(Language.GetStr("ui_tips_part"), equip.GetEquipData().level, string.Format(Language.GetStr("ui_font_color_Defult"), Utils.GetWearPosName(equip.GetEquipData().wear_part[0])));
			}
			else
			{
				string str = Language.GetStr(itemData.name);
				_itemName.text = Utils.GetItemNameWithColor(str, itemData.color);
				_partName.gameObject.SetActive(value: false);
				_ud = Widget<MinMaxUpDownWidget>.Create("Trade/UpDownWidget");
				_ud.OnValueChanged = OnUpDownValueChanged;
				_ud.MaxNum = overlapCount;
				_ud.MinNum = 1;
				// The selector starts at the full stack, so by default the whole stack is sold.
				_ud.NowNum = overlapCount;
				Utils.SetParent(_rootUpDown, _ud.transform);
			}
			if (_money == null)
			{
				_money = Widget<MoneyTipsWidget>.Create("Common/CostItemWidget");
				_money.DataId = itemData.price.type;
				// Computed in long so large totals cannot overflow int, e.g. 99 × 50,000,000 =
				// 4,950,000,000, which exceeds int.MaxValue.
				_money.NeedNum = (long)((_ud != null) ? _ud.NowNum : 1) * (long)itemData.price.val;
				Utils.SetParent(_rootMoney, _money.transform);
			}
		}

		private void OnUpDownValueChanged(int value)
		{
			if (_money != null)
			{
				Proto.FM.ItemData itemData = Utils.GetItemData(Id);
				// Missing item data gives a unit price of 0.
				int num = itemData?.price.val ?? 0;
				_money.SetMoneyNum((long)value * (long)num);
			}
		}

		private void OnSaleClick()
		{
			bool flag = false;
			Lannono.Logic.Culture.Item item = Helper.MainRole.Items.Get(Id, log: false);
			Lannono.Logic.Culture.Equip equip = Helper.MainRole.Equips.Get(Id, log: false);
			// The item lookup wins: equipment is only checked when Id is not a bag item.
			if (item != null)
			{
				if (item.IsValuable())
				{
					flag = true;
				}
			}
			else if (equip != null && equip.IsValuable())
			{
				flag = true;
			}
			if (flag)
			{
				// Valuable goods need the player to accept the confirmation box; declining sells
				// nothing.
				MessageBox.Open(Language.GetStr("ui_sale_yesno"), delegate(bool accept)
				{
					if (accept)
					{
						PreSaleItem();
					}
				}, "确认", false, null);
			}
			else
			{
				PreSaleItem();
			}
		}

		private void PreSaleItem()
		{
			IdCount idCount = new IdCount();
			idCount.id = Id;
			// Equipment has no selector and sells as a count of 1.
			idCount.count = ((_ud != null) ? _ud.NowNum : 1);
			List<IdCount> list = new List<IdCount>();
			list.Add(idCount);
			Helper.MainRole.Items.ReqSaleItem(list);
			DestroyMyself();
		}

		public override void OnDestroy()
		{
			base.OnDestroy();
			_ud = null;
			_money = null;
		}
	}
}
