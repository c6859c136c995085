/*
 * Client-side state for a phased activity with four reward tracks (level, attack, dungeon, pray)
 * and an overall phase state. It derives from Welfare, so the base constructor runs first and
 * registers the daily-activity handlers on the same role channel. The Get*Req methods send
 * requests, and the registered handlers decode each reply and rebuild a CondFetch dictionary keyed
 * by cond. Most handlers then dispatch an event for listeners. Getters read those dictionaries and
 * return null or 0 until a reply has arrived. The Send*FetchNtf methods notify the server and mark
 * the entry fetched locally right after sending.
 */
using System.Collections.Generic;
using Lannono.Base;
using Lannono.Logic.Culture;
using Lannono.Net;
using Lannono.Proto.Com;
using Herm;
using Lannono.Proto.CS;
using ProtoBuf;
using Lannono.Proto.FM;

namespace Lannono.Logic.Welfare
{
    /// <summary>
    /// Each instance carries the full Welfare state as well, and constructing one registers both
    /// the Welfare handlers and the ones below.
    /// </summary>
    public class OpenSuitActivity : Welfare
    {
        /// <summary>
        /// Set to WS_Invisible by the constructor; the private setter limits writes to this class.
        /// </summary>
        public WelfareState OpenSuitState { get; private set; }
        /// <summary>
        /// Created here and never replaced, so it is non-null in the shown code.
        /// OnPhaseActGetInfoRes overwrites its end_time and phase_state, and GetOpenSuitState reads
        /// phase_state back.
        /// </summary>
        private PhaseActMicData _micData = new PhaseActMicData();

        /// <summary>
        /// The last info object received for each track; each stays null until its first reply
        /// arrives, which is why the pray getters check _phaseActPrayInfo for null.
        /// </summary>
        private PhaseActLevelInfo _levelInfo;
        private PhaseActAttackInfo _attackInfo;
        private PhaseActDungeonInfo _dungeOnInfo;
        private PhaseActPrayInfo _phaseActPrayInfo;
        private Channel _channel;
        /// <summary>
        /// Each map is keyed by CondFetch.cond and holds the same CondFetch objects as the reply
        /// lists, so setting is_fetch on an entry changes the object seen through both.
        /// </summary>
        private Dictionary<int, CondFetch> _fightingCompare;
        private Dictionary<int, CondFetch> _upgradeGame;
        private Dictionary<int, CondFetch> _survivalCompetition;
        private Dictionary<int, CondFetch> _pray;        

        public OpenSuitActivity()
        {
            OpenSuitState = WelfareState.WS_Invisible;
            _fightingCompare = new Dictionary<int, CondFetch>();
            _upgradeGame = new Dictionary<int, CondFetch>();
            _survivalCompetition = new Dictionary<int, CondFetch>();
            _pray = new Dictionary<int, CondFetch>();
            // All handlers go on the shared RoleHash.Channel, and every new instance registers its
            // own set.
            _channel = RoleHash.Channel;
            _channel.Register((uint)MessageId.PhaseActGetLevelInfoRes, OnPhaseActGetLevelInfoRes);
            _channel.Register((uint)MessageId.PhaseActGetAttackInfoRes, OnPhaseActGetAttackInfoRes);
            _channel.Register((uint)MessageId.PhaseActGetDungeonInfoRes, OnPhaseActGetDungeonInfoRes);
            _channel.Register((uint)MessageId.PhaseActGetPrayInfoRes, OnPhaseActGetPrayInfoRes);
            _channel.Register((uint)MessageId.PhaseActGetInfoRes, OnPhaseActGetInfoRes);
            _channel.Register((uint)MessageId.PhaseActPrayRes, OnPhaseActPrayRes);
        }

        #region OnRecv

        /// <summary>
        /// Clears before refilling so conds from an earlier reply do not linger. Dictionary.Add
        /// throws if a reply repeats a cond. The dispatch comes after the map is rebuilt, so
        /// listeners that call GetLvGift see the new data.
        /// </summary>
        private void OnPhaseActGetLevelInfoRes(MsgBody mb, int exId)
        {
            var value = mb.GetValue<PhaseActGetLevelInfoRes>(exId);
            _levelInfo = value.level_info;
            _upgradeGame.Clear();
            for (int i = 0; i < _levelInfo.cond_fetch.Count; i++)
            {
                var item = _levelInfo.cond_fetch[i];
                _upgradeGame.Add(item.cond, item);
            }
            EvtDispatcher.Dispatch((uint)HadesEvent.GetLvDataRes, value);
        }

        private void OnPhaseActGetAttackInfoRes(MsgBody mb, int exId)
        {
            var value = mb.GetValue<PhaseActGetAttackInfoRes>(exId);
            _attackInfo = value.attack_info;
            _fightingCompare.Clear();
            for (int i = 0; i < _attackInfo.cond_fetch.Count; i++)
            {
                var item = _attackInfo.cond_fetch[i];
                _fightingCompare.Add(item.cond, item);
            }

            EvtDispatcher.Dispatch((uint)HadesEvent.GetFightingRes, value);
        }

