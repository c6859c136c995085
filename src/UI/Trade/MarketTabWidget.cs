/*
 * Top-level market tabs for buy, sale and trade log. Awake adds a divider line as the first child,
 * so it sits beneath the tabs. OnTabWidgets builds each tab's content, and OnTabChange asks the
 * market for fresh data when the sale or log tab turns on.
 */
using System.Collections.Generic;

using Lannono.UI.Base;
using Lannono.Base;
using Lannono.DataMgr.Wrapper;

namespace Lannono.UI.Trade
{
    public class MarketTabWidget : MajorTabWidget<MarketTabWidget>
    {
        /// <summary>
        /// Passed to the buy tab as its SearchId.
        /// </summary>
        public int DataId { get; set; }

        public override void Awake()
        {
            var go = ResourceMgr.Instantiate("Prefabs/UI/Common/leftVerticalLine");
            Utils.SetParent(transform, go.transform);
            go.transform.SetAsFirstSibling();
        }

        protected override string GetItemPath()
        {
            return "Prefabs/UI/Common/DefaultTab";
        }

        protected override void OnGetTitles(List<string> titles)
        {
            titles.Add(Language.GetStr("ui_tab_market_buy"));
            titles.Add(Language.GetStr("ui_tab_market_sale"));
            titles.Add(Language.GetStr("ui_tab_market_log"));
        }

        protected override void OnTabChange(bool isOn, int tabIdx)
        {
            base.OnTabChange(isOn, tabIdx);

            // Only a tab that is turning on requests data.
            if (!isOn)
            {
                return;
            }

            // The sale tab (1) fetches the player's own listings and the log tab (2) fetches the
            // trade log; the buy tab (0) makes no request here.
            if (tabIdx == 1)
            {
                Helper.MainRole.Market.ReqMarketListSelf();
            }
            else if (tabIdx == 2)
            {
                Helper.MainRole.Market.ReqMarketLog();
            }
        }

        protected override void OnTabWidgets(TabIdx tabIdx, List<View.MonoBehaviourEx> widgets)
        {
            switch (tabIdx)
            {
                case TabIdx.First:
                    BuyWidget buywdiget = Widget<BuyWidget>.Create("");
                    buywdiget.SearchId = DataId;
                    widgets.Add(buywdiget);
                    break;
                case TabIdx.Second:
                    // The sale tab holds two widgets: the sale panel and a MarketBagTabWidget.
                    SaleWidget saleWidget = Widget<SaleWidget>.Create("");
                    widgets.Add(saleWidget);
                    MarketBagTabWidget marketBagTabWidget = Widget<MarketBagTabWidget>.Create("Common/RightTop4TabWidget");
                    widgets.Add(marketBagTabWidget);
                    break;
                case TabIdx.Third:
                    TradeLogTabWidget tradelog = Widget<TradeLogTabWidget>.Create("Common/RightTopBigTabWidget");
                    widgets.Add(tradelog);
                    break;
            }
        }
    }
}
