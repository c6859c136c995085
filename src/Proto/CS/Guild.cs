// Protocol contracts (protobuf-net): guild.
using System.Collections.Generic;
using ProtoBuf;
using Lannono.Proto.Com;

namespace Lannono.Proto.CS
{
    /// <summary>
    /// build_timer and skill_timer have no initializer, so after decoding a message without tag 4
    /// or tag 5 they hold their type's own default.
    /// </summary>
    [ProtoContract]
    public class GuildGetRes
    {
        [ProtoMember(1)]
        public GuildInfo guild_info { get; set; }
        [ProtoMember(2)]
        public GuildMemberInfo self_member_info { get; set; }
        [ProtoMember(3)]
        public int member_count { get; set; }
        [ProtoMember(4)]
        public TypeVal build_timer { get; set; }
        [ProtoMember(5)]
        public TypeVal skill_timer { get; set; }
    }

    [ProtoContract]
    public class GuildExInfo
    {
        [ProtoMember(1)]
        public GuildInfo guild_info { get; set; }
        [ProtoMember(2)]
        public int member_count { get; set; }
    }

    /// <summary>
    /// Ids are written at tag 1, and an empty guild_ids list encodes to nothing.
    /// </summary>
    [ProtoContract]
    public class GuildListGetReq
    {
        [ProtoMember(1)]
        public List<ulong> guild_ids { get; set; } = new List<ulong>();
    }

    [ProtoContract]
    public class GuildListGetRes
    {
        [ProtoMember(1)]
        public List<GuildExInfo> guild_ex_infos { get; set; } = new List<GuildExInfo>();
    }

    /// <summary>
    /// This message carries no fields and encodes to zero bytes, like GuildCreateRes.
    /// </summary>
    [ProtoContract]
    public class GuildMemberGetReq
    {
    }

    [ProtoContract]
    public class GuildMemberGetRes
    {
        [ProtoMember(1)]
        public List<GuildMemberInfo> guild_member_infos { get; set; } = new List<GuildMemberInfo>();
        [ProtoMember(2)]
        public int member_count { get; set; }
        /// <summary>
        /// online_member_count and online_member_ids are separate fields, and nothing here keeps
        /// the count equal to the list length. The same holds for member_count and
        /// guild_member_infos, so code that uses both of a pair should not assume they agree.
        /// </summary>
        [ProtoMember(3)]
        public int online_member_count { get; set; }
        [ProtoMember(4)]
        public List<ulong> online_member_ids { get; set; } = new List<ulong>();
    }

    [ProtoContract]
    public class GuildCreateReq
    {
        /// <summary>
        /// Both strings default to empty, so a request missing either field reads that field as an
        /// empty string rather than null.
        /// </summary>
        [ProtoMember(1)]
        public string guild_name { get; set; } = "";
        [ProtoMember(2)]
        public string chair_man { get; set; } = "";
    }

    [ProtoContract]
    public class GuildCreateRes
    {
    }

    [ProtoContract]
    public class GuildEnrollReq
    {
        [ProtoMember(1)]
        public ulong guild_id { get; set; }
    }

    [ProtoContract]
    public class GuildEnrollRes
    {
        [ProtoMember(1)]
        public ulong guild_id { get; set; }
        [ProtoMember(2)]
        public bool auto_agree { get; set; }
    }

    [ProtoContract]
    public class GuildEnrollListGetRes
    {
        [ProtoMember(1)]
        public List<ulong> enroll_ids { get; set; } = new List<ulong>();
        [ProtoMember(2)]
        public bool auto_agree { get; set; }
    }

    [ProtoContract]
    public class GuildApprovalReq
    {
        [ProtoMember(1)]
        public ulong enroll_role_id { get; set; }
        [ProtoMember(2)]
        public bool is_agree { get; set; }
    }

    [ProtoContract]
    public class GuildApprovalRes
    {
        /// <summary>
        /// This field has the same tag and ulong type as GuildApprovalReq.enroll_role_id.
        /// </summary>
        [ProtoMember(1)]
        public ulong enroll_role_id { get; set; }
    }