        private void OnPhaseActGetDungeonInfoRes(MsgBody mb, int exId)
        {
            var value = mb.GetValue<PhaseActGetDungeonInfoRes>(exId);
            _dungeOnInfo = value.dungeon_info;
            _survivalCompetition.Clear();
            for (int i = 0; i < _dungeOnInfo.cond_fetch.Count; i++)
            {
                var item = _dungeOnInfo.cond_fetch[i];
                _survivalCompetition.Add(item.cond, item);
            }

            EvtDispatcher.Dispatch((uint)HadesEvent.GetSurvivalRes, value);
        }

        /// <summary>
        /// Unlike the other three track handlers, this one dispatches no event. It only replaces
        /// _pray and the info object that GetPrayCurrency, GetPrayCount and
        /// GetPrayAddupAwardRefreshTime read.
        /// </summary>
        private void OnPhaseActGetPrayInfoRes(MsgBody mb, int exId)
        {
            var value = mb.GetValue<PhaseActGetPrayInfoRes>(exId);
            _phaseActPrayInfo = value.pray_info;
            _pray.Clear();
            for (int i = 0; i < _phaseActPrayInfo.cond_fetch.Count; i++)
            {
                var item = _phaseActPrayInfo.cond_fetch[i];
                _pray.Add(item.cond, item);
            }
        }

        /// <summary>
        /// Handles the awaited reply to PhaseActPrayReq. It asks for pray info again so that _pray,
        /// currency and count are replaced with the server's values once OnPhaseActGetPrayInfoRes
        /// handles that reply, and it passes the pray result itself to listeners.
        /// </summary>
        private void OnPhaseActPrayRes(MsgBody mb, int exId)
        {
            var value = mb.GetValue<PhaseActPrayRes>(exId);
            GetPrayInfoReq();
            EvtDispatcher.Dispatch((uint)HadesEvent.PrayRes, value);
        }
        #endregion
        /// <summary>
        /// The only public handler. It copies end_time (cast to uint) and state from the reply into
        /// _micData, then dispatches the raw reply.
        /// </summary>
        public void OnPhaseActGetInfoRes(MsgBody mb, int exId)
        {
            Hades.Proto.CS.PhaseActGetInfoRes value = mb.GetValue<Hades.Proto.CS.PhaseActGetInfoRes>(exId);
            _micData.end_time = (uint)value.end_time;
            _micData.phase_state = value.state;
            EvtDispatcher.Dispatch((uint)0x2D2A, value);
        }

        #region 公共接口

        /// <summary>
        /// A key lookup by cond. For example, if the last level reply held conds 10 and 20,
        /// GetLvGift(20) returns that entry and GetLvGift(15) returns null, as does any call made
        /// before the first reply.
        /// </summary>
        public CondFetch GetLvGift(int level)
        {
            CondFetch cf = null;
            if (_upgradeGame.ContainsKey(level))
            {
                cf = _upgradeGame[level];
            }
            return cf;
        }

        public CondFetch GetAttackGift(int attack)
        {
            CondFetch cf = null;
            if (_fightingCompare.ContainsKey(attack))
            {
                cf = _fightingCompare[attack];
            }
            return cf;
        }

        public CondFetch GetDungeonGift(int dungeon)
        {
            CondFetch cf = null;
            if (_survivalCompetition.ContainsKey(dungeon))
            {
                cf = _survivalCompetition[dungeon];
            }
            return cf;
        }

        /// <summary>
        /// Looks up a pray entry by its cond; returns null before the first pray reply or for a
        /// count that is not a key.
        /// </summary>
        public CondFetch GetPrayAddUpCount(int num)
        {
            CondFetch cf = null;
            if (_pray.ContainsKey(num))
            {
                cf = _pray[num];
            }
            return cf;
        }

        /// <summary>
        /// This getter and the two that follow return 0 until the first pray info reply sets
        /// _phaseActPrayInfo.
        /// </summary>
        public int GetPrayCurrency()
        {
            if (_phaseActPrayInfo != null)
            {
                return _phaseActPrayInfo.currency;
            }
            return 0;
        }

        public int GetPrayCount()
        {
            if (_phaseActPrayInfo != null)
            {
                return _phaseActPrayInfo.count;
            }
            return 0;
        }

        public int GetPrayAddupAwardRefreshTime()
        {
            if (_phaseActPrayInfo != null)
            {
                return _phaseActPrayInfo.addup_award_refresh_time;
            }
            return 0;
        }

