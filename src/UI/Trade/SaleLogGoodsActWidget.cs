/*
 * Sale-record view of a listing: after the shared log setup, it relabels the title and price
 * captions with sell-record texts.
 */
using Lannono.DataMgr.Wrapper;

namespace Lannono.UI.Trade
{
    public class SaleLogGoodsActWidget : LogGoodsActWidget<SaleLogGoodsActWidget>
    {
        public override void Start()
        {
            base.Start();
            _txtTitle.text = Language.GetStr("ui_buy_text_sellrecord");
            _txtScondCap.text = Language.GetStr("ui_buy_text_sellprice");
            _txtThirdCap.text = Language.GetStr("ui_buy_text_selltotalprice");
        }
    }
}