    [ProtoContract]
    public class GuildApprovalTrap
    {
        [ProtoMember(1)]
        public ulong guild_id { get; set; }
        [ProtoMember(2)]
        public bool agree { get; set; }
    }

    [ProtoContract]
    public class GuildAutoAgreeSetReq
    {
        [ProtoMember(1)]
        public bool auto_agree { get; set; }
    }

    /// <summary>
    /// This is the same single bool at tag 1 as GuildAutoAgreeSetReq, so both messages encode
    /// identically for the same value.
    /// </summary>
    [ProtoContract]
    public class GuildAutoAgreeSetRes
    {
        [ProtoMember(1)]
        public bool auto_agree { get; set; }
    }

    [ProtoContract]
    public class GuildKickoffReq
    {
        [ProtoMember(1)]
        public ulong kickoffed_role_id { get; set; }
    }

    [ProtoContract]
    public class GuildKickoffRes
    {
        [ProtoMember(1)]
        public ulong kickoffed_role_id { get; set; }
    }

    [ProtoContract]
    public class GuildOfficialAppointReq
    {
        [ProtoMember(1)]
        public ulong target_role_id { get; set; }
        [ProtoMember(2)]
        public int official { get; set; }
    }

    /// <summary>
    /// The layout is identical to GuildOfficialAppointReq (a ulong at tag 1, an int at tag 2).
    /// official is a plain int, so any number is carried whether or not GuildOfficial names it.
    /// </summary>
    [ProtoContract]
    public class GuildOfficialAppointRes
    {
        [ProtoMember(1)]
        public ulong target_role_id { get; set; }
        [ProtoMember(2)]
        public int official { get; set; }
    }

    [ProtoContract]
    public class GuildNoticePublishNtf
    {
        [ProtoMember(1)]
        public string notice { get; set; } = "";
    }

    [ProtoContract]
    public class GuildBuildUpLevelReq
    {
        [ProtoMember(1)]
        public int idx { get; set; }
    }

    /// <summary>
    /// This is GuildBuildUpLevelReq plus point at tag 2. Decoding these bytes as
    /// GuildBuildUpLevelReq would read idx and skip point, because protobuf skips unknown tags.
    /// </summary>
    [ProtoContract]
    public class GuildBuildUpLevelImmReq
    {
        [ProtoMember(1)]
        public int idx { get; set; }
        [ProtoMember(2)]
        public int point { get; set; }
    }

    /// <summary>
    /// The tag layout matches GuildSkillUpLevelRes, with idx in place of skillid, so the two are
    /// told apart only by message type.
    /// </summary>
    [ProtoContract]
    public class GuildBuildUpLevelRes
    {
        [ProtoMember(1)]
        public int idx { get; set; }
        [ProtoMember(2)]
        public int sec { get; set; }
    }

    [ProtoContract]
    public class GuildBuildUpLevelNtf
    {
        [ProtoMember(1)]
        public int idx { get; set; }
        [ProtoMember(2)]
        public int level { get; set; }
    }

    [ProtoContract]
    public class GuildSkillUpLevelReq
    {
        [ProtoMember(1)]
        public int skillid { get; set; }
    }

    /// <summary>
    /// This mirrors GuildBuildUpLevelImmReq with skillid in place of idx: an int at tag 1 and an
    /// int point at tag 2.
    /// </summary>
    [ProtoContract]
    public class GuildSkillUpLevelImmReq
    {
        [ProtoMember(1)]
        public int skillid { get; set; }
        [ProtoMember(2)]
        public int point { get; set; }
    }

    [ProtoContract]
    public class GuildSkillUpLevelRes
    {
        [ProtoMember(1)]
        public int skillid { get; set; }
        [ProtoMember(2)]
        public int sec { get; set; }
    }

