/*
 * Client-side state for the daily activities: sign-in, level, online time, seven-day and growth
 * fund, plus lotto and recharge messages. The constructor registers reply handlers on the shared
 * role channel. Each info reply clears and refills a CondFetch dictionary keyed by cond and
 * usually dispatches an event. Getters read those dictionaries and return null, 0 or a count until
 * data arrives. The Send*FetchNtf methods notify the server and set is_fetch locally. Lotto runs
 * as a loop: DailyActLottoReq waits for the lotto reply, whose handler requests lotto info again.
 */
using System.Collections.Generic;
using Lannono.Base;
using Lannono.Logic.Culture;
using Lannono.Net;
using Lannono.Proto.CS;
using Lannono.Proto.Com;
using Lannono.Proto.FM;
using Herm;
using ProtoBuf;

namespace Lannono.Logic.Welfare
{
    public class Welfare
    {
        /// <summary>
        /// Both states start as WS_Invisible and are overwritten only by the seven-day and
        /// growth-fund info handlers, which cast the reply's state to WelfareState.
        /// </summary>
        public WelfareState SevenDayState { get; private set; }

        public WelfareState GrowthFundState { get; private set; }

        private DailyActRechargeInfo _rechargeInfo;
        private DailyActSignInInfo _signInInfo;
        private DailyActLevelInfo _levelInfo;
        private DailyActOnlineInfo _onlineInfo;
        private DailyActSevenDayInfo _sevenDayInfo;
        private DailyActGrowthFundInfo _dailyActGrowthFundInfo;
        private Channel _channel;

        /// <summary>
        /// Maps from cond to the CondFetch objects in the latest replies. The two sign-in maps come
        /// from one reply, the mondays and add_up_days lists; the others come from one reply each.
        /// </summary>
        private Dictionary<int, CondFetch> _signInDays;
        private Dictionary<int, CondFetch> _signInAddDays;
        private Dictionary<int, CondFetch> _welfareLV;
        private Dictionary<int, CondFetch> _onlineTime;
        private Dictionary<int, CondFetch> _sevenDays;
        private Dictionary<int, CondFetch> _growthFund;

        public Welfare()
        {
            SevenDayState = WelfareState.WS_Invisible;
            GrowthFundState = WelfareState.WS_Invisible;
            _signInDays = new Dictionary<int, CondFetch>();
            _signInAddDays = new Dictionary<int, CondFetch>();
            _welfareLV = new Dictionary<int, CondFetch>();
            _onlineTime = new Dictionary<int, CondFetch>();
            _sevenDays = new Dictionary<int, CondFetch>();
            _growthFund = new Dictionary<int, CondFetch>();

            // Each instance registers these handlers on the shared RoleHash.Channel, and a derived
            // OpenSuitActivity registers them too when its base constructor runs.
            _channel = RoleHash.Channel;
            _channel.Register((uint)MessageId.DailyActGetSignInInfoRes, OnDailyActGetSignInInfoRes);
            _channel.Register((uint)MessageId.DailyActGetLevelInfoRes, OnDailyActGetLevelInfoRes);
            _channel.Register((uint)MessageId.DailyActGetOnlineInfoRes, OnDailyActGetOnlineInfoRes);
            _channel.Register((uint)MessageId.DailyActGetSevenDayInfoRes, OnDailyActGetSevenDayInfoRes);
            _channel.Register((uint)MessageId.DailyActGetGrowthFundInfoRes, OnDailyActGetGrowthFundInfoRes);
            _channel.Register((uint)MessageId.DailyActGetRechargeInfoRes, OnDailyActGetRechargeInfoRes);
            _channel.Register((uint)MessageId.DailyActGetLottoInfoRes, OnDailyActGetLottoInfoRes);
            _channel.Register((uint)MessageId.DailyActLottoRes, OnDailyActLottoRes);

        }
        #region OnRecv

        /// <summary>
        /// Stores nothing and passes the decoded reply straight to listeners.
        /// </summary>
        private void OnDailyActGetLottoInfoRes(MsgBody mb, int exId)
        {
            var rev = mb.GetValue<DailyActGetLottoInfoRes>(exId);
            EvtDispatcher.Dispatch((uint)HadesEvent.DailyActLottoInfoRes, rev);
        }

        /// <summary>
        /// Handles the awaited reply to DailyActLottoReq. It requests lotto info again before
        /// dispatching the lotto result, so listeners later receive a DailyActLottoInfoRes with the
        /// updated values.
        /// </summary>
        private void OnDailyActLottoRes(MsgBody mb, int exId)
        {
            var rev = mb.GetValue<DailyActLottoRes>(exId);
            GetLottoInfoReq();
            EvtDispatcher.Dispatch((uint)HadesEvent.DailyActLottoRes, rev);
        }

