// Stand-in for the game server: welfare rewards, the opening-server activity, dungeons and the billing side.
using System;
using System.Collections.Generic;
using Herm;
using Lannono.Proto.Com;
using Lannono.Proto.CS;
using Lannono.Proto.FM;

namespace GameServer
{
    public partial class Server
    {
        /// <summary>
        /// The opening-server activity runs this long from the server's start (the server's own rule).
        /// </summary>
        private static readonly TimeSpan OpeningActivity = TimeSpan.FromDays(7);
        private readonly DateTime _openedAt = DateTime.UtcNow;
        private static readonly Lazy<List<WelfareData>> _phaseRows = new Lazy<List<WelfareData>>(() => ServerData.Read<WelfareData>("WelfarePhase"));
        private static readonly Lazy<List<WelfareData>> _dailyRows = new Lazy<List<WelfareData>>(() => ServerData.Read<WelfareData>("WelfareDaily"));
        // Each role's sign-ins of the month.
        private readonly Dictionary<ulong, SignIns> _signIns = new Dictionary<ulong, SignIns>();
        // The gifts each role has taken, by role, table and gift type.
        private readonly Dictionary<(ulong, string, int), HashSet<int>> _taken = new Dictionary<(ulong, string, int), HashSet<int>>();

        /// <summary>
        /// Billing stand-in: no purchase is ever made here, so every role has paid nothing.
        /// </summary>
        private static int PaidTopUps(Role role)
        {
            return 0;
        }

        // DailyActGetRechargeInfoReq -> DailyActGetRechargeInfoRes (the message carries no fields).
        private void OnDailyActGetRechargeInfoReq(Session session, MsgBody mb)
        {
            Send(session, MsgNo.DailyActGetRechargeInfoRes, new DailyActGetRechargeInfoRes());
        }

        // DailyActRechargeFetchNtf: the gift of the num-th top-up is refused while billing has fewer paid top-ups.
        private void OnDailyActRechargeFetchNtf(Session session, MsgBody mb)
        {
            if (session.Role == null)
            {
                return;
            }
            int num = mb.GetValue<DailyActRechargeFetchNtf>(MsgNo.DailyActRechargeFetchNtf).num;
            if (PaidTopUps(session.Role) < num)
            {
                Send(session, MsgNo.DailyActGetRechargeInfoRes, new DailyActGetRechargeInfoRes(), 0, (int)ErrorCode.RechargeUnpaid);
            }
        }

        // PhaseActGetInfoReq -> state 1 (running) and the seconds left while the opening-server activity runs, else 0.
        private void OnPhaseActGetInfoReq(Session session, MsgBody mb)
        {
            TimeSpan left = _openedAt + OpeningActivity - DateTime.UtcNow;
            PhaseActGetInfoRes res = new PhaseActGetInfoRes();
            res.state = left > TimeSpan.Zero ? 1 : 0;
            res.end_time = left > TimeSpan.Zero ? (int)left.TotalSeconds : 0;
            Send(session, MsgNo.PhaseActGetInfoRes, res);
        }

        // The gifts of type id in table (their units) the role has taken.
        private HashSet<int> Taken(Role role, string table, int id)
        {
            HashSet<int> taken;
            if (!_taken.TryGetValue((role.Id, table, id), out taken))
            {
                taken = new HashSet<int>();
                _taken[(role.Id, table, id)] = taken;
            }
            return taken;
        }

        // An entry for each gift of type id that value has reached (unit <= value), taken or not.
        private List<CondFetch> Reached(Role role, string table, List<WelfareData> rows, int id, int value)
        {
            List<CondFetch> reached = new List<CondFetch>();
            foreach (WelfareData row in rows)
            {
                if (row.id == id && row.unit <= value)
                {
                    CondFetch cond = new CondFetch();
                    cond.cond = row.unit;
                    cond.is_fetch = Taken(role, table, id).Contains(row.unit);
                    reached.Add(cond);
                }
            }
            return reached;
        }

        // The gift of type id and unit is taken and its prizes given if value has reached it and it is not taken yet.
        private void Take(Session session, Role role, string table, List<WelfareData> rows, int id, int unit, int value)
        {
            WelfareData row = rows.Find(r => r.id == id && r.unit == unit);
            if (row != null && unit <= value && Taken(role, table, id).Add(unit))
            {
                GivePrizes(session, role, row);
            }
        }

        // PhaseActGetLevelInfoReq -> the level-race gifts the role's level has reached.
        private void OnPhaseActGetLevelInfoReq(Session session, MsgBody mb)
        {
            Role role = session.Role;
            if (role != null)
            {
                PhaseActGetLevelInfoRes res = new PhaseActGetLevelInfoRes();
                res.level_info = new PhaseActLevelInfo();
                res.level_info.cond_fetch.AddRange(Reached(role, "WelfarePhase", _phaseRows.Value, (int)WelfareType.PhaseLevel, role.Info.level));
                Send(session, MsgNo.PhaseActGetLevelInfoRes, res);
            }
        }

        // PhaseActLevelFetchNtf: a level-race gift the role's level has reached is taken once.
        private void OnPhaseActLevelFetchNtf(Session session, MsgBody mb)
        {
            Role role = session.Role;
            if (role != null)
            {
                int level = mb.GetValue<PhaseActLevelFetchNtf>(MsgNo.PhaseActLevelFetchNtf).level;
                Take(session, role, "WelfarePhase", _phaseRows.Value, (int)WelfareType.PhaseLevel, level, role.Info.level);
            }
        }

