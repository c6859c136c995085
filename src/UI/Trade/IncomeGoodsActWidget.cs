/*
 * Popup for goods whose sale income can be collected. The first row shows the trading tax and the
 * third row the total sale price, and the function button sends the pull-off request for the
 * listing and closes. Both rows take the total as unit price times stack count.
 */
using Lannono.DataMgr.Wrapper;
using Lannono.Logic.Trade;
using Lannono.Proto.Com;
using Lannono.UI.Common;
using Lannono.UI.Base;

namespace Lannono.UI.Trade
{
    public class IncomeGoodsActWidget : GoodsActWidget<IncomeGoodsActWidget>
    {
        public override void Start()
        {
            base.Start();
             _txtTitle.text = Language.GetStr("ui_buy_text_commodityinfo");
            _txtFuncCap.text = Language.GetStr("ui_buy_text_getincome");
            _txtFirstCap.text = Language.GetStr("ui_buy_text_tradingtax");
            // The first row shows only the tax widget, so its value text is hidden.
            _txtFirstVal.gameObject.SetActive(false);

            _txtThirdCap.text = Language.GetStr("ui_buy_text_selltotalprice");
            _txtTips.text = "";
        }

        protected override void CreateMoneyFirst()
        {
            Base.Utils.DestroyChilds(_tfTax);
            MoneyTipsWidget cwg = Widget<MoneyTipsWidget>.Create("Common/CostItemWidget");
            // Example: a unit price of 40 with a stack of 5 gives 200, which the tax line below
            // uses.
            long total = GoodsInfo.price.m_val * GoodsInfo.item_info.overlap_count;   // 总费用
            // The config rate is in ten-thousandths (OnSaleWidget shows 500 as 5%), rounded down as the
            // market charges it: a rate of 500 on a total of 200 is 10.
            int needTax = (int)(MiscHash.GetUnit("exchange_tax_rate").value * total / (10 * 10 * 10 * 10));   // 税
            cwg.NeedNum = needTax;
            cwg.HaveNum = needTax;
            cwg.DataId = GoodsInfo.price.m_type;
            Base.Utils.SetParent(_tfTax, cwg.transform);
        }

        protected override void CreateMoneyThird()
        {
            Base.Utils.DestroyChilds(_tfCharge);
            long total = GoodsInfo.price.m_val * GoodsInfo.item_info.overlap_count;   // 总费用
            MoneyTipsWidget cwg = Widget<MoneyTipsWidget>.Create("Common/CostItemWidget");
            // Shown in the price's own currency type, unlike the base third row, which uses a
            // fixed data id.
            cwg.NeedNum = total;
            cwg.HaveNum = total;
            cwg.DataId = GoodsInfo.price.m_type;
            Base.Utils.SetParent(_tfCharge, cwg.transform);
        }

        protected override void OnClickFuncBtn()
        {
            // Without GoodsInfo the click does nothing and the popup stays open.
            if(GoodsInfo == null)
                return;
            Helper.MainRole.Market.ReqExchangePullOff(GoodsInfo.item_info.id);
            DestroyMyself();
        }
    }
}