        private void OnDailyActGetRechargeInfoRes(MsgBody mb, int exId)
        {
            var rev = mb.GetValue<DailyActGetRechargeInfoRes>(exId);
        }

        /// <summary>
        /// Sets GrowthFundState from the reply before the map is rebuilt, then dispatches the whole
        /// reply. Add throws if a cond appears twice.
        /// </summary>
        private void OnDailyActGetGrowthFundInfoRes(MsgBody mb, int exId)
        {
            var rev = mb.GetValue<DailyActGetGrowthFundInfoRes>(exId);
            GrowthFundState = (WelfareState)rev.growth_fund_info.state;
            _dailyActGrowthFundInfo = rev.growth_fund_info;
            _growthFund.Clear();
            for (int i = 0; i < _dailyActGrowthFundInfo.cond_fetch.Count; i++)
            {
                var item = _dailyActGrowthFundInfo.cond_fetch[i];
                _growthFund.Add(item.cond, item);
            }
            EvtDispatcher.Dispatch((uint)HadesEvent.DailyActGrowthFundInfoRes, rev);
        }

        /// <summary>
        /// Reads the dates list rather than cond_fetch and dispatches no event, so callers only see
        /// the data through the seven-day getters and SevenDayState.
        /// </summary>
        private void OnDailyActGetSevenDayInfoRes(MsgBody mb, int exId)
        {
            var rev = mb.GetValue<DailyActGetSevenDayInfoRes>(exId);
            _sevenDayInfo = rev.seven_day_info;
            _sevenDays.Clear();
            SevenDayState = (WelfareState)rev.seven_day_info.state;
            for (int i = 0; i < _sevenDayInfo.dates.Count; i++)
            {
                var item = _sevenDayInfo.dates[i];
                _sevenDays.Add(item.cond, item);
            }
        }

        private void OnDailyActGetOnlineInfoRes(MsgBody mb, int exId)
        {
            var rev = mb.GetValue<DailyActGetOnlineInfoRes>(exId);
            _onlineTime.Clear();
            _onlineInfo = rev.online_info;
            for (int i = 0; i < _onlineInfo.times.Count; i++)
            {
                var item = _onlineInfo.times[i];
                _onlineTime.Add(item.cond, item);
            }
            EvtDispatcher.Dispatch((uint)HadesEvent.DailyActOnlineInfoRes, rev);
        }

        /// <summary>
        /// Fills _welfareLV from the levels list after clearing it, then dispatches the reply.
        /// </summary>
        private void OnDailyActGetLevelInfoRes(MsgBody mb, int exId)
        {
            var rev = mb.GetValue<DailyActGetLevelInfoRes>(exId);
            _levelInfo = rev.level_info;
            _welfareLV.Clear();
            for (int i = 0; i < _levelInfo.levels.Count; i++)
            {
                var item = _levelInfo.levels[i];
                _welfareLV.Add(item.cond, item);
            }
            EvtDispatcher.Dispatch((uint)HadesEvent.DailyActLevelInfoRes, rev);
        }

        /// <summary>
        /// obj must be a WelfareData, and its unit is matched against each cond. A match is flagged
        /// fetched and a refresh event is dispatched with a null payload; no match changes nothing.
        /// SetOnlineItemState follows the same steps.
        /// </summary>
        public void SetLvItemState(object obj)
        {
            var data = obj as WelfareData;
            CondFetch cf = null;
            foreach (var item in _welfareLV.Values)
            {
                if (item.cond == data.unit)
                {
                    cf = item;
                }
            }

            if (cf != null)
            {
                cf.is_fetch = true;
                _welfareLV[cf.cond] = cf;
                EvtDispatcher.Dispatch((uint)0x2D2C, null);
            }
        }

        public void SetOnlineItemState(object obj)
        {
            var data = obj as WelfareData;
            CondFetch cf = null;
            foreach (var item in _onlineTime.Values)
            {
                if (item.cond == data.unit)
                {
                    cf = item;
                }
            }

            if (cf != null)
            {
                cf.is_fetch = true;
                _onlineTime[cf.cond] = cf;
                EvtDispatcher.Dispatch((uint)0x2D2C, null);
            }
        }