        // DailyActGetLevelInfoReq -> the level gifts the role's level has reached.
        private void OnDailyActGetLevelInfoReq(Session session, MsgBody mb)
        {
            Role role = session.Role;
            if (role != null)
            {
                DailyActGetLevelInfoRes res = new DailyActGetLevelInfoRes();
                res.level_info = new DailyActLevelInfo();
                res.level_info.levels.AddRange(Reached(role, "WelfareDaily", _dailyRows.Value, (int)WelfareType.Level, role.Info.level));
                Send(session, MsgNo.DailyActGetLevelInfoRes, res);
            }
        }

        // DailyActLevelFetchNtf: a level gift the role's level has reached is taken once.
        private void OnDailyActLevelFetchNtf(Session session, MsgBody mb)
        {
            Role role = session.Role;
            if (role != null)
            {
                int level = mb.GetValue<DailyActLevelFetchNtf>(MsgNo.DailyActLevelFetchNtf).level;
                Take(session, role, "WelfareDaily", _dailyRows.Value, (int)WelfareType.Level, level, role.Info.level);
            }
        }

        // A gift row's prizes: items into the bag (GiveItem), money to the purse; the money is sent again.
        private void GivePrizes(Session session, Role role, WelfareData row)
        {
            foreach (TypeParamVal prize in row.prizes)
            {
                if (prize.type == (int)GenralType.Item)
                {
                    GiveItem(session, role, prize.param, prize.val, row.is_bind);
                }
                else if (prize.type == (int)GenralType.Money)
                {
                    AddMoney(role, prize.param, prize.val);
                }
            }
            SendMoney(session, role);
        }

        /// <summary>
        /// A role's sign-ins of the current month: how many days it has signed in and the last day it did.
        /// </summary>
        private class SignIns
        {
            public int Month;
            public int Count;
            public DateTime LastDay;
        }

        // A new month starts the sign-ins and their add-up gifts again.
        private SignIns SignInsOf(Role role)
        {
            SignIns signIns;
            DateTime today = DateTime.Today;
            if (!_signIns.TryGetValue(role.Id, out signIns) || signIns.Month != today.Year * 12 + today.Month)
            {
                signIns = new SignIns();
                signIns.Month = today.Year * 12 + today.Month;
                _signIns[role.Id] = signIns;
                Taken(role, "WelfareDaily", (int)ActivityType.ACT_ADDSIGN).Clear();
            }
            return signIns;
        }

        // DailyActGetSignInInfoReq -> the days signed (taken) and, unless signed today, the next day (to take); the add-up
        // gifts whose day count is reached; the days of this month.
        private void OnDailyActGetSignInInfoReq(Session session, MsgBody mb)
        {
            if (session.Role == null)
            {
                return;
            }
            SignIns signIns = SignInsOf(session.Role);
            DailyActGetSignInInfoRes res = new DailyActGetSignInInfoRes();
            res.signin_info = new DailyActSignInInfo();
            int days = signIns.LastDay == DateTime.Today ? signIns.Count : signIns.Count + 1;
            for (int day = 1; day <= days; day++)
            {
                CondFetch cond = new CondFetch();
                cond.cond = day;
                cond.is_fetch = day <= signIns.Count;
                res.signin_info.mondays.Add(cond);
            }
            res.signin_info.add_up_days.AddRange(Reached(session.Role, "WelfareDaily", _dailyRows.Value, (int)ActivityType.ACT_ADDSIGN, signIns.Count));
            res.month_days = DateTime.DaysInMonth(DateTime.Today.Year, DateTime.Today.Month);
            Send(session, MsgNo.DailyActGetSignInInfoRes, res);
        }

        // DailyActSignInEveryDayFetchNtf: once a day, the next day's gift is taken; the info is sent again.
        private void OnDailyActSignInEveryDayFetchNtf(Session session, MsgBody mb)
        {
            Role role = session.Role;
            if (role == null)
            {
                return;
            }
            SignIns signIns = SignInsOf(role);
            int date = mb.GetValue<DailyActSignInEveryDayFetchNtf>(MsgNo.DailyActSignInEveryDayFetchNtf).date;
            WelfareData row = _dailyRows.Value.Find(r => r.id == (int)ActivityType.ACT_MONTHSIGN && r.unit == date);
            if (row != null && signIns.LastDay != DateTime.Today && date == signIns.Count + 1)
            {
                signIns.Count++;
                signIns.LastDay = DateTime.Today;
                GivePrizes(session, role, row);
            }
            OnDailyActGetSignInInfoReq(session, mb);
        }

        // DailyActSignInAddUpFetchNtf: an add-up gift whose day count is reached is taken once; the info is sent again.
        private void OnDailyActSignInAddUpFetchNtf(Session session, MsgBody mb)
        {
            Role role = session.Role;
            if (role == null)
            {
                return;
            }
            int date = mb.GetValue<DailyActSignInAddUpFetchNtf>(MsgNo.DailyActSignInAddUpFetchNtf).date;
            Take(session, role, "WelfareDaily", _dailyRows.Value, (int)ActivityType.ACT_ADDSIGN, date, SignInsOf(role).Count);
            OnDailyActGetSignInInfoReq(session, mb);
        }
    }
}
