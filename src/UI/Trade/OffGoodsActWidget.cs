/*
 * Popup for a listed item that can be taken off sale: it shows the time left, and its function
 * button sends the pull-off request and then closes.
 */
using Lannono.DataMgr.Wrapper;
using Lannono.Logic.Trade;

namespace Lannono.UI.Trade
{
    public class OffGoodsActWidget : GoodsActWidget<OffGoodsActWidget>
    {
        public override void Start()
        {
            base.Start();
            _txtTitle.text = Language.GetStr("ui_buy_text_commodityinfo");
            _txtFuncCap.text = Language.GetStr("ui_buy_text_soldoutcommodity");
            _txtFirstCap.text = Language.GetStr("ui_playing_remainingtime");
            _txtTips.text = "";

            var left = TimeHelper.LeftTime(GoodsInfo);
            // Days fold into hours: 1 day, 3 hours and 20 minutes shows as 27 and 20.
            _txtFirstVal.text = string.Format(Language.GetStr("ui_buy_text_tiem"), left.Days*24+left.Hours, left.Minutes);
        }

        protected override void OnClickFuncBtn()
        {
            Helper.MainRole.Market.ReqExchangePullOff(GoodsInfo.item_info.id);
            DestroyMyself();
        }
    }
}