        /// <summary>
        /// Same pattern as SetLvItemState, but obj must be a DailyGrowthFundData and the match is
        /// on its level rather than a unit.
        /// </summary>
        public void SetGrowthFundItemState(object obj)
        {
            var data = obj as DailyGrowthFundData;
            CondFetch cf = null;
            foreach (var item in _growthFund.Values)
            {
                if (item.cond == data.level)
                {
                    cf = item;
                }
            }

            if (cf != null)
            {
                cf.is_fetch = true;
                _growthFund[cf.cond] = cf;
                EvtDispatcher.Dispatch((uint)0x2D2C, null);
            }
        }

        /// <summary>
        /// Clears both sign-in maps before refilling them from one reply. Only reply.month_days is
        /// dispatched, not the whole reply.
        /// </summary>
        private void OnDailyActGetSignInInfoRes(MsgBody mb, int exId)
        {
            DailyActGetSignInInfoRes reply = mb.GetValue<DailyActGetSignInInfoRes>(exId);
            _signInDays.Clear();
            _signInAddDays.Clear();
            _signInInfo = reply.signin_info;
            for (int i = 0; i < _signInInfo.mondays.Count; i++)
            {
                var day = _signInInfo.mondays[i];
                _signInDays.Add(day.cond, day);
            }

            for (int i = 0; i < _signInInfo.add_up_days.Count; i++)
            {
                var day = _signInInfo.add_up_days[i];
                _signInAddDays.Add(day.cond, day);
            }

            EvtDispatcher.Dispatch((uint)HadesEvent.DailyActSignInInfoRes, reply.month_days);
        }
        #endregion

        /// <summary>
        /// Counts the entries from the last reply's mondays list, fetched or not, and returns 0
        /// before any sign-in reply.
        /// </summary>
        public int SignInCount()
        {
            return _signInDays.Count;
        }

        #region PBData

        public CondFetch GetGrowthFund(int lv)
        {
            CondFetch cf = null;
            if (_growthFund.ContainsKey(lv))
            {
                cf = _growthFund[lv];
            }
            return cf;
        }

        public CondFetch GetSignInDay(int day)
        {
            CondFetch dayData = null;
            if (_signInDays.ContainsKey(day))
            {
                dayData = _signInDays[day];
            }
            return dayData;
        }

        public CondFetch GetSignInAddUpDay(int num)
        {
            CondFetch numData = null;
            if (_signInAddDays.ContainsKey(num))
            {
                numData = _signInAddDays[num];
            }
            return numData;
        }

        public CondFetch GetLevelGift(int level)
        {
            CondFetch cf = null;
            if (_welfareLV.ContainsKey(level))
            {
                cf = _welfareLV[level];
            }
            return cf;
        }

        public CondFetch GetOnlineTimeCond(int time)
        {
            CondFetch cf = null;
            if (_onlineTime.ContainsKey(time))
            {
                cf = _onlineTime[time];
            }
            return cf;
        }

        /// <summary>
        /// Integer division by 60 truncates, so an add_up_time of 150 gives 2. It returns 0 before
        /// the first online reply.
        /// </summary>
        public int GetTotalOnlineTime()
        {
            if (_onlineInfo != null)
            {
                return _onlineInfo.add_up_time / 60;
            }
            return 0;
        }


        /// <summary>
        /// Counts every seven-day entry received, whether fetched or not.
        /// </summary>
        public int GetSevenAddUpDay()
        {
            return _sevenDays.Count;
        }

        /// <summary>
        /// Returns the first entry found while enumerating the map whose is_fetch is false, which
        /// need not be the one with the smallest cond. It returns null when all entries are fetched
        /// or the map is empty.
        /// </summary>
        public CondFetch GetUnfetchSevenDay()
        {
            foreach (var item in _sevenDays)
            {
                if (item.Value.is_fetch == false)
                {
                    return item.Value;
                }
            }
            return null;
        }

        public CondFetch GetSevenDayCond(int day)
        {
            CondFetch cf = null;
            if (_sevenDays.ContainsKey(day))
            {
                cf = _sevenDays[day];
            }
            return cf;
        }
        #endregion

        #region Request
        /// <summary>
        /// Unlike the other info requests, this one uses NeedWaitSend and names
        /// DailyActGetSignInInfoRes as the reply to wait for.
        /// </summary>
        public void GetSignInInfoReq()
        {
            _channel.NeedWaitSend((uint)MessageId.DailyActGetSignInInfoReq, (uint)MessageId.DailyActGetSignInInfoRes);
        }

        public void GetLevelInfoReq()
        {
            _channel.Send((uint)MessageId.DailyActGetLevelInfoReq);
        }

        public void GetOnlineInfoReq()
        {
            _channel.Send((uint)MessageId.DailyActGetOnlineInfoReq);
        }

