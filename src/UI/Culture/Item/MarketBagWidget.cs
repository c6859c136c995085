/*
 * Provides market bag pages that list the player's tradable items in a 5 by 5 grid and open a
 * listing window for a chosen one. Selecting an entry looks up its classify and requests market
 * listings of that type. The market-goods-refresh event then opens the on-sale window for the
 * selection and clears it. The event is registered in Start and removed in OnDestroy. Two
 * subclasses supply the entries, filtered by the trade fee read from the misc table: unworn,
 * unbound, tradable equipment, and unbound tradable items of classify 2.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Lannono.Base;
using Lannono.Proto.FM;
using Lannono.UI.Base;
using Lannono.Logic.Culture;
using Lannono.UI.Common;
using Lannono.Proto.CS;
using Lannono.UI.Trade;
using Lannono.DataMgr.Wrapper;
using System.Collections;

namespace Lannono.UI.Culture.Item
{
    public class MarketBagPageWidget<T> : TabBagPageWidget<T> where T : TabBagPageWidget<T>, new()
    {
        private MarketBagInfoWidget _pageInfo;

        protected override BaseBagPageWidget<T>.ScrollInfo GetScrollViewExInfo()
        {
            BaseBagPageWidget<T>.ScrollInfo scrollInfo = new BaseBagPageWidget<T>.ScrollInfo();
            // Five rows by five columns.
            scrollInfo.row = 5;
            scrollInfo.col = 5;
            return scrollInfo;
        }

        public override void Start()
        {
            base.Start();
            EvtDispatcher.Register((uint)EClientEvent.eClientEvent_MarketGoodsRefresh, OnEvtMarketGoodsRefresh);
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            EvtDispatcher.Remove((uint)EClientEvent.eClientEvent_MarketGoodsRefresh, OnEvtMarketGoodsRefresh);
        }

        protected override void SetPageInfo()
        {
            if (_pageInfo == null)
            {
                _pageInfo = Widget<MarketBagInfoWidget>.Create("Culture/Item/BagInfoWidget");
                Utils.SetParent(_tfPageInfo, _pageInfo.transform);
            }
        }

        protected virtual void OnEvtMarketGoodsRefresh(System.Object param)
        {
            ShowOnSaleUI();
        }

        protected override HotFixBase CreateGridWidget(ulong id)
        {
            return Widget<SmithingBagGridWidget>.Create(BagGridPath);
        }

        protected override void OnSelectId()
        {
            int nType = 0;

            // Bag items are checked before equipment; if the id is in neither, nType stays 0 and
            // no market request is sent.
            if (Helper.MainRole.Items.Gets().ContainsKey(SelectId))
            {
                nType = Helper.MainRole.Items.Get(SelectId, true).GetData(true).classify; ;
            }
            else if (Helper.MainRole.Equips.Gets().ContainsKey(SelectId))
            {
                nType = Helper.MainRole.Equips.Get(SelectId, true).GetData(true).classify;
            }

            if (nType != 0)
            {
                Helper.MainRole.Market.ReqMarketList(nType, 0);
            }
        }

        //弹出上架窗口
        private void ShowOnSaleUI()
        {
            if (SelectId == 0)
            {
                return;
            }

            // An id not found among items is treated as equipment and gets the equipment on-sale
            // widget.
            if (Helper.MainRole.Items.Get(SelectId, false) != null)
            {
                var onWidget = Widget<OnSaleItemWidget>.Create("Trade/OnSaleWidget");
                onWidget.Id = SelectId;
                onWidget.SinkWidget(false);
            }
            else
            {
                var onWidget = Widget<OnSaleEquipWidget>.Create("Trade/OnSaleWidget");
                onWidget.Id = SelectId;
                onWidget.SinkWidget(false);
            }

            // Resetting the selection makes a later refresh event return early instead of opening
            // another window.
            SelectId = 0;
        }

        /// <summary>
        /// Read once when the widget is constructed; the equipment page filters against this value.
        /// </summary>
        protected int nCharge = DataMgr.Wrapper.MiscHash.GetUnit("exchange_factorage").value;
    }

    /// <summary>
    /// 装备集市背包
    /// </summary>
    public class EquipMarketBagPageWidget : MarketBagPageWidget<EquipMarketBagPageWidget>
    {
        protected override IEnumerable<ulong> GetItems()
        {
            // Equipment qualifies if it is not worn, can be traded, is not bound and has a trade
            // price either at or above the fee or at most 1. With a fee of 10, prices 1 and 10
            // pass and 5 fails. Results sort by sort_val, then by the first wear part.
            return Helper.MainRole.Equips.GetValues()
                .Where(e => !(Helper.MainRole.EquipBar.IsWearing(e.ItemInfo.id))
                    && (DataMgr.Wrapper.ItemHash.GetUnit(e.ItemInfo.data_id).price_trade.val >= nCharge || DataMgr.Wrapper.ItemHash.GetUnit(e.ItemInfo.data_id).price_trade.val <= 1)
                    && DataMgr.Wrapper.ItemHash.GetUnit(e.ItemInfo.data_id).can_trade
                    && !e.ItemInfo.is_bind)
                .OrderBy(i => DataMgr.Wrapper.ItemHash.GetUnit(i.ItemInfo.data_id).sort_val)
                .ThenBy(i => DataMgr.Wrapper.EquipHash.GetUnit(i.ItemInfo.data_id).wear_part[0])
                .Select(e => e.ItemInfo.id);
        }
    }

    /// <summary>
    /// 材料集市背包
    /// </summary>
    public class MaterialMarketBagPageWidget : MarketBagPageWidget<MaterialMarketBagPageWidget>
    {
        protected override IEnumerable<ulong> GetItems()
        {
            // This local re-reads the fee on every call and hides the field of the same name.
            int nCharge = DataMgr.Wrapper.MiscHash.GetUnit("exchange_factorage").value;

            // Materials use the same price, trade and bind rules, limited to classify 2, and sort
            // by sort_val and then by stack size, largest first.
            return Helper.MainRole.Items.GetValues()
                .Where(i => DataMgr.Wrapper.ItemHash.GetUnit(i.ItemInfo.data_id).classify == 2
                    && (DataMgr.Wrapper.ItemHash.GetUnit(i.ItemInfo.data_id).price_trade.val >= nCharge || DataMgr.Wrapper.ItemHash.GetUnit(i.ItemInfo.data_id).price_trade.val <= 1) 
                    && DataMgr.Wrapper.ItemHash.GetUnit(i.ItemInfo.data_id).can_trade
                    && !i.ItemInfo.is_bind)
                .OrderBy(i => DataMgr.Wrapper.ItemHash.GetUnit(i.ItemInfo.data_id).sort_val)
                .ThenByDescending(i => i.ItemInfo.overlap_count)
                .Select(e => e.ItemInfo.id);
        }
    }
}