    /// <summary>
    /// This notice and GuildBuildUpLevelNtf share the same layout of an int at tag 1 and an int at
    /// tag 2.
    /// </summary>
    [ProtoContract]
    public class GuildSkillUpLevelNtf
    {
        [ProtoMember(1)]
        public int skillid { get; set; }
        [ProtoMember(2)]
        public int level { get; set; }
    }

    [ProtoContract]
    public class GuildGetAwardReq
    {
        [ProtoMember(1)]
        public int idx { get; set; }
    }

    [ProtoContract]
    public class GuildGetAwardRes
    {
        [ProtoMember(1)]
        public int idx { get; set; }
    }

    [ProtoContract]
    public class GuildQuestSubmitReq
    {
        [ProtoMember(1)]
        public int quest_id { get; set; }
        [ProtoMember(2)]
        public int item_id { get; set; }
        [ProtoMember(3)]
        public int count { get; set; }
    }

    [ProtoContract]
    public class GuildQuestSubmitRes
    {
        [ProtoMember(1)]
        public int next_quest_id { get; set; }
    }

    [ProtoContract]
    public class GuildShopBuyReq
    {
        [ProtoMember(1)]
        public int shop_id { get; set; }
        [ProtoMember(2)]
        public int goods_data_idx { get; set; }
        [ProtoMember(3)]
        public int count { get; set; }
    }

    /// <summary>
    /// This repeats GuildShopBuyReq's three ints at the same tags, so the bytes of either decode as
    /// the other.
    /// </summary>
    [ProtoContract]
    public class GuildShopBuyRes
    {
        [ProtoMember(1)]
        public int shop_id { get; set; }
        [ProtoMember(2)]
        public int goods_data_idx { get; set; }
        [ProtoMember(3)]
        public int count { get; set; }
    }

    [ProtoContract]
    public class GuildInfoTrap
    {
        [ProtoMember(1)]
        public GuildInfo guild_info { get; set; }
    }

    [ProtoContract]
    public class GuildEventTrap
    {
        [ProtoMember(1)]
        public GuildEvent guild_event { get; set; }
    }

    /// <summary>
    /// role_ids starts empty, so a request built without adding ids sends no field 1 at all.
    /// </summary>
    [ProtoContract]
    public class GuildNameGetReq
    {
        [ProtoMember(1)]
        public List<ulong> role_ids { get; set; } = new List<ulong>();
    }

    public enum GuildEventType
    {
        /// <summary>
        /// Values run 1 to 7 with no member for 0, so a default GuildEventType matches no named
        /// case.
        /// </summary>
        GuildEventMembeIn = 1,
        GuildEventMembeOut = 2,
        GuildEventMemberOp = 3,
        GuildEventBuildUpOn = 4,
        GuildEventBuildUpOk = 5,
        GuildEventSkillUpOn = 6,
        GuildEventSkillUpOk = 7,
    }

    public enum GuildMember
    {
        /// <summary>
        /// (GuildOfficial)GuildMember.CHAIRMAN is Chairman.
        /// </summary>
        CHAIRMAN = 1,
    }

    // A smaller number is a higher office, as every guild screen compares them (AttrDefine.GUILD_OFFICE
    // too); GuildOfficialPosition, GuildPost and GuildMember use the same numbers.
    public enum GuildOfficial
    {
        /// <summary>
        /// Chairman 1 outranks Elder 3, so a check such as official &lt;= Elder admits Chairman,
        /// ViceChairman and Elder but not Member 4.
        /// </summary>
        Chairman = 1,
        ViceChairman = 2,
        Elder = 3,
        Member = 4,
    }

    public enum GuildOfficialPosition
    {
        /// <summary>
        /// This is 3, the number GuildOfficial gives Elder.
        /// </summary>
        GUILD_OFFICIAL_ELDER = 3,
    }

    public enum GuildPost
    {
        /// <summary>
        /// This is 4, the number GuildOfficial gives Member.
        /// </summary>
        PRIVATES = 4,
    }
}
