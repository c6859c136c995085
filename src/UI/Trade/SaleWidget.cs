/*
 * Lists the player's own market listings, sorted and counted, and opens an action panel for
 * whichever listing is clicked. Start subscribes four market events and OnDestroy removes the same
 * four, so the two lists must stay in step. The put-on, pull-off and income events only show a
 * prompt, while the self-sales event rebuilds the list through OnRefresh and GetSelfSaleInfo. The
 * count label shows the number still selling over a cap read once in Awake. Each listing cell gets
 * OnMarketSaleGridClick as its callback, which picks the panel type from the listing's sold and
 * expiry state.
 */
using System.Linq;
using Lannono.Base;
using Lannono.Proto.Com;
using UnityEngine;
using UnityEngine.UI;

namespace Lannono.UI.Trade
{
    public class SaleWidget: Base.Widget<SaleWidget>
    {
        private Text _txtSaleNum;
        private Transform _rootSale;
        protected override void GetRegisterMsg(System.Collections.Generic.List<int> registerCmds)
        {
            registerCmds.AddRange(
                new System.Collections.Generic.List<int>()
                {
                    (int) Cmd.MarketGetSelfSalesRes,
                    (int) Cmd.MarketPutOnRes,
                    (int) Cmd.MarketPullOffRes,
                    (int) Cmd.MarketGetIncomeRes,
                    (int) Cmd.MarketSaleGoodsRes,
                    (int) Cmd.MarketSoldNotifyRes
                }
            );
        }

        private Image _imgHint;

        public override void Awake()
        {
            _imgHint = Base.Utils.FindComponent<Image>(transform, "bg/imgHint");
            _rootSale = Base.Utils.FindComponent<Transform>(transform, "bg/ScrollView/Viewport/Content");
            _txtSaleNum = Base.Utils.FindComponent<Text>(transform, "bg/bgOnsaleInfo/txtOnSaleInfo/Text");
            _imgHint.gameObject.SetActive(false);

            // The cap is read only here, so it reflects the data at the time the widget wakes. The
            // field initializer at the declaration runs before Awake, so this value is the one
            // kept.
            nMaxSaleCount = DataMgr.Wrapper.MiscHash.GetUnit("exchange_max_count").value;
        }

        /// <summary>
        ///     注册消息
        /// </summary>
        public override void Start()
        {
            base.Start();
            EvtDispatcher.Register((int) GameEvt.MarketGetSelfSales, OnEvtMarketGoodsRefresh);
            EvtDispatcher.Register((int) GameEvt.MarketPutOn, OnEvtMarketPutOn);
            EvtDispatcher.Register((int) GameEvt.MarketPullOff, OnEvtMarketPullOff);
            EvtDispatcher.Register((int) GameEvt.MarketGetIncom, OnEvtMarketGetIncome);
        }

        // 请求上架结果
        private void OnEvtMarketPutOn(object param)
        {
            UI.Common.PromptBoxMgr.Open(DataMgr.Wrapper.Language.GetStr("ui_buy_text_putawaaysuccess"), 1);
        }

        /// <summary>
        ///     请求下架结果
        /// </summary>
        /// <param name="param"></param>
        private void OnEvtMarketPullOff(object param)
        {
            UI.Common.PromptBoxMgr.Open(DataMgr.Wrapper.Language.GetStr("ui_buy_text_soldoutsuccess"), 1);
        }

        private void OnEvtMarketGetIncome(object param)
        {
            UI.Common.PromptBoxMgr.Open(DataMgr.Wrapper.Language.GetStr("ui_buy_text_getincomesuccess"), 1);
        }

        private void OnEvtMarketGoodsRefresh(object param)
        {
            OnRefresh();
        }

