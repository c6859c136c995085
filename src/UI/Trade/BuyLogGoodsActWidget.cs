/*
 * Purchase-record view of a listing: after the shared log setup, it relabels the title and price
 * captions with buy-record texts.
 */
using Lannono.DataMgr.Wrapper;

namespace Lannono.UI.Trade
{
    public class BuyLogGoodsActWidget : LogGoodsActWidget<BuyLogGoodsActWidget>
    {
        public override void Start()
        {
            base.Start();
            _txtTitle.text = Language.GetStr("ui_buy_text_buyrecord");
            _txtScondCap.text = Language.GetStr("ui_buy_text_buyprice");
            _txtThirdCap.text = Language.GetStr("ui_buy_text_buytotalprice");
        }
    }
}
