/*
 * Item buy dialog that hides the sell info type value and dispatches OnRefreshMainRoleInfo when
 * destroyed.
 */
using Lannono.Base;

namespace Lannono.UI.Trade
{
    public class BuyItemGoodsActWidget : BuyGoodsActWidget<BuyItemGoodsActWidget>
    {
        public override void Awake()
        {
            base.Awake();
            transform.Find("Left/imgSellInfo/txtType/value").gameObject.SetActive(false);
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            EvtDispatcher.Dispatch((uint)GameEvent.OnRefreshMainRoleInfo, null, 0);
        }
    }
}
