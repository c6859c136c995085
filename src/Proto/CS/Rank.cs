// Protocol contracts (protobuf-net): ranking.
using System.Collections.Generic;
using ProtoBuf;
using Lannono.Proto.Com;

namespace Lannono.Proto.CS
{
    [ProtoContract]
    public class RankFetchReq
    {
        [ProtoMember(1)]
        public RankType type { get; set; }
        [ProtoMember(2)]
        public uint beg_pos { get; set; }
        [ProtoMember(3)]
        public uint count { get; set; }
    }

    [ProtoContract]
    public class RankFetchRes
    {
        [ProtoMember(1)]
        public RankType type { get; set; }
        [ProtoMember(2)]
        public List<RankItem> rank_items { get; set; } = new List<RankItem>();
    }

    [ProtoContract]
    public class RankFetchSelfReq
    {
        [ProtoMember(1)]
        public RankType type { get; set; }
    }

    [ProtoContract]
    public class RankFetchSelfRes
    {
        [ProtoMember(1)]
        public int rank { get; set; }
    }

    // CsRankSilver..approvalNum is one contiguous run (Logic RankMgr walks it); the rank tabs ask
    // for types 1, 2, ...; RANK_EXP..RANK_CAPTAINLV are the medal ranks 1..3.
    public enum RankType
    {
        CsRankSilver = 1,
        RANK_EXP = 1,
        RANK_FIGHT = 2,
        RANK_CAPTAINLV = 3,
        Guild = 4,
        contributionNum = 5,
        approvalNum = 6,
    }
}
