// Protocol contracts (protobuf-net): login, server list and role creation.
using System.Collections.Generic;
using ProtoBuf;
using Lannono.Proto.Com;

namespace Lannono.Proto.CS
{
    /// <summary>
    /// Each string starts as "" rather than null, so a request built without setting one still
    /// serializes and can be read with no null check.
    /// </summary>
    [ProtoContract]
    public class LoginReq
    {
        [ProtoMember(1)]
        public string account { get; set; } = "";
        [ProtoMember(2)]
        public string appid { get; set; } = "";
        [ProtoMember(3)]
        public string gameid { get; set; } = "";
        [ProtoMember(4)]
        public string logintime { get; set; } = "";
        [ProtoMember(5)]
        public string sign { get; set; } = "";
        [ProtoMember(6)]
        public string patch_version { get; set; } = "";
    }

    [ProtoContract]
    public class LoginRes
    {
        [ProtoMember(1)]
        public int active_role_id { get; set; }
    }

    [ProtoContract]
    public class LoginEnterReq
    {
        [ProtoMember(1)]
        public ulong active_role_id { get; set; }
    }

    [ProtoContract]
    public class LoginEnterRes
    {
        [ProtoMember(1)]
        public uint serv_time_secs { get; set; }
        [ProtoMember(2)]
        public uint serv_time_millisecs { get; set; }
    }

    [ProtoContract]
    public class LoginReConnectReq
    {
        [ProtoMember(1)]
        public string account { get; set; } = "";
        [ProtoMember(2)]
        public ulong roleid { get; set; }
        [ProtoMember(3)]
        public int uin { get; set; }
    }

    [ProtoContract]
    public class LoginReConnectRes
    {
        [ProtoMember(1)]
        public int re { get; set; }
    }

    /// <summary>
    /// Declares no members, so it serializes to zero bytes and its meaning comes only from its
    /// message type.
    /// </summary>
    [ProtoContract]
    public class LoginListReq
    {
    }

    [ProtoContract]
    public class LoginListRes
    {
        [ProtoMember(1)]
        public List<LoginRoleInfo> login_role_infos { get; set; } = new List<LoginRoleInfo>();
        [ProtoMember(2)]
        public ulong active_role_id { get; set; }
    }

    /// <summary>
    /// Used both in LoginListRes, which lists entries, and in RoleCreateReq, which sends one; the
    /// same tags serve both.
    /// </summary>
    [ProtoContract]
    public class LoginRoleInfo
    {
        [ProtoMember(1)]
        public ulong id { get; set; }
        [ProtoMember(2)]
        public string name { get; set; } = "";
        [ProtoMember(3)]
        public int classes { get; set; }
        [ProtoMember(4)]
        public int gender { get; set; }
        [ProtoMember(5)]
        public int hair { get; set; }
        [ProtoMember(6)]
        public int level { get; set; }
        /// <summary>
        /// Empty by default, so a role with no entries sends nothing under tag 7 and reads back as
        /// an empty list, not null.
        /// </summary>
        [ProtoMember(7)]
        public List<EquipPosLevel> equip_pos_ids { get; set; } = new List<EquipPosLevel>();
    }

    [ProtoContract]
    public class AntiAddictionRegisterReq
    {
        [ProtoMember(1)]
        public string name { get; set; } = "";
        [ProtoMember(2)]
        public string identification { get; set; } = "";
    }

    [ProtoContract]
    public class AntiAddctionInfoRes
    {
        [ProtoMember(1)]
        public bool is_adult { get; set; }
        [ProtoMember(2)]
        public bool registered { get; set; }
        [ProtoMember(3)]
        public int online_time { get; set; }
    }

    [ProtoContract]
    public class RoleCreateReq
    {
        /// <summary>
        /// Nested message with no initializer, so it stays null until assigned; protobuf-net writes
        /// nothing for a null member.
        /// </summary>
        [ProtoMember(1)]
        public LoginRoleInfo login_role_info { get; set; }
    }

    [ProtoContract]
    public class RoleRandNameReq
    {
        [ProtoMember(1)]
        public int gender { get; set; }
    }

    [ProtoContract]
    public class RoleRandNameRes
    {
        [ProtoMember(1)]
        public string rand_name { get; set; } = "";
    }

    [ProtoContract]
    public class ServerGetReq
    {
        [ProtoMember(1)]
        public uint uin { get; set; }
        [ProtoMember(2)]
        public string server_list_version { get; set; } = "";
        [ProtoMember(3)]
        public int client_version { get; set; }
    }

    /// <summary>
    /// Four lists, each empty by default. cur_server_id is a separate int that nothing here checks
    /// against server_datas.
    /// </summary>
    [ProtoContract]
    public class ServerGetRes
    {
        [ProtoMember(1)]
        public int cur_server_id { get; set; }
        [ProtoMember(2)]
        public List<ServerDataGroup> server_data_groups { get; set; } = new List<ServerDataGroup>();
        [ProtoMember(3)]
        public List<ServerInfo> server_infos { get; set; } = new List<ServerInfo>();
        [ProtoMember(4)]
        public List<ServerRoleInfo> server_role_infos { get; set; } = new List<ServerRoleInfo>();
    }

    /// <summary>
    /// Pairs a group_name with its ServerData entries; the list is empty, not null, on a new
    /// instance.
    /// </summary>
    [ProtoContract]
    public class ServerDataGroup
    {
        [ProtoMember(1)]
        public string group_name { get; set; } = "";
        [ProtoMember(2)]
        public List<ServerData> server_datas { get; set; } = new List<ServerData>();
    }

    [ProtoContract]
    public class ServerData
    {
        [ProtoMember(1)]
        public int id { get; set; }
        [ProtoMember(2)]
        public string name { get; set; } = "";
        /// <summary>
        /// Backing field for status. It is kept private so every write goes through the setter that
        /// raises statusSpecified.
        /// </summary>
        private int _status;
        /// <summary>
        /// Any assignment sets statusSpecified to true, including the one protobuf-net makes when
        /// tag 3 is present in the data, and nothing here sets it back.
        /// </summary>
        [ProtoMember(3)]
        public int status { get { return _status; } set { _status = value; statusSpecified = true; } }
        /// <summary>
        /// Has no ProtoMember, so it is not a field of its own. protobuf-net takes a public bool
        /// named after a member plus Specified as that member's presence flag, so a new ServerData
        /// whose status was never set omits tag 3.
        /// </summary>
        public bool statusSpecified { get; set; }
        [ProtoMember(4)]
        public bool is_gated_domain { get; set; }
        [ProtoMember(5)]
        public bool is_recommend { get; set; }
        [ProtoMember(6)]
        public bool is_updated_domain { get; set; }
        [ProtoMember(7)]
        public string updated_host { get; set; } = "";
        [ProtoMember(8)]
        public string gated_host { get; set; } = "";
        [ProtoMember(9)]
        public int gated_port { get; set; }
    }

    /// <summary>
    /// Declares no members, so protobuf-net maps each entry to an empty object and skips whatever
    /// fields the data holds for it; ServerRoleInfo below is the same.
    /// </summary>
    [ProtoContract]
    public class ServerInfo
    {
    }

    [ProtoContract]
    public class ServerRoleInfo
    {
    }
}
