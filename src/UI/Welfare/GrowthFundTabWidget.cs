/*
 * One growth-fund tier entry: OnInit reads its DailyGrowthFundData and shows the rebate label, the
 * gift-currency icon, the rebate amount and a percentage tip.
 */
using UnityEngine.UI;
using Lannono.Proto.FM;
using Lannono.DataMgr.Wrapper;

namespace Lannono.UI.Welfare
{
    public class GrowthFundTabWidget : WelfareGiftWidget
    {
        protected override void OnInit(object welfareData)
        {
            DailyGrowthFundData data = welfareData as DailyGrowthFundData;
            Base.Utils.FindComponent<Text>(transform, "fund/text").text = Helper.Language.GetStr("ui_welfare_growth_rebate");
            Base.Utils.FindComponent<Image>(transform, "fund/pic").sprite = Base.Utils.GetItemIconByDataId((int)CurrencyType.CT_GIFT);
            int money = DataMgr.Wrapper.MiscHash.GetUnit("growthfund_price", true).value;
            // The rate is a percent. With a price of 500 and a rate of 20, the shown value is 500
            // * 20 * 0.01 = 100, formatted from a double.
            Base.Utils.FindComponent<Text>(transform, "fund/val").text = (money * data.rate * 0.01).ToString();
            Base.Utils.FindComponent<Text>(transform, "fund/fundtip").text = Helper.Language.GetStr("ui_welfare_growth_rebate") + data.rate + "%";
        }
    }
}
