/*
 * Keeps the client's copy of the exchange market. Request methods send list, put-on, pull-off and
 * buy messages, and the handlers registered in the constructor store the replies in AllSales,
 * SelfSales and SalesLog, edit them in place and raise UI refresh events. Buy and pull-off replies
 * change lists loaded earlier, so ReqMarketList or ReqMarketListSelf must have been answered
 * first. The server clock is kept in the static _utime, refreshed by list and put-on replies, and
 * TimeHelper measures listing expiry against it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Lannono.DataMgr;
using Lannono.Logic.Culture;
using Lannono.Net;
using Lannono.Proto;
using Lannono.Proto.CS;
using Lannono.Proto.Com;
using Herm;
using ProtoBuf;
using Lannono.Base;
namespace Lannono.Logic.Trade
{
    public static class TimeHelper
    {
        /// <summary>
        /// unix时间转换为datetime
        /// </summary>
        /// <param name="u"></param>
        /// <returns></returns>
        public static DateTime UnixToDateTime(long u)
        {
            // Converts Unix seconds by treating the epoch as UTC, moving it into the device's
            // local zone and adding u seconds. For example, u = 90 gives the local time 90 seconds
            // after the epoch.
            return TimeZone.CurrentTimeZone.ToLocalTime(
                new System.DateTime(1970, 1, 1)).AddSeconds((double)u);
        }

        public static bool IsExpired(this ExchangeInfo info)
        {
            // Both sides go through UnixToDateTime, so the local-zone shift cancels out and only
            // the server-reported seconds are compared.
            return UnixToDateTime(info.expire_time) <= Market.ServerTime;
        }

        public static TimeSpan LeftTime(this ExchangeInfo info)
        {
            // An expired listing reports zero rather than a negative span.
            return info.IsExpired() ? TimeSpan.Zero : UnixToDateTime(info.expire_time) - Market.ServerTime;
        }
    }
    public class Market
    {
        public ExchangeListRes AllSales;
        public ExchangeListRes SelfSales;
        public ExchangeListLogRes SalesLog;
        private Channel _channel;

        /// <summary>
        /// Static, so every Market instance shares the last server time, held in Unix seconds.
        /// </summary>
        private static long _utime;

        //服务器当前时间
        public static DateTime ServerTime
        {
            get
            {
                return TimeHelper.UnixToDateTime(_utime);
            }
        }

        public Market()
        {
            _channel = RoleHash.Channel;
			_channel.Register((int)MID.ExchangeListRes, OnExchangeListRes);                //请求交易列表
			_channel.Register((int)MID.ExchangeListSelfRes, OnExchangeListSelfRes);        //请求个人交易列表
			_channel.Register((int)MID.ExchangeListLogRes, OnExchangeListLogRes);          //请求交易记录列表



            _channel.Register((int)MID.ExchangePutOnRes, OnExchangePutOnRes);
            _channel.Register((int)MID.ExchangePullOffRes, OnExchangePullOffRes);
            _channel.Register((int)MID.ExchangeBuyRes, OnExchangeBuyRes);
        }

        /// <summary>
        /// 购买返回更新购买列表
        /// </summary>
        /// <param name="mb"></param>
        /// <param name="id"></param>
        private void OnExchangeBuyRes(MsgBody mb, int id)
        {
            var res = mb.GetValue<ExchangeBuyRes>(id);
            var info = res.buy_info;
            // Finds the listing by item uid. Buying the whole stack removes it and a smaller count
            // is subtracted, so 5 listed with 2 bought leaves 3; a larger count changes nothing.
            foreach (var sale in AllSales.infos)
            {
                if (sale.item_info.id == info.id)
                {
                    if (info.count == sale.item_info.overlap_count)
                    {
                        AllSales.infos.Remove(sale);
                    // The break after Remove is required, because changing the list invalidates
                    // the foreach enumerator.
                    break;
                    }
                    else if (info.count < sale.item_info.overlap_count)
                    {
                        sale.item_info.overlap_count -= info.count;
                        break;
                    }
                }
            }
            EvtDispatcher.Dispatch(EvtType.RefreshMarket);
        }
        /// <summary>
        /// 下架自己上架的物品
        /// </summary>
        /// <param name="mb"></param>
        /// <param name="extId"></param>
        private void OnExchangePullOffRes(MsgBody mb, int extId)
        {
            var offInfo = mb.GetValue<ExchangePullOffRes>(extId);
            ExchangeInfo res = null;
            // There is no break, so if several listings share the uid, the last one is taken.
            foreach (var sale in SelfSales.infos)
            {
                if (sale.item_info.id == offInfo.item_id)
                {
                    res = sale;
                }
            }
            if (res != null)
            {
                SelfSales.infos.Remove(res);
                // A sold listing only reports success. An unsold one also tells the UI to clear
                // the item, passing its uid.
                if (res.sold)
                    EvtDispatcher.Dispatch(EvtType.PullOffSellMarketSuccess);
                else
                {
                    EvtDispatcher.Dispatch(EvtType.PullOffMarket, res.item_info.id);
                    EvtDispatcher.Dispatch(EvtType.PullOffSellClearitem, res.item_info.id);
                }
            }
            else
            {
                // The event still fires, without an id, when the uid is not in the own list.
                EvtDispatcher.Dispatch(EvtType.PullOffMarket);
            }
        }

        private void OnExchangePutOnRes(MsgBody mb, int exId)
        {
            var send = mb.GetValue<ExchangePutOnRes>(exId);
            // Appends the new listing locally instead of requesting the own list again.
            SelfSales.infos.Add(send.info);
            _utime = send.server_time;
            EvtDispatcher.Dispatch(EvtType.RefreshMySell);
        }

        /// <summary>
        /// 挂售信息返回
        /// </summary>
        /// <param name="mb"></param>
        /// <param name="extId"></param>
        public void OnExchangeListRes(MsgBody mb, int extId)
        {
            var exc = mb.GetValue<ExchangeListRes>(extId);
            // A missing list keeps the previous AllSales and server time, yet the
            // refresh event still fires.
            if (exc != null)
            {
                AllSales = exc;
                _utime = AllSales.server_time;
            }
            EvtDispatcher.Dispatch(EvtType.ReqMarketList);
        }
        /// <summary>
        /// 个人挂售信息返回
        /// </summary>
        /// <param name="mb"></param>
        /// <param name="extId"></param>
        public void OnExchangeListSelfRes(MsgBody mb, int extId)
        {
	        // If the read throws, SelfSales keeps its old value, and if it returns null, SelfSales
	        // becomes null. In either case the catch only logs and no refresh event is sent.
	        try
	        {
		        SelfSales = mb.GetValue<ExchangeListRes>(extId);
		        _utime = SelfSales.server_time;
		        EvtDispatcher.Dispatch(EvtType.ReqMarketList);
	        }
	        catch
	        {
		        Debug.LogError("11111111111");
	        }
        }

        /// <summary>
        /// 交易记录返回
        /// </summary>
        /// <param name="mb"></param>
        /// <param name="extId"></param>
        public void OnExchangeListLogRes(MsgBody mb, int extId)
        {
            // The log reply raises the same ReqMarketList event as both list replies but leaves
            // the server time unchanged.
            SalesLog = mb.GetValue<ExchangeListLogRes>(extId);
            EvtDispatcher.Dispatch(EvtType.ReqMarketList);
        }

        /// <summary>
        /// 请求出售列表里的物品的道具ID
        /// </summary>
        /// <param name="id"></param>
        public void ReqExchangePullOff(ulong id)
        {
            var req = new ExchangePullOffReq();
            req.item_id = id;
            _channel.Send((int)MID.ExchangePullOffReq, req);
        }
        /// <summary>
        /// 请求交易列表nsub
        /// </summary>
        public void ReqMarketList(int nType, int nSub = 0)
        {
            var req = new ExchangeListReq();
            // Only the type is sent, and the reply replaces AllSales as a whole.
            req.type = nType;
            _channel.Send((int)MID.ExchangeListReq, req);
        }
        /// <summary>
        /// 请求购买
        /// req.buy_info.count 
        /// </summary>
        /// <param name="id"></param>
        /// <param name="nCount"></param>
        public void ReqMarketBuy(ulong id, int nCount = 0)
        {
            var req = new ExchangeBuyReq();
            var info = new IdCount();
            info.id = id;
            info.count = nCount;
            req.buy_info = info;
            _channel.Send((int)MID.ExchangeBuyReq, req);
        }

        /// <summary>
        /// 请求个人交易列表数据
        /// </summary>
        public void ReqMarketListSelf()
        {
            _channel.Send((int)MID.ExchangeListSelfReq);
        }
        /// <summary>
        /// 请求交易记录数据
        /// </summary>
        public void ReqMarketLog()
        {
            _channel.Send((int)MID.ExchangeListLogReq);
        }
        /// <summary>
        /// 请求交易上架
        /// </summary>
        /// <param name="id"></param>
        /// <param name="nCount"></param>
        /// <param name="nPriceType"></param>
        /// <param name="nPriceVal"></param>
        public void ReqMarketPutOn(ulong id, int nCount, int nPriceType, int nPriceVal)
        {
            var req = new ExchangePutOnReq();
            req.item_id = id;
            req.count = nCount;
            req.price = new MoneyInfo();
            req.price.m_type = nPriceType;
            req.price.m_val = nPriceVal;
            _channel.Send((int)MID.ExchangePutOnReq, req);
        }

        /// <summary>
        /// 根据数据dataid获取该物品在市场的道具总数
        /// </summary>
        /// <param name="dataid">物品id</param>
        /// <returns></returns>
        public int GetOnSaleSumByDataID(int dataid)
        {
	        int count = 0;
            if (AllSales != null && AllSales.infos != null)
            {
                // Sums stack sizes over all listings of that data id, so listings of 3 and 4 give
                // 7. With no list loaded, the result is 0.
                foreach (var allsale in AllSales.infos)
                {
                    if (allsale.item_info.data_id == dataid)
                    {
                        count += allsale.item_info.overlap_count;
                    }
                }
            }
            return count;
        }
    }
}
