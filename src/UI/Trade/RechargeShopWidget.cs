/*
 * Recharge variant of the shop page. It sets larger grid cells before the base Start builds the
 * list, and makes each entry a RechargeShopItem.
 */
using Lannono.Base;
using Lannono.UI.Base;
using UnityEngine;
using UnityEngine.UI;

namespace Lannono.UI.Trade
{
	public class RechargeShopWidget : ShopWidget
	{
		public override void Start()
		{
			// Layout is set before base.Start so that entries are placed with these cell sizes and
			// spacing.
			GridLayoutGroup component = _content.GetComponent<GridLayoutGroup>();
			component.cellSize = new Vector2(240f, 275f);
			component.spacing = new Vector2(25f, 10f);
			base.Start();
		}

		protected override HotFixBase InitShopItem(Proto.FM.GeneralShopData item)
		{
			RechargeShopItem rechargeShopItem = new RechargeShopItem();
			rechargeShopItem.InitGameObject(ResourceMgr.Instantiate("Prefabs/UI/Trade/ShopRechargeItem"));
			rechargeShopItem.Init(item, _shopId);
			return rechargeShopItem;
		}
	}
}
