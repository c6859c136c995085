using System;
using Lannono.DataMgr.Wrapper;
using Lannono.Logic.Culture;
using Lannono.Proto.Com;

namespace Lannono.UI.Culture.Item
{
    /// <summary>
    /// 场贩背包网格窗口部件
    /// </summary>
    public class MarketBagGridWidget<T> : BaseAloneBagGridWidget<T> where T : BaseAloneBagGridWidget<T>, IGrid, new()
    {
        /// <summary>
        /// 物品信息
        /// </summary>
        public ExchangeInfo GoodsInfo { get; set; }
        /// <summary>
        /// 点击响应
        /// </summary>
        public Action<int> OnClickEvent { get; set; }

        /// <summary>
        /// 左侧单击
        /// </summary>
        protected override void OnClick()
        {
            base.OnClick();

            // The listener gets the id narrowed to int, after the base click has opened the tips.
            OnClickEvent?.Invoke((int)Id);
        }

        /// <summary>
        /// 设置完整信息
        /// </summary>
        protected override void SetFullInfo()
        {
            // The cell is built from the listing; with no GoodsInfo yet (the refresh on creation
            // comes first) it is empty.
            if (GoodsInfo == null)
            {
                base.SetFullInfo();
                return;
            }
            _full = new Lannono.Logic.Culture.Equip();
            _full.ItemInfo = GoodsInfo?.item_info;
            _full.EquipSpecInfo = GoodsInfo?.equip_info;
        }

        /// <summary>
        /// 显示提示
        /// </summary>
        protected override void ShowTips()
        {
            BagTips.Open(GetFullInfo());
        }
    }

    /// <summary>
    /// Tips中的市场背包网格窗口部件
    /// </summary>
    public class TipsMarketBagGridWidget : MarketBagGridWidget<TipsMarketBagGridWidget>, IGrid
    {
        /// <summary>
        /// 显示提示
        /// </summary>
        protected override void ShowTips()
        {
            //装备
            if (DataMgr.Wrapper.EquipHash.GetUnit(GetFullInfo().ItemInfo.data_id, false) != null)
                BagTips.Open(GetFullInfo(), false, false);
            //其它
            else
                BagTips.Open(GetFullInfo(), false, true);
        }
    }

    /// <summary>
    /// 交易时的市场背包网格窗口部件
    /// </summary>
    public class TradMarketBagGridWidget : MarketBagGridWidget<TradMarketBagGridWidget>, IGrid
    {
        /// <summary>
        /// 开始
        /// </summary>
        public override void Start()
        {
            base.Start();
            // The toggle is turned off entirely, so the cell responds only through OnClick, which
            // opens the tips.
            Tog.enabled = false;
        }

        /// <summary>
        /// 添加长按
        /// </summary>
        protected override void AddPointHold()
        {
        }

        /// <summary>
        /// 左侧单击
        /// </summary>
        protected override void OnClick()
        {
            ShowTips();
        }
    }
}
