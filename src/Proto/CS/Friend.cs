// Protocol contracts (protobuf-net): friends and social info.
using System.Collections.Generic;
using ProtoBuf;
using Lannono.Proto.Com;

namespace Lannono.Proto.CS
{
    [ProtoContract]
    public class FriendListReq
    {
        [ProtoMember(1)]
        public int friend_type { get; set; }
    }

    [ProtoContract]
    public class FriendListRes
    {
        [ProtoMember(1)]
        public int friend_type { get; set; }
        /// <summary>
        /// role_ids starts empty, so a reply without field 2 decodes to zero ids rather than null.
        /// </summary>
        [ProtoMember(2)]
        public List<ulong> role_ids { get; set; } = new List<ulong>();
    }

    [ProtoContract]
    public class FriendAddNtf
    {
        [ProtoMember(1)]
        public ulong role_id { get; set; }
    }

    [ProtoContract]
    public class FriendAddTrap
    {
        [ProtoMember(1)]
        public ulong apply_role_id { get; set; }
    }

    [ProtoContract]
    public class FriendBeAddNtf
    {
        [ProtoMember(1)]
        public ulong apply_role_id { get; set; }
        [ProtoMember(2)]
        public bool is_agree { get; set; }
    }

    [ProtoContract]
    public class FriendBeAddTrap
    {
        [ProtoMember(1)]
        public ulong be_add_role_id { get; set; }
        [ProtoMember(2)]
        public bool is_agree { get; set; }
    }

    [ProtoContract]
    public class FriendRemoveNtf
    {
        /// <summary>
        /// type is a plain int rather than FriendType, so any number passes through without being
        /// checked against the enum.
        /// </summary>
        [ProtoMember(1)]
        public int type { get; set; }
        [ProtoMember(2)]
        public ulong role_id { get; set; }
    }

    [ProtoContract]
    public class FriendPullBlackNtf
    {
        [ProtoMember(1)]
        public ulong role_id { get; set; }
    }

    /// <summary>
    /// Duplicate ids in role_ids are sent as given; the list does nothing to remove them.
    /// </summary>
    [ProtoContract]
    public class SocialInfoGetReq
    {
        [ProtoMember(1)]
        public List<ulong> role_ids { get; set; } = new List<ulong>();
    }

    [ProtoContract]
    public class SocialInfoGetRes
    {
        [ProtoMember(1)]
        public List<SocialInfo> social_infos { get; set; } = new List<SocialInfo>();
    }

    [ProtoContract]
    public class SocialMappingIdReq
    {
        [ProtoMember(1)]
        public int type { get; set; }
        /// <summary>
        /// name defaults to an empty string, so a message without field 2 reads as empty rather
        /// than null.
        /// </summary>
        [ProtoMember(2)]
        public string name { get; set; } = "";
    }

    [ProtoContract]
    public class SocialMappingIdRes
    {
        [ProtoMember(1)]
        public ulong id { get; set; }
    }

    // One value per list: the names the UI and the logic give one list (friends, applications, blacklist,
    // recent contacts, recent team mates) carry the same value, as the server keeps one list of each.
    public enum FriendType
    {
        /// <summary>
        /// Friend, FRIEND_TYPE_FRIEND, Fd_Friend and ADD_FRIEND are all 1, so a switch may use only
        /// one of them as a case label.
        /// </summary>
        Friend = 1,
        Apply = 2,
        Black = 3,
        Recent = 4,
        FRIEND_TYPE_FRIEND = 1,
        FRIEND_TYPE_APPLY = 2,
        /// <summary>
        /// FRIEND_TYPE_TEAM and RECENT_TEAM share 5. ADD_ENEMY 6 and ALL 7 are the only values with
        /// a single name.
        /// </summary>
        FRIEND_TYPE_TEAM = 5,
        FRIEND_BLACKLIST = 3,
        Fd_Friend = 1,
        ADD_FRIEND = 1,
        ADD_ENEMY = 6,
        RECENT_TALK = 4,
        RECENT_TEAM = 5,
        RECEIVE_APPLY = 2,
        ADD_BLACK = 3,
        EnemyBlacklist = 3,
        /// <summary>
        /// ALL is 7, but the values are plain numbers, not bits (3 and 5 are members too), so ALL
        /// should not be read as an OR of the other values.
        /// </summary>
        ALL = 7,
    }

    public enum SocialIdType
    {
        ROLE_NAME = 1,
    }
}
