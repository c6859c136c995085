// Protocol contracts (protobuf-net): guild.
using System.Collections.Generic;
using ProtoBuf;

namespace Lannono.Proto.Com
{
    /// <summary>
    /// Describes guilds on the wire. GuildInfo gathers one guild's settings, level lists, two
    /// GuildTimer snapshots and a GuildEvent log into a single message. GuildMemberInfo describes
    /// one member separately, keyed by a ulong id.
    /// </summary>
    [ProtoContract]
    public class GuildInfo
    {
        [ProtoMember(1)]
        public ulong id { get; set; }
        [ProtoMember(2)]
        public string name { get; set; } = "";
        [ProtoMember(3)]
        public string chair_man { get; set; } = "";
        [ProtoMember(4)]
        public int level { get; set; }
        [ProtoMember(5)]
        public int money { get; set; }
        [ProtoMember(6)]
        public string notice { get; set; } = "";
        [ProtoMember(7)]
        public bool auto_agree { get; set; }
        [ProtoMember(8)]
        public int quest_count { get; set; }
        /// <summary>
        /// Without IsPacked, protobuf-net writes each int as its own tagged element. An empty list
        /// writes nothing and reads back empty.
        /// </summary>
        [ProtoMember(9)]
        public List<int> build_levels { get; set; } = new List<int>();
        [ProtoMember(10)]
        public List<int> skill_levels { get; set; } = new List<int>();
        /// <summary>
        /// Null when absent. skill_timer has the same shape, so both share GuildTimer with an int
        /// idx and an int time.
        /// </summary>
        [ProtoMember(11)]
        public GuildTimer build_timer { get; set; }
        [ProtoMember(12)]
        public GuildTimer skill_timer { get; set; }
        /// <summary>
        /// The event log, sent in full with the guild. Each GuildEvent is its own embedded message.
        /// </summary>
        [ProtoMember(13)]
        public List<GuildEvent> events { get; set; } = new List<GuildEvent>();
    }

    [ProtoContract]
    public class GuildTimer
    {
        [ProtoMember(1)]
        public int idx { get; set; }
        [ProtoMember(2)]
        public int time { get; set; }
    }

    [ProtoContract]
    public class GuildMemberInfo
    {
        [ProtoMember(1)]
        public ulong id { get; set; }
        [ProtoMember(2)]
        public int official { get; set; }
        [ProtoMember(3)]
        public int week_contribution { get; set; }
        [ProtoMember(4)]
        public int total_contribution { get; set; }
    }

    [ProtoContract]
    public class GuildEvent
    {
        [ProtoMember(1)]
        public uint optype { get; set; }
        /// <summary>
        /// oper and target are ulong, the same width as GuildMemberInfo.id.
        /// </summary>
        [ProtoMember(2)]
        public ulong oper { get; set; }
        [ProtoMember(3)]
        public ulong target { get; set; }
        [ProtoMember(4)]
        public uint param { get; set; }
        /// <summary>
        /// A signed long here, while GuildTimer.time is an int.
        /// </summary>
        [ProtoMember(5)]
        public long time { get; set; }
    }
}
