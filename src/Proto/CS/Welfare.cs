// Protocol contracts (protobuf-net): daily and phase activities.
using System.Collections.Generic;
using ProtoBuf;
using Lannono.Proto.Com;

namespace Lannono.Proto.CS
{
    /// <summary>
    /// Messages for daily and phase reward activities. Most activities follow one shape: an Info
    /// class holding a List of CondFetch, a Get…InfoRes wrapping that Info under tag 1, and a
    /// …FetchNtf carrying a single int such as a date, level, score or count. CondFetch pairs an
    /// int condition with an is_fetch flag, so one list reports every threshold together with
    /// whether it has been claimed. Wrapper responses leave their Info null when the field is
    /// absent, while every list starts empty and never arrives as null. Lotto and pray also have
    /// request/response pairs that send an int count and receive a list of int ids.
    /// </summary>
    [ProtoContract]
    public class DailyActSignInInfo
    {
        /// <summary>
        /// Two separate CondFetch lists travel under tags 1 and 2. Their entries are independent,
        /// and either list may be empty.
        /// </summary>
        [ProtoMember(1)]
        public List<CondFetch> mondays { get; set; } = new List<CondFetch>();
        [ProtoMember(2)]
        public List<CondFetch> add_up_days { get; set; } = new List<CondFetch>();
    }

    [ProtoContract]
    public class DailyActGetSignInInfoRes
    {
        /// <summary>
        /// Null when the sender omits it. month_days arrives beside it rather than inside it, so
        /// readers take them from the same response.
        /// </summary>
        [ProtoMember(1)]
        public DailyActSignInInfo signin_info { get; set; }
        [ProtoMember(2)]
        public int month_days { get; set; }
    }

    [ProtoContract]
    public class DailyActSignInEveryDayFetchNtf
    {
        /// <summary>
        /// A single int; this class does not fix how the date is packed into it.
        /// DailyActSignInAddUpFetchNtf uses the identical layout.
        /// </summary>
        [ProtoMember(1)]
        public int date { get; set; }
    }

    [ProtoContract]
    public class DailyActSignInAddUpFetchNtf
    {
        [ProtoMember(1)]
        public int date { get; set; }
    }

    [ProtoContract]
    public class DailyActSevenDayInfo
    {
        /// <summary>
        /// A plain int, not typed as any enum. A zero state is not written on the wire, so absent
        /// and 0 read the same.
        /// </summary>
        [ProtoMember(1)]
        public int state { get; set; }
        [ProtoMember(2)]
        public List<CondFetch> dates { get; set; } = new List<CondFetch>();
    }

    [ProtoContract]
    public class DailyActGetSevenDayInfoRes
    {
        [ProtoMember(1)]
        public DailyActSevenDayInfo seven_day_info { get; set; }
    }

    [ProtoContract]
    public class DailyActSevenDaysFetchNtf
    {
        [ProtoMember(1)]
        public int date { get; set; }
    }

    [ProtoContract]
    public class DailyActOnlineInfo
    {
        /// <summary>
        /// An int running total beside the times list. The two are sent together, so the client can
        /// compare progress with each threshold in one message.
        /// </summary>
        [ProtoMember(1)]
        public int add_up_time { get; set; }
        [ProtoMember(2)]
        public List<CondFetch> times { get; set; } = new List<CondFetch>();
    }

    [ProtoContract]
    public class DailyActGetOnlineInfoRes
    {
        [ProtoMember(1)]
        public DailyActOnlineInfo online_info { get; set; }
    }

    [ProtoContract]
    public class DailyActOnlineFetchNtf
    {
        /// <summary>
        /// Same one-int layout as the other fetch notices, but the field is named second.
        /// </summary>
        [ProtoMember(1)]
        public int second { get; set; }
    }

    [ProtoContract]
    public class DailyActLevelInfo
    {
        [ProtoMember(1)]
        public List<CondFetch> levels { get; set; } = new List<CondFetch>();
    }

    [ProtoContract]
    public class DailyActGetLevelInfoRes
    {
        [ProtoMember(1)]
        public DailyActLevelInfo level_info { get; set; }
    }

    [ProtoContract]
    public class DailyActLevelFetchNtf
    {
        [ProtoMember(1)]
        public int level { get; set; }
    }

    [ProtoContract]
    public class DailyActGrowthFundInfo
    {
        [ProtoMember(1)]
        public int state { get; set; }
        [ProtoMember(2)]
        public List<CondFetch> cond_fetch { get; set; } = new List<CondFetch>();
    }

    [ProtoContract]
    public class DailyActGetGrowthFundInfoRes
    {
        [ProtoMember(1)]
        public DailyActGrowthFundInfo growth_fund_info { get; set; }
    }

    [ProtoContract]
    public class DailyActGrowthFundFetchNtf
    {
        [ProtoMember(1)]
        public int level { get; set; }
    }

    /// <summary>
    /// No members, so it serializes to zero bytes, as does DailyActGetRechargeInfoRes. A new field
    /// would need tag 1.
    /// </summary>
    [ProtoContract]
    public class DailyActRechargeInfo
    {
    }

    [ProtoContract]
    public class DailyActGetRechargeInfoRes
    {
    }

    [ProtoContract]
    public class DailyActRechargeFetchNtf
    {
        [ProtoMember(1)]
        public int num { get; set; }
    }

