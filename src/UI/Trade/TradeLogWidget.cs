/*
 * Lists the role's market trade log in pages of 16. The generic base clears the content root and
 * gets its entries from the subclass through GetLogItems. It then works out the page count and
 * creates one grid per entry on the current page. The page buttons move a 1-based page index and
 * rebuild the list only when it changes. Clicking a grid opens a buy-log or sale-log detail
 * widget, depending on whether the role was the buyer. The three subclasses supply all entries,
 * buys only or sales only, and treat a missing log as empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lannono.DataMgr.Wrapper;
using Lannono.Proto.Com;
using Lannono.UI.Base;
using UnityEngine;
using UnityEngine.UI;
using ExchangeInfo = Lannono.Proto.Com.ExchangeInfo;

namespace Lannono.UI.Trade
{
    public class TradeLogWidget<T> : Widget<T> where T : Widget<T>, new()
    {
        Transform _rootSale;
        Image _imgHint;
        Transform _tsPage;
        Text _txtPage;
        Button _btnInc;
        Button _btnDec;
        /// <summary>
        /// Page size, used both for the page count and for the slice shown.
        /// </summary>
        const int GridsCountPerPage = 16;


        /// <summary>
        /// 1-based; OnAllocPoint keeps it between 1 and _pageMax.
        /// </summary>
        int _pageIdx = 1;
        int _pageMax = 1;

        public override void Awake()
        {
            _imgHint = transform.FindComponent<Image>("Panel/imgHint");
            _rootSale = transform.FindComponent<Transform>("Panel/ScrollView/Viewport/Content");
            _tsPage = transform.Find("Panel/upDownPage");
            _btnInc = transform.FindComponent<Button>("Panel/upDownPage/btnInc");
            _btnDec = transform.FindComponent<Button>("Panel/upDownPage/btnDec");
            _txtPage = transform.FindComponent<Text>("Panel/upDownPage/txtValue");
        }

        public override void Start()
        {
            base.Start();
            // Each button moves one page.
            _btnInc.onClick.AddListener(() => { OnAllocPoint(true); });
            _btnDec.onClick.AddListener(() => { OnAllocPoint(false); });
            GetTradeLog();
        }

        /// <summary>
        /// Empty by default; subclasses return the entries to list.
        /// </summary>
        protected virtual IEnumerable<ExchangeLogInfo> GetLogItems()
        {
            return Enumerable.Empty<ExchangeLogInfo>();
        }


        /// <summary>
        /// Increments only if the new index stays at most _pageMax and decrements only if it stays
        /// at least 1, and rebuilds only on a change. Example: on page 3 of 3, forward does
        /// nothing.
        /// </summary>
        void OnAllocPoint(bool bInc, int nDelta = 1)
        {
            int nOldIdx = _pageIdx;
            if (bInc)
            {
                if ((_pageMax) >= (_pageIdx + nDelta))
                {
                    _pageIdx += nDelta;
                }
            }
            else if (_pageIdx > nDelta)
            {
                _pageIdx -= nDelta;
            }

            if (nOldIdx != _pageIdx)
            {
                GetTradeLog();
            }
        }


        void GetTradeLog()
        {
            Utils.DestroyChilds(_rootSale);

            // Subclasses return deferred LINQ queries, so each Count() and the foreach below run
            // the query again against the current log.
            IEnumerable<ExchangeLogInfo> items = GetLogItems();

            int totalCount = items.Count();
            // Ceiling division: 33 entries give 2 + 1 = 3 pages, 32 give 2, and 0 give 0, which
            // shows as "1/0".
            _pageMax = totalCount / GridsCountPerPage + ((totalCount % GridsCountPerPage) == 0 ? 0 : 1);
            _txtPage.text = _pageIdx + "/" + _pageMax;

            int curPos = 0;
            // Page 2 covers positions 16 to 31: earlier entries are skipped, and the loop stops on
            // reaching 32.
            int nBegin = (_pageIdx - 1)*GridsCountPerPage;
            int nEnd = nBegin + GridsCountPerPage;
            // With no entries, the pager is hidden and the hint image shown.
            _tsPage.gameObject.SetActive(items.Count() != 0);
            _imgHint.gameObject.SetActive(items.Count() == 0);
            foreach (var goods in items)
            {
                if (curPos < nBegin)
                {
                    curPos++;
                    continue;
                }

                if (curPos >= nEnd)
                {
                    break;
                }
                if (curPos > items.Count())
                {
                    return;
                }
                var goodsGrid = Widget<LogGoodsInfoGridWidget>.Create("Trade/MiniGoodsInfoGridWidget");
                goodsGrid.GoodsInfo = goods.info;
                goodsGrid.OnClickEvent = OnClickMarketLogGrid;
                Utils.SetParent(_rootSale,goodsGrid.transform);
                curPos++;
            }
        }

        void OnClickMarketLogGrid(Proto.Com.ExchangeInfo arg)
        {
            if (arg == null)
            {
                return;
            }
            // The role counts as the buyer when buyer_id matches its id; every other entry is
            // shown as a sale.
            if (arg.buyer_id == Helper.MainRole.RoleInfo.id)
            {
                var goodsAct = Widget<BuyLogGoodsActWidget>.Create("Trade/GoodsActWidget");
                goodsAct.GoodsInfo = arg;
                goodsAct.SinkWidget(false);
            }
            else
            {
                var sellGoodsAct = Widget<SaleLogGoodsActWidget>.Create("Trade/GoodsActWidget");
                sellGoodsAct.GoodsInfo = arg;
                sellGoodsAct.SinkWidget(false);
            }
        }
    }

    public class AllTradeLogWidget : TradeLogWidget<AllTradeLogWidget>
    {
        protected override IEnumerable<ExchangeLogInfo> GetLogItems()
        {
            if (Helper.MainRole.Market.SalesLog == null || Helper.MainRole.Market.SalesLog.log_infos == null)
            {
                return base.GetLogItems();
            }
            // Sorting the bool in descending order puts buys (true) before sales, and each group
            // lists the newest sell_time first.
            return Helper.MainRole.Market.SalesLog.log_infos.OrderByDescending(i => i.is_buy).ThenByDescending( i => i.info.sell_time);
        }
    }

    public class BuyTradeLogWidget : TradeLogWidget<BuyTradeLogWidget>
    {

        protected override IEnumerable<ExchangeLogInfo> GetLogItems()
        {
            if (Helper.MainRole.Market.SalesLog == null || Helper.MainRole.Market.SalesLog.log_infos == null)
            {
                return base.GetLogItems();
            }
            // Buys only, newest sell_time first.
            return from i in Helper.MainRole.Market.SalesLog.log_infos where i.is_buy orderby i.info.sell_time descending select i;
        }
    }

    public class SellTradeLogWidget : TradeLogWidget<SellTradeLogWidget>
    {

        protected override IEnumerable<ExchangeLogInfo> GetLogItems()
        {
            if (Helper.MainRole.Market.SalesLog == null || Helper.MainRole.Market.SalesLog.log_infos == null)
            {
                return base.GetLogItems();
            }
            // Sales only, newest sell_time first.
            return (from i in Helper.MainRole.Market.SalesLog.log_infos where !i.is_buy orderby i.info.sell_time descending select i);
        }
    }

}