        /// <summary>
        /// obj must be a WelfareData whose unit is compared with each cond. Since keys are unique,
        /// at most one entry matches. A match is marked fetched and triggers the same refresh event
        /// as the other Set*ItemState methods, with a null payload; no match does nothing.
        /// </summary>
        public void SetUpgradeGameItemState(object obj)
        {
            var data = obj as WelfareData;
            CondFetch cf = null;
            foreach (var item in _upgradeGame.Values)
            {
                if (item.cond == data.unit)
                {
                    cf = item;
                }
            }

            if (cf != null)
            {
                cf.is_fetch = true;
                _upgradeGame[cf.cond] = cf;
                EvtDispatcher.Dispatch((uint)0x2D2C, null);
            }
        }

        public void SetFightingCompareItemState(object obj)
        {
            var data = obj as WelfareData;
            CondFetch cf = null;
            foreach (var item in _fightingCompare.Values)
            {
                if (item.cond == data.unit)
                {
                    cf = item;
                }
            }

            if (cf != null)
            {
                cf.is_fetch = true;
                _fightingCompare[cf.cond] = cf;
                EvtDispatcher.Dispatch((uint)0x2D2C, null);
            }
        }

        public void SetSurvivalCompetitionItemState(object obj)
        {
            var data = obj as WelfareData;
            CondFetch cf = null;
            foreach (var item in _survivalCompetition.Values)
            {
                if (item.cond == data.unit)
                {
                    cf = item;
                }
            }

            if (cf != null)
            {
                cf.is_fetch = true;
                _survivalCompetition[cf.cond] = cf;
                EvtDispatcher.Dispatch((uint)0x2D2C, null);
            }
        }
        #endregion

        #region Request
        /// <summary>
        /// The request methods in this group use plain Send, and their replies come back through
        /// the handlers registered in the constructor.
        /// </summary>
        public void GetLvInfoReq()
        {
            _channel.Send((uint)MessageId.PhaseActGetLevelInfoReq);
        }

        public void GetAttackInfoReq()
        {
            _channel.Send((uint)MessageId.PhaseActGetAttackInfoReq);
        }

        public void GetDungeonInfoReq()
        {
            _channel.Send((uint)MessageId.PhaseActGetDungeonInfoReq);
        }

        public void GetPrayInfoReq()
        {
            _channel.Send((uint)MessageId.PhaseActGetPrayInfoReq);
        }

        public void GetInfoReq()
        {
            _channel.Send((uint)MessageId.PhaseActGetInfoReq);
        }

        /// <summary>
        /// An unknown key returns without sending anything. Otherwise the notify is sent and the
        /// local is_fetch flag is set immediately, without waiting for confirmation; the next level
        /// info reply replaces the entry anyway. The three methods below follow the same order.
        /// </summary>
        public void SendPhaseActLevelFetchNtf(int num)
        {
            if (!_upgradeGame.ContainsKey(num))
            {
                return;
            }
            var req = new PhaseActLevelFetchNtf();
            req.level = num;
            _channel.Send((uint)MessageId.PhaseActLevelFetchNtf, req);

            var cf = _upgradeGame[num];
            cf.is_fetch = true;
        }

        public void SendPhaseActAttackFetchNtf(int num)
        {
            if (!_fightingCompare.ContainsKey(num))
            {
                return;
            }
            var req = new PhaseActAttackFetchNtf();
            req.attack = num;
            _channel.Send((uint)MessageId.PhaseActAttackFetchNtf, req);

            var cf = _fightingCompare[num];
            cf.is_fetch = true;
        }

        public void SendPhaseActDungeonFetchNtf(int num)
        {
            if (!_survivalCompetition.ContainsKey(num))
            {
                return;
            }
            var req = new PhaseActDungeonFetchNtf();
            req.score = num;
            _channel.Send((uint)MessageId.PhaseActDungeonFetchNtf, req);

            var cf = _survivalCompetition[num];
            cf.is_fetch = true;
        }

        public void SendPhaseActPrayFetchNtf(int num)
        {
            if (!_pray.ContainsKey(num))
            {
                return;
            }
            var req = new PhaseActPrayFetchNtf();
            req.num = num;
            _channel.Send((uint)MessageId.PhaseActPrayFetchNtf, req);

            var cf = _pray[num];
            cf.is_fetch = true;
        }

        /// <summary>
        /// NeedWaitSend names PhaseActPrayRes as the reply to wait for, and that reply is handled
        /// by OnPhaseActPrayRes, which then refreshes the pray data.
        /// </summary>
        public void PhaseActPrayReq(int count)
        {
            var req = new PhaseActPrayReq();
            req.num = count;
            _channel.NeedWaitSend((uint)MessageId.PhaseActPrayReq, req, (uint)MessageId.PhaseActPrayRes);
        }
        #endregion

        /// <summary>
        /// Returns the phase_state last copied by OnPhaseActGetInfoRes. Before any such reply, it
        /// returns whatever a freshly constructed PhaseActMicData holds.
        /// </summary>
        public int GetOpenSuitState()
        {
            if (_micData != null)
            {
                return _micData.phase_state;
            }
            else
            {
                return -1;
            }
        }
    }
}
