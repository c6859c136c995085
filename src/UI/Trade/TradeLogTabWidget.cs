/*
 * Trade log window with three tabs, all, sell and buy. Each tab is a trade log widget built from
 * the same prefab, and the tabs differ only in which entries they list.
 */
using System.Collections.Generic;
using Lannono.DataMgr.Wrapper;
using Lannono.UI.Base;
using Lannono.View;

namespace Lannono.UI.Trade
{
    public class TradeLogTabWidget : TabWidget<TradeLogTabWidget>
    {
        /// <summary>
        /// The order must match the title order in OnGetTitles, since the tab index is cast
        /// straight to this enum.
        /// </summary>
        private enum GoodsLogType
        {
            AllLog,
            SellLog,
            BuyLog,
        }

        protected override void OnGetTitles(List<string> titles)
        {
            titles.Add(Language.GetStr("ui_itemtype_all")); //全部
            titles.Add(Language.GetStr("ui_buy_text_sellrecord")); //卖出
            titles.Add(Language.GetStr("ui_buy_text_buyrecord"));//买入

        }


        protected override string GetItemPath()
        {
            return "Prefabs/UI/Common/DefaultRight4Tab";
        }

        /// <summary>
        /// Index 0 is all, 1 is sell and 2 is buy; any other index adds no widget.
        /// </summary>
        protected override void OnTabWidgets(TabIdx tabIdx, List<MonoBehaviourEx> widgets)
        {
            var i = (GoodsLogType) tabIdx;
            switch (i)
            {
                case GoodsLogType.AllLog://全部
                    var allView = Widget<AllTradeLogWidget>.Create("Trade/TradeLogWidget");
                    widgets.Add(allView);
                    break;
                case GoodsLogType.SellLog://卖出
                    var sellView = Widget<SellTradeLogWidget>.Create("Trade/TradeLogWidget");
                    widgets.Add(sellView);
                    break;
                case GoodsLogType.BuyLog://买入
                    var buyView = Widget<BuyTradeLogWidget>.Create("Trade/TradeLogWidget");
                    widgets.Add(buyView);
                    break;
            }
        }
    }
}
