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
        private static readonly Lazy<List<LottoData>> _lottoRows = new Lazy<List<LottoData>>(() => ServerData.Read<LottoData>("WelfareLotto"));
        private static readonly Lazy<List<LottoData>> _prayRows = new Lazy<List<LottoData>>(() => ServerData.Read<LottoData>("PhasePray"));
        private static readonly Lazy<List<DailyGrowthFundData>> _fundRows = new Lazy<List<DailyGrowthFundData>>(() => ServerData.Read<DailyGrowthFundData>("WelfareGrowthFund"));
        private static readonly Lazy<List<DailyMysteryShopData>> _mysteryRows = new Lazy<List<DailyMysteryShopData>>(() => ServerData.Read<DailyMysteryShopData>("WelfareShop"));
        // The days each role has entered the world on, and when it last entered (its online time counts from then).
        private readonly Dictionary<ulong, HashSet<DateTime>> _loginDays = new Dictionary<ulong, HashSet<DateTime>>();
        private readonly Dictionary<ulong, DateTime> _enteredAt = new Dictionary<ulong, DateTime>();
        // The roles that have bought the growth fund, and each role's prays of the opening-server activity.
        private readonly HashSet<ulong> _fundBuyers = new HashSet<ulong>();
        private readonly Dictionary<ulong, int> _prays = new Dictionary<ulong, int>();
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

        // The role enters the world: today is one of its login days and its online time starts now.
        private void Entered(Role role)
        {
            if (!_loginDays.ContainsKey(role.Id))
            {
                _loginDays[role.Id] = new HashSet<DateTime>();
            }
            _loginDays[role.Id].Add(DateTime.Today);
            _enteredAt[role.Id] = DateTime.UtcNow;
        }

        // The seconds the role has been online since it entered the world.
        private int OnlineSeconds(Role role)
        {
            DateTime enteredAt;
            return _enteredAt.TryGetValue(role.Id, out enteredAt) ? (int)(DateTime.UtcNow - enteredAt).TotalSeconds : 0;
        }

        // DailyActGetOnlineInfoReq -> the seconds online and the online gifts they have reached.
        private void OnDailyActGetOnlineInfoReq(Session session, MsgBody mb)
        {
            Role role = session.Role;
            if (role != null)
            {
                DailyActGetOnlineInfoRes res = new DailyActGetOnlineInfoRes();
                res.online_info = new DailyActOnlineInfo();
                res.online_info.add_up_time = OnlineSeconds(role);
                res.online_info.times.AddRange(Reached(role, "WelfareDaily", _dailyRows.Value, (int)WelfareType.Online, res.online_info.add_up_time));
                Send(session, MsgNo.DailyActGetOnlineInfoRes, res);
            }
        }

        // DailyActOnlineFetchNtf: an online gift whose time is reached is taken once; the info is sent again.
        private void OnDailyActOnlineFetchNtf(Session session, MsgBody mb)
        {
            Role role = session.Role;
            if (role != null)
            {
                int second = mb.GetValue<DailyActOnlineFetchNtf>(MsgNo.DailyActOnlineFetchNtf).second;
                Take(session, role, "WelfareDaily", _dailyRows.Value, (int)WelfareType.Online, second, OnlineSeconds(role));
                OnDailyActGetOnlineInfoReq(session, mb);
            }
        }

        // The days the role has logged in on, counted up to the seven days of the gifts.
        private int LoginDays(Role role)
        {
            HashSet<DateTime> days;
            return _loginDays.TryGetValue(role.Id, out days) ? Math.Min(days.Count, _dailyRows.Value.FindAll(r => r.id == (int)ActivityType.ACT_WEEKSIGN).Count) : 0;
        }

        // DailyActGetSevenDayInfoReq -> the seven-day gifts the role's login days have reached; the state is Fetch once
        // every gift is taken, drawable while a reached one is not.
        private void OnDailyActGetSevenDayInfoReq(Session session, MsgBody mb)
        {
            Role role = session.Role;
            if (role != null)
            {
                DailyActGetSevenDayInfoRes res = new DailyActGetSevenDayInfoRes();
                res.seven_day_info = new DailyActSevenDayInfo();
                res.seven_day_info.dates.AddRange(Reached(role, "WelfareDaily", _dailyRows.Value, (int)ActivityType.ACT_WEEKSIGN, LoginDays(role)));
                int taken = Taken(role, "WelfareDaily", (int)ActivityType.ACT_WEEKSIGN).Count;
                res.seven_day_info.state = (int)(taken == _dailyRows.Value.FindAll(r => r.id == (int)ActivityType.ACT_WEEKSIGN).Count ? WelfareState.Fetch
                    : taken < res.seven_day_info.dates.Count ? WelfareState.WS_CAN_BE_DRWANED : WelfareState.WS_CAN_NOT);
                Send(session, MsgNo.DailyActGetSevenDayInfoRes, res);
            }
        }

        // DailyActSevenDaysFetchNtf: the gift of a day the role's login days have reached is taken once; the info is sent again.
        private void OnDailyActSevenDaysFetchNtf(Session session, MsgBody mb)
        {
            Role role = session.Role;
            if (role != null)
            {
                int date = mb.GetValue<DailyActSevenDaysFetchNtf>(MsgNo.DailyActSevenDaysFetchNtf).date;
                Take(session, role, "WelfareDaily", _dailyRows.Value, (int)ActivityType.ACT_WEEKSIGN, date, LoginDays(role));
                OnDailyActGetSevenDayInfoReq(session, mb);
            }
        }

        // DailyActGetGrowthFundInfoReq -> not bought (the buy button is live), or bought and the fund's levels the role has
        // reached, taken or not.
        private void OnDailyActGetGrowthFundInfoReq(Session session, MsgBody mb)
        {
            Role role = session.Role;
            if (role != null)
            {
                DailyActGetGrowthFundInfoRes res = new DailyActGetGrowthFundInfoRes();
                res.growth_fund_info = new DailyActGrowthFundInfo();
                res.growth_fund_info.state = (int)(_fundBuyers.Contains(role.Id) ? WelfareState.WS_CAN_BE_DRWANED : WelfareState.WS_CAN_NOT);
                foreach (DailyGrowthFundData row in _fundRows.Value)
                {
                    if (_fundBuyers.Contains(role.Id) && row.level <= role.Info.level)
                    {
                        CondFetch cond = new CondFetch();
                        cond.cond = row.level;
                        cond.is_fetch = Taken(role, "WelfareGrowthFund", 0).Contains(row.level);
                        res.growth_fund_info.cond_fetch.Add(cond);
                    }
                }
                Send(session, MsgNo.DailyActGetGrowthFundInfoRes, res);
            }
        }

        // DailyActGrowthFundBuyReq: the fund is bought once for its price (MiscHash growthfund_price) in diamonds, the
        // currency the fund shows; with too few diamonds the money comes back with MoneyUnenough.
        private void OnDailyActGrowthFundBuyReq(Session session, MsgBody mb)
        {
            Role role = session.Role;
            if (role == null || _fundBuyers.Contains(role.Id))
            {
                return;
            }
            int price = _misc.Value["growthfund_price"];
            if (MoneyOf(role, (int)MatType.MT_DIAMOND) < price)
            {
                SendMoney(session, role, (int)ErrorCode.MoneyUnenough);
                return;
            }
            AddMoney(role, (int)MatType.MT_DIAMOND, -price);
            _fundBuyers.Add(role.Id);
            SendMoney(session, role);
        }

        // DailyActGrowthFundFetchNtf: once bought, a fund level the role has reached gives its rebate (rate percent of the
        // price, in gift money) once; the info is sent again.
        private void OnDailyActGrowthFundFetchNtf(Session session, MsgBody mb)
        {
            Role role = session.Role;
            if (role == null)
            {
                return;
            }
            int level = mb.GetValue<DailyActGrowthFundFetchNtf>(MsgNo.DailyActGrowthFundFetchNtf).level;
            DailyGrowthFundData row = _fundRows.Value.Find(r => r.level == level);
            if (row != null && _fundBuyers.Contains(role.Id) && level <= role.Info.level && Taken(role, "WelfareGrowthFund", 0).Add(level))
            {
                AddMoney(role, (int)CurrencyType.CT_GIFT, _misc.Value["growthfund_price"] * row.rate / 100);
                SendMoney(session, role);
            }
            OnDailyActGetGrowthFundInfoReq(session, mb);
        }

        // The draws (lucky draw and pray) cost gold (the server's own rule); draws is 1 or 5, at the MiscHash cost of
        // key + "one" or "five". Null when it is neither or the role has too little gold; else the rows drawn (each
        // row as likely), already in the role's bag.
        private List<int> Draw(Session session, Role role, List<LottoData> rows, string key, int draws)
        {
            if ((draws != 1 && draws != 5) || MoneyOf(role, (int)MoneyType.MtGold) < _misc.Value[key + (draws == 1 ? "one" : "five")])
            {
                return null;
            }
            AddMoney(role, (int)MoneyType.MtGold, -_misc.Value[key + (draws == 1 ? "one" : "five")]);
            List<int> ids = new List<int>();
            for (int i = 0; i < draws; i++)
            {
                LottoData row = rows[_random.Next(rows.Count)];
                GiveItem(session, role, row.item.param, row.item.val, row.is_bind);
                ids.Add(row.id);
            }
            SendMoney(session, role);
            return ids;
        }

        // DailyActGetLottoInfoReq -> the role's gold to draw with; no free draw.
        private void OnDailyActGetLottoInfoReq(Session session, MsgBody mb)
        {
            Role role = session.Role;
            if (role != null)
            {
                DailyActGetLottoInfoRes res = new DailyActGetLottoInfoRes();
                res.lotto_info = new DailyActLottoInfo();
                res.lotto_info.currency = (int)MoneyOf(role, (int)MoneyType.MtGold);
                Send(session, MsgNo.DailyActGetLottoInfoRes, res);
            }
        }

        // DailyActLottoReq -> the WelfareLotto (LottoHash) rows drawn, or none with MoneyUnenough.
        private void OnDailyActLottoReq(Session session, MsgBody mb)
        {
            Role role = session.Role;
            if (role != null)
            {
                DailyActLottoRes res = new DailyActLottoRes();
                List<int> ids = Draw(session, role, _lottoRows.Value, "lotto_expend_", mb.GetValue<DailyActLottoReq>(MsgNo.DailyActLottoReq).num);
                res.ids.AddRange(ids ?? new List<int>());
                Send(session, MsgNo.DailyActLottoRes, res, 0, ids == null ? (int)ErrorCode.MoneyUnenough : 0);
            }
        }

        // The mystical shop's goods bought by the role today (the shop starts again each day).
        private HashSet<int> MysteryBought(Role role)
        {
            return Taken(role, "WelfareShop " + DateTime.Today.ToString("yyyy-MM-dd"), 0);
        }

        // DailyActGetMysteryShopInfoReq -> every WelfareShop row, the ones bought today, and the seconds to the next day.
        private void OnDailyActGetMysteryShopInfoReq(Session session, MsgBody mb)
        {
            Role role = session.Role;
            if (role != null)
            {
                DailyActGetMysteryShopInfoRes res = new DailyActGetMysteryShopInfoRes();
                res.refresh_time = (int)(DateTime.Today.AddDays(1) - DateTime.Now).TotalSeconds;
                _mysteryRows.Value.ForEach(r => res.item_ids.Add(r.id));
                res.buy_ids.AddRange(MysteryBought(role));
                Send(session, MsgNo.DailyActGetMysteryShopInfoRes, res);
            }
        }

        // DailyActMysteryShopBuyReq: goods not bought today are bought once at their present price (price_trade) into the
        // bag -> DailyActMysteryShopBuyRes; with too little money the money comes back with MoneyUnenough.
        private void OnDailyActMysteryShopBuyReq(Session session, MsgBody mb)
        {
            Role role = session.Role;
            int id = mb.GetValue<DailyActMysteryShopBuyReq>(MsgNo.DailyActMysteryShopBuyReq).id;
            DailyMysteryShopData row = _mysteryRows.Value.Find(r => r.id == id);
            if (role == null || row == null || MysteryBought(role).Contains(id))
            {
                return;
            }
            if (MoneyOf(role, row.price_trade.type) < row.price_trade.val)
            {
                SendMoney(session, role, (int)ErrorCode.MoneyUnenough);
                return;
            }
            AddMoney(role, row.price_trade.type, -row.price_trade.val);
            MysteryBought(role).Add(id);
            GiveItem(session, role, row.item.param, row.item.val, row.is_bind);
            SendMoney(session, role);
            DailyActMysteryShopBuyRes res = new DailyActMysteryShopBuyRes();
            res.id = id;
            Send(session, MsgNo.DailyActMysteryShopBuyRes, res);
        }

        // PhaseActGetAttackInfoReq -> the fighting-compare gifts the role's fight power has reached.
        private void OnPhaseActGetAttackInfoReq(Session session, MsgBody mb)
        {
            Role role = session.Role;
            if (role != null)
            {
                PhaseActGetAttackInfoRes res = new PhaseActGetAttackInfoRes();
                res.attack_info = new PhaseActAttackInfo();
                res.attack_info.cond_fetch.AddRange(Reached(role, "WelfarePhase", _phaseRows.Value, 3, role.Attr.fight_power));
                Send(session, MsgNo.PhaseActGetAttackInfoRes, res);
            }
        }

        // PhaseActAttackFetchNtf: a fighting-compare gift the role's fight power has reached is taken once; the info is
        // sent again.
        private void OnPhaseActAttackFetchNtf(Session session, MsgBody mb)
        {
            Role role = session.Role;
            if (role != null)
            {
                int attack = mb.GetValue<PhaseActAttackFetchNtf>(MsgNo.PhaseActAttackFetchNtf).attack;
                Take(session, role, "WelfarePhase", _phaseRows.Value, 3, attack, role.Attr.fight_power);
                OnPhaseActGetAttackInfoReq(session, mb);
            }
        }

        // PhaseActGetDungeonInfoReq -> the survival-competition gifts the role's match score has reached.
        private void OnPhaseActGetDungeonInfoReq(Session session, MsgBody mb)
        {
            Role role = session.Role;
            if (role != null)
            {
                PhaseActGetDungeonInfoRes res = new PhaseActGetDungeonInfoRes();
                res.dungeon_info = new PhaseActDungeonInfo();
                res.dungeon_info.cond_fetch.AddRange(Reached(role, "WelfarePhase", _phaseRows.Value, (int)WelfareType.PhaseDungeon, role.Info.match_exp));
                Send(session, MsgNo.PhaseActGetDungeonInfoRes, res);
            }
        }

        // PhaseActDungeonFetchNtf: a survival-competition gift the role's match score has reached is taken once; the info
        // is sent again.
        private void OnPhaseActDungeonFetchNtf(Session session, MsgBody mb)
        {
            Role role = session.Role;
            if (role != null)
            {
                int score = mb.GetValue<PhaseActDungeonFetchNtf>(MsgNo.PhaseActDungeonFetchNtf).score;
                Take(session, role, "WelfarePhase", _phaseRows.Value, (int)WelfareType.PhaseDungeon, score, role.Info.match_exp);
                OnPhaseActGetDungeonInfoReq(session, mb);
            }
        }

        private int PraysOf(Role role)
        {
            int prays;
            return _prays.TryGetValue(role.Id, out prays) ? prays : 0;
        }

        // PhaseActGetPrayInfoReq -> the role's gold to pray with, its prays (the luck value), the seconds left of the
        // activity and the add-up gifts its prays have reached.
        private void OnPhaseActGetPrayInfoReq(Session session, MsgBody mb)
        {
            Role role = session.Role;
            if (role != null)
            {
                PhaseActGetPrayInfoRes res = new PhaseActGetPrayInfoRes();
                res.pray_info = new PhaseActPrayInfo();
                res.pray_info.currency = (int)MoneyOf(role, (int)MoneyType.MtGold);
                res.pray_info.count = PraysOf(role);
                res.pray_info.addup_award_refresh_time = Math.Max(0, (int)(_openedAt + OpeningActivity - DateTime.UtcNow).TotalSeconds);
                res.pray_info.cond_fetch.AddRange(Reached(role, "WelfarePhase", _phaseRows.Value, (int)WelfareType.PhaseLottery, res.pray_info.count));
                Send(session, MsgNo.PhaseActGetPrayInfoRes, res);
            }
        }

        // PhaseActPrayReq -> the PhasePray rows drawn, each pray adding one to the luck value, or none with MoneyUnenough.
        private void OnPhaseActPrayReq(Session session, MsgBody mb)
        {
            Role role = session.Role;
            if (role != null)
            {
                PhaseActPrayRes res = new PhaseActPrayRes();
                List<int> ids = Draw(session, role, _prayRows.Value, "pray_expend_", mb.GetValue<PhaseActPrayReq>(MsgNo.PhaseActPrayReq).num);
                res.ids.AddRange(ids ?? new List<int>());
                _prays[role.Id] = PraysOf(role) + res.ids.Count;
                Send(session, MsgNo.PhaseActPrayRes, res, 0, ids == null ? (int)ErrorCode.MoneyUnenough : 0);
            }
        }

        // PhaseActPrayFetchNtf: an add-up gift the role's prays have reached is taken once; the info is sent again.
        private void OnPhaseActPrayFetchNtf(Session session, MsgBody mb)
        {
            Role role = session.Role;
            if (role != null)
            {
                int num = mb.GetValue<PhaseActPrayFetchNtf>(MsgNo.PhaseActPrayFetchNtf).num;
                Take(session, role, "WelfarePhase", _phaseRows.Value, (int)WelfareType.PhaseLottery, num, PraysOf(role));
                OnPhaseActGetPrayInfoReq(session, mb);
            }
        }
    }
}
