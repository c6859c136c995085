/*
 * Dialog for converting gold into bind gold on the BuyItem layout, where _price holds the amount
 * of gold to convert rather than a unit price. RoleMessage creates it and calls Init with the
 * requested amount. Start then caps the count at the gold held and fills in the labels and icons.
 * Accepting sends _price to GoldToBindGoldReq and closes the panel.
 */
using Lannono.Proto.CS;
using Lannono.UI.Base;
using Utils = Lannono.UI.Base.Utils;
using UnityEngine;
using UnityEngine.UI;
using Lannono.UI.Culture.Item;
using Lannono.UI.Common;
using Lannono.DataMgr.Wrapper;

namespace Lannono.UI.Trade
{
    public class GoldToBindGoldPanel : BuyItem<GoldToBindGoldPanel>
    {
        public override void Start()
        {
            base.Start();
            OnInit();
            Utils.IsTopCanvasWidget(transform);
        }

        private void OnInit()
        {
            long num = Utils.CheckMoney(MoneyType.MT_MONEY_GOLD);
            _udNum.MaxNum = (int)num;
            _name.text = Language.GetStr("ui_buy_money_changvalue");
            _title.text = Language.GetStr("ui_buy_money_changgold");
            _cost.text = _price.ToString();
            _moneyIcon.sprite = Utils.GetItemIconByDataId(4);
            Transform icon = Utils.FindComponent<Transform>(base.transform, "bg/bg_buy/icon");
            AwardItemGrid awardItemGrid = Widget<AwardItemGrid>.Create("Culture/Item/BagGridWidget");
            awardItemGrid.Id = 3;
            awardItemGrid.Count = 0;
            awardItemGrid.IsBind = false;
            Utils.SetParent(icon.transform, awardItemGrid.transform);
        }

        /// <summary>
        /// Clamps the requested amount to the gold held: a request of 200 with 150 gold becomes
        /// 150. It relies on _udNum having been created in Awake.
        /// </summary>
        public void Init(long price)
        {
            long num = Utils.CheckMoney(MoneyType.MT_MONEY_GOLD);
            if (price > num)
            {
                price = num;
            }
            _price = (int)price;
            _udNum.NowNum = (int)price;
        }

        protected override void OnExitClicked()
        {
            DestroyMyself();
        }

        protected override void OnAcceptClicked()
        {
            MainRole.Shop.GoldToBindGoldReq(_price);
            DestroyMyself();
        }

        protected override void OnNumUpDownValueChanged(int count)
        {
            // The MiscHash value is a rate in thousandths: with 500, a count of 7 gives 3.5, shown
            // truncated as 3, while _price keeps the count 7 that accept will send.
            float Transfer = DataMgr.Wrapper.MiscHash.GetUnit("GoldToBindGold", true).value / 1000.0f;
            _cost.text = ((int)(count * Transfer)).ToString();
            _price = count;
        }
    }
}