        /// <summary>
        ///     反注册消息
        /// </summary>
        public override void OnDestroy()
        {
            base.OnDestroy();
            EvtDispatcher.Remove((int) GameEvt.MarketGetSelfSales, OnEvtMarketGoodsRefresh);
            EvtDispatcher.Remove((int) GameEvt.MarketPutOn, OnEvtMarketPutOn);
            EvtDispatcher.Remove((int) GameEvt.MarketPullOff, OnEvtMarketPullOff);
            EvtDispatcher.Remove((int) GameEvt.MarketGetIncom, OnEvtMarketGetIncome);
        }

        private int nMaxSaleCount = 0;

        /// <summary>
        /// The label is nCount over the cap. Called with no arguments it reads zero over the cap,
        /// which is what the empty-list branch relies on.
        /// </summary>
        private void SetSaleNum(int nCount = 0, int nSoldNum = 0)
        {
            _txtSaleNum.text = $"{nCount}/{nMaxSaleCount}";
        }

        protected override void OnRefresh()
        {
            GetSelfSaleInfo();
        }

        private void GetSelfSaleInfo()
        {
            // Old cells are destroyed first so each refresh rebuilds the list from scratch instead
            // of appending to it.
            Base.Utils.DestroyChilds(_rootSale);

            // A null sales record and an empty one are handled alike: the empty hint is shown and
            // the label is reset to zero.
            if (Helper.MainRole.Market.SelfSales == null || Helper.MainRole.Market.SelfSales.infos.Count == 0)
            {
                _imgHint.gameObject.SetActive(true);
                SetSaleNum();
                return;
            }

            _imgHint.gameObject.SetActive(false);
            //根据售出排序
            int nSellingNum = 0;
            int nSoldNum = 0;
            // Sold listings come first, because descending order on a bool puts true before false.
            // Within each group, the earlier expire_time comes first. For example, unsold at 100,
            // sold at 200 and unsold at 50 come out as sold 200, unsold 50, unsold 100, and the
            // label then reads 2 over the cap.
            foreach (var item in from e in Helper.MainRole.Market.SelfSales.infos
                orderby e.sold descending, e.expire_time
                select e)
            {
                if (item.sold)
                    nSoldNum++;
                else
                    nSellingNum++;

                var go =Base.Widget<SaleGoodsInfoGridWidget>.Create("Trade/MiniGoodsInfoGridWidget");
                
                go.GoodsInfo = item;
                go.OnClickEvent = OnMarketSaleGridClick;
                Base.Utils.SetParent(_rootSale, go.transform);
            }

            // Only the selling count goes to the label, so sold listings do not count against the
            // cap shown.
            SetSaleNum(nSellingNum, nSoldNum);
        }

        /// <summary>
        ///     点击出售中的道具
        /// </summary>
        /// <param name="arg"></param>
        private void OnMarketSaleGridClick(ExchangeInfo arg)
        {
            if (null == arg)
                return;

            // All three cases use the same prefab path with a different widget type. A sold
            // listing opens IncomeGoodsActWidget, an unsold expired one opens
            // GetBackGoodsActWidget, and an unsold live one opens OffGoodsActWidget.
            if (arg.sold)
            {

                var actionPanel = Base.Widget<IncomeGoodsActWidget>.Create("Trade/GoodsActWidget");
                actionPanel.GoodsInfo = arg;
                actionPanel.SinkWidget(false);
            }
            else
            {
                // Expiry is checked only for unsold listings, so a sold listing goes to the income
                // panel whatever its expire_time.
                if (Logic.Trade.TimeHelper.IsExpired(arg))
                {
                    var actionPanel =
                        Base.Widget<GetBackGoodsActWidget>.Create("Trade/GoodsActWidget");
                    actionPanel.GoodsInfo = arg;
                    actionPanel.SinkWidget(false);
                }
                else
                {
                    var actionPanel = Base.Widget<OffGoodsActWidget>.Create("Trade/GoodsActWidget");
                    actionPanel.GoodsInfo = arg;
                    actionPanel.SinkWidget(false);
                }    
            }
        }
    }
}
