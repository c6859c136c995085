/*
 * One entry in the recharge shop grid. RechargeShopWidget instantiates its prefab, and Init then
 * binds the shop data, showing the item's icon and name in several slots along with its price. A
 * click opens a BuyItemPanel that buys through the NPC shop buy request.
 */
using Lannono.Base;
using Lannono.DataMgr.Wrapper;
using Lannono.Proto.FM;
using Lannono.UI.Base;
using UnityEngine;
using UnityEngine.UI;

namespace Lannono.UI.Trade
{
	internal class RechargeShopItem : HotFixBase, IShopItem
	{
		private Image _valueImg;

		private Text _valueText;

		private Image _icon;

		private Transform _send;

		private Image _sendImg;

		private Text _sendText;

		private Button _btnBuy;

		private Text _price;

		private GeneralShopData _item;

		private int _shopId;

		public override void Awake()
		{
			_valueImg = Utils.FindComponent<Image>(base.transform, "text/value");
			_valueText = Utils.FindComponent<Text>(base.transform, "text");
			_icon = Utils.FindComponent<Image>(base.transform, "bg/icon");
			_send = base.transform.Find("send");
			_sendImg = Utils.FindComponent<Image>(base.transform, "send/value");
			_sendText = Utils.FindComponent<Text>(base.transform, "send/value/text");
			Utils.FindComponent<Text>(base.transform, "send/text").text = Language.GetStr("赠送");
			_btnBuy = Utils.FindComponent<Button>(base.transform, "btn");
			_price = Utils.FindComponent<Text>(base.transform, "btn/value");
		}

		public void Init(GeneralShopData tempItem, int shopId)
		{
			_btnBuy.onClick.AddListener(OnBtnBuyClicked);
			_shopId = shopId;
			_item = tempItem;
			// The item's data id selects one icon, which is reused for the value, send and icon
			// images; the localized name is shown in both text slots.
			Proto.FM.ItemData unit = ItemHash.GetUnit(_item.item, notice: true);
			Sprite itemIconByDataId = Utils.GetItemIconByDataId(unit.id);
			_valueImg.sprite = itemIconByDataId;
			_sendImg.sprite = itemIconByDataId;
			_icon.sprite = itemIconByDataId;
			_valueText.text = Language.GetStr(unit.name);
			_sendText.text = Language.GetStr(unit.name);
			_price.text = Language.GetStr("¥") + " " + _item.price.val;
		}

		private void OnBtnBuyClicked()
		{
			// Creates the panel and hands it the shop entry, the shop id and the NPC shop buy
			// request as its purchase call, then calls SinkWidget(false).
			BuyItemPanel buyItemPanel = Widget<BuyItemPanel>.Create("");
			buyItemPanel.Init(_item, _shopId, Helper.MainRole.Shop.NPCShopBuyReq);
			buyItemPanel.SinkWidget(sink: false);
		}

		/// <summary>
		/// Empty: recharge entries keep no count.
		/// </summary>
		public void SetCount(int num, int maxNum)
		{
		}
	}
}