        public void GetSevenDayInfoReq()
        {
            _channel.Send((uint)MessageId.DailyActGetSevenDayInfoReq);
        }

        public void GetGrowthFundInfoReq()
        {
            _channel.Send((uint)MessageId.DailyActGetGrowthFundInfoReq);
        }

        public void GetGrowthFundBuyReq()
        {
            _channel.Send((uint)MessageId.DailyActGrowthFundBuyReq);
        }
        public void GetRechargeInfoReq()
        {
            _channel.Send((uint)MessageId.DailyActGetRechargeInfoReq);
        }
        public void GetLottoInfoReq()
        {
            _channel.Send((uint)MessageId.DailyActGetLottoInfoReq);
        }
        /// <summary>
        /// Waits for DailyActLottoRes, whose handler then asks for lotto info again.
        /// </summary>
        public void DailyActLottoReq(int count)
        {
            var req = new DailyActLottoReq();
            req.num = count;
            _channel.NeedWaitSend((uint)MessageId.DailyActLottoReq, req, (uint)MessageId.DailyActLottoRes);
        }

        /// <summary>
        /// Sends without checking or changing any local state, because recharge entries are not
        /// kept in a map.
        /// </summary>
        public void SendDailyActRechargeFetchNtf(int num)
        {
            var req = new DailyActRechargeFetchNtf();
            req.num = num;
            _channel.Send((uint)MessageId.DailyActRechargeFetchNtf, req);
        }

        /// <summary>
        /// Returns without sending when the date is not a key. Otherwise it sends first and then
        /// sets is_fetch locally without waiting for a reply. The fetch notifies below work the
        /// same way, each putting its key into the request field that message uses.
        /// </summary>
        public void SendDailyActSignInEveryDayFetchNtf(int date)
        {
            if (!_signInDays.ContainsKey(date))
            {
                return;
            }
            var req = new DailyActSignInEveryDayFetchNtf();
            req.date = date;
            _channel.Send((uint)MessageId.DailyActSignInEveryDayFetchNtf, req);

            var condFetch = _signInDays[date];
            condFetch.is_fetch = true;
        }

        public void SendDailyActGrowthFundFetchNtf(int num)
        {
            if (!_growthFund.ContainsKey(num))
            {
                return;
            }
            var req = new DailyActGrowthFundFetchNtf();
            req.level = num;
            _channel.Send((uint)MessageId.DailyActGrowthFundFetchNtf, req);

            var gwowth = _growthFund[num];
            gwowth.is_fetch = true;
        }

        public void SendDailyActSignInAddUpFetchNtf(int num)
        {
            if (!_signInAddDays.ContainsKey(num))
            {
                return;
            }
            var req = new DailyActSignInAddUpFetchNtf();
            req.date = num;
            _channel.Send((uint)MessageId.DailyActSignInAddUpFetchNtf, req);

            var condFetch = _signInAddDays[num];
            condFetch.is_fetch = true;
        }

        public void SendDailyActLevelFetchNtf(int num)
        {
            if (!_welfareLV.ContainsKey(num))
            {
                return;
            }
            var req = new DailyActLevelFetchNtf();
            req.level = num;
            _channel.Send((uint)MessageId.DailyActLevelFetchNtf, req);

            var condFetch = _welfareLV[num];
            condFetch.is_fetch = true;
        }

        /// <summary>
        /// The map key is sent as req.second.
        /// </summary>
        public void SendDailyActOnlineFetchNtf(int num)
        {
            if (!_onlineTime.ContainsKey(num))
            {
                return;
            }
            var req = new DailyActOnlineFetchNtf();
            req.second = num;
            _channel.Send((uint)MessageId.DailyActOnlineFetchNtf, req);

            var condFetch = _onlineTime[num];
            condFetch.is_fetch = true;
        }

        public void SendDailyActSevenDaysFetchNtf(int num)
        {
            if (!_sevenDays.ContainsKey(num))
            {
                return;
            }
            var req = new DailyActSevenDaysFetchNtf();
            req.date = num;
            _channel.Send((uint)MessageId.DailyActSevenDaysFetchNtf, req);

            var condFetch = _sevenDays[num];
            condFetch.is_fetch = true;
        }


        public void FirstRecharge()
        {
            //首次充值
            DailyActRechargeFetchNtf ntf = new DailyActRechargeFetchNtf();
            ntf.num = 1;
            _channel.Send((uint)MessageId.DailyActRechargeFetchNtf, ntf);
        }
        #endregion
    }
}