    [ProtoContract]
    public class DailyActLottoInfo
    {
        /// <summary>
        /// Default false is omitted on the wire, so a receiver that reads nothing here gets false.
        /// </summary>
        [ProtoMember(1)]
        public bool is_free { get; set; }
        [ProtoMember(2)]
        public int currency { get; set; }
        /// <summary>
        /// A float, which protobuf encodes as fixed 32 bits rather than as a varint like the int
        /// fields around it.
        /// </summary>
        [ProtoMember(3)]
        public float refresh_time { get; set; }
    }

    [ProtoContract]
    public class DailyActGetLottoInfoRes
    {
        [ProtoMember(1)]
        public DailyActLottoInfo lotto_info { get; set; }
    }

    [ProtoContract]
    public class DailyActLottoReq
    {
        /// <summary>
        /// Only a count is sent. DailyActLottoRes returns a list of ids, and these classes do not
        /// tie its length to this num.
        /// </summary>
        [ProtoMember(1)]
        public int num { get; set; }
    }

    [ProtoContract]
    public class DailyActLottoRes
    {
        /// <summary>
        /// Filled by protobuf-net appending to this empty list. With no ids sent it stays empty
        /// rather than null.
        /// </summary>
        [ProtoMember(1)]
        public List<int> ids { get; set; } = new List<int>();
    }

    [ProtoContract]
    public class DailyActGetMysteryShopInfoRes
    {
        /// <summary>
        /// An int here, while DailyActLottoInfo.refresh_time is a float.
        /// </summary>
        [ProtoMember(1)]
        public int refresh_time { get; set; }
        /// <summary>
        /// item_ids and buy_ids are two independent int lists. Nothing in the class keeps buy_ids a
        /// subset of item_ids or checks for duplicates.
        /// </summary>
        [ProtoMember(2)]
        public List<int> item_ids { get; set; } = new List<int>();
        [ProtoMember(3)]
        public List<int> buy_ids { get; set; } = new List<int>();
    }

    [ProtoContract]
    public class DailyActMysteryShopBuyReq
    {
        /// <summary>
        /// The response echoes the same single int id under the same tag.
        /// </summary>
        [ProtoMember(1)]
        public int id { get; set; }
    }

    [ProtoContract]
    public class DailyActMysteryShopBuyRes
    {
        [ProtoMember(1)]
        public int id { get; set; }
    }

    [ProtoContract]
    public class PhaseActGetInfoRes
    {
        [ProtoMember(1)]
        public int state { get; set; }
        /// <summary>
        /// An int, like state. Both are omitted on the wire when zero.
        /// </summary>
        [ProtoMember(2)]
        public int end_time { get; set; }
    }

    [ProtoContract]
    public class PhaseActLevelInfo
    {
        /// <summary>
        /// PhaseActAttackInfo and PhaseActDungeonInfo below have this same single-list layout at
        /// tag 1.
        /// </summary>
        [ProtoMember(1)]
        public List<CondFetch> cond_fetch { get; set; } = new List<CondFetch>();
    }

    [ProtoContract]
    public class PhaseActGetLevelInfoRes
    {
        [ProtoMember(1)]
        public PhaseActLevelInfo level_info { get; set; }
    }

    [ProtoContract]
    public class PhaseActLevelFetchNtf
    {
        [ProtoMember(1)]
        public int level { get; set; }
    }

    [ProtoContract]
    public class PhaseActAttackInfo
    {
        [ProtoMember(1)]
        public List<CondFetch> cond_fetch { get; set; } = new List<CondFetch>();
    }

    [ProtoContract]
    public class PhaseActGetAttackInfoRes
    {
        [ProtoMember(1)]
        public PhaseActAttackInfo attack_info { get; set; }
    }

    [ProtoContract]
    public class PhaseActAttackFetchNtf
    {
        [ProtoMember(1)]
        public int attack { get; set; }
    }

    [ProtoContract]
    public class PhaseActDungeonInfo
    {
        [ProtoMember(1)]
        public List<CondFetch> cond_fetch { get; set; } = new List<CondFetch>();
    }

    [ProtoContract]
    public class PhaseActGetDungeonInfoRes
    {
        [ProtoMember(1)]
        public PhaseActDungeonInfo dungeon_info { get; set; }
    }

    [ProtoContract]
    public class PhaseActDungeonFetchNtf
    {
        [ProtoMember(1)]
        public int score { get; set; }
    }

    [ProtoContract]
    public class PhaseActPrayInfo
    {
        /// <summary>
        /// The only Info class here that sends counters beside its CondFetch list. Tags 1 to 3 are
        /// ints and the list is tag 4.
        /// </summary>
        [ProtoMember(1)]
        public int currency { get; set; }
        [ProtoMember(2)]
        public int count { get; set; }
        [ProtoMember(3)]
        public int addup_award_refresh_time { get; set; }
        [ProtoMember(4)]
        public List<CondFetch> cond_fetch { get; set; } = new List<CondFetch>();
    }

    [ProtoContract]
    public class PhaseActGetPrayInfoRes
    {
        [ProtoMember(1)]
        public PhaseActPrayInfo pray_info { get; set; }
    }

    [ProtoContract]
    public class PhaseActPrayFetchNtf
    {
        [ProtoMember(1)]
        public int num { get; set; }
    }

    [ProtoContract]
    public class PhaseActPrayReq
    {
        /// <summary>
        /// Mirrors DailyActLottoReq. An int count goes out and PhaseActPrayRes returns the ids
        /// list.
        /// </summary>
        [ProtoMember(1)]
        public int num { get; set; }
    }

    [ProtoContract]
    public class PhaseActPrayRes
    {
        [ProtoMember(1)]
        public List<int> ids { get; set; } = new List<int>();
    }
}
