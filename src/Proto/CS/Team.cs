// Protocol contracts (protobuf-net): team.
using System.Collections.Generic;
using ProtoBuf;
using Lannono.Proto.Com;

namespace Lannono.Proto.CS
{
    /// <summary>
    /// Team ids are int, while captain_id and member ids are ulong, so team and role ids cannot be
    /// mixed without a cast.
    /// </summary>
    [ProtoContract]
    public class TeamInfo
    {
        [ProtoMember(1)]
        public int id { get; set; }
        [ProtoMember(2)]
        public string name { get; set; } = "";
        [ProtoMember(3)]
        public ulong captain_id { get; set; }
        [ProtoMember(4)]
        public int member_count { get; set; }
        [ProtoMember(5)]
        public int require_level { get; set; }
        [ProtoMember(6)]
        public bool is_auto_agree { get; set; }
    }

    /// <summary>
    /// Shares name, require_level and is_auto_agree with TeamInfo but at different tags, so the
    /// bytes of one cannot be read as the other.
    /// </summary>
    [ProtoContract]
    public class TeamConfig
    {
        [ProtoMember(1)]
        public string name { get; set; } = "";
        [ProtoMember(2)]
        public int playing_id { get; set; }
        [ProtoMember(3)]
        public int require_level { get; set; }
        [ProtoMember(4)]
        public bool is_auto_agree { get; set; }
        [ProtoMember(5)]
        public bool is_recruit { get; set; }
    }

    /// <summary>
    /// Same layout as TeamConfigNtf, one nested TeamConfig at tag 1, so only the message type tells
    /// the two apart; the member is null until set.
    /// </summary>
    [ProtoContract]
    public class TeamCreateNtf
    {
        [ProtoMember(1)]
        public TeamConfig team_config { get; set; }
    }

    [ProtoContract]
    public class TeamConfigNtf
    {
        [ProtoMember(1)]
        public TeamConfig team_config { get; set; }
    }

    /// <summary>
    /// team_info is a nested message left null until set, while member_ids starts empty, so a reply
    /// with no members gives an empty list, not null.
    /// </summary>
    [ProtoContract]
    public class TeamGetRes
    {
        [ProtoMember(1)]
        public TeamInfo team_info { get; set; }
        [ProtoMember(2)]
        public List<ulong> member_ids { get; set; } = new List<ulong>();
    }

    /// <summary>
    /// beg_pos and count are signed ints, unlike the uint pair in RankFetchReq, so the type lets
    /// negative values through.
    /// </summary>
    [ProtoContract]
    public class TeamListGetByRecruitReq
    {
        [ProtoMember(1)]
        public int playing_id { get; set; }
        [ProtoMember(2)]
        public int beg_pos { get; set; }
        [ProtoMember(3)]
        public int count { get; set; }
    }

    [ProtoContract]
    public class TeamListGetRes
    {
        [ProtoMember(1)]
        public int playing_id { get; set; }
        [ProtoMember(2)]
        public List<TeamInfo> team_infos { get; set; } = new List<TeamInfo>();
    }

    [ProtoContract]
    public class TeamApplyReq
    {
        /// <summary>
        /// A single request can name several teams; TeamApplyRes returns the failures as a list of
        /// ApplyFailRet.
        /// </summary>
        [ProtoMember(1)]
        public List<int> team_ids { get; set; } = new List<int>();
    }

    [ProtoContract]
    public class ApplyFailRet
    {
        /// <summary>
        /// ret is the only field, a plain int.
        /// </summary>
        [ProtoMember(1)]
        public int ret { get; set; }
    }

    [ProtoContract]
    public class TeamApplyRes
    {
        [ProtoMember(1)]
        public List<ApplyFailRet> fail_rets { get; set; } = new List<ApplyFailRet>();
    }

    [ProtoContract]
    public class TeamApplyByRoleIdReq
    {
        [ProtoMember(1)]
        public ulong role_id { get; set; }
    }

    [ProtoContract]
    public class TeamApplyTrap
    {
        [ProtoMember(1)]
        public ulong applyer_id { get; set; }
    }

    /// <summary>
    /// applyer_id is a ulong like TeamApplyTrap.applyer_id, paired here with the is_agree answer.
    /// </summary>
    [ProtoContract]
    public class TeamApprovalNtf
    {
        [ProtoMember(1)]
        public ulong applyer_id { get; set; }
        [ProtoMember(2)]
        public bool is_agree { get; set; }
    }

    [ProtoContract]
    public class TeamInviteReq
    {
        [ProtoMember(1)]
        public ulong role_id { get; set; }
    }

    [ProtoContract]
    public class TeamInviteTrap
    {
        [ProtoMember(1)]
        public ulong inviter_id { get; set; }
        [ProtoMember(2)]
        public int team_id { get; set; }
    }

    /// <summary>
    /// Answers by team_id, an int of the same type as TeamInviteTrap.team_id, with is_agree as the
    /// answer.
    /// </summary>
    [ProtoContract]
    public class TeamBeInvitedReq
    {
        [ProtoMember(1)]
        public int team_id { get; set; }
        [ProtoMember(2)]
        public bool is_agree { get; set; }
    }

    [ProtoContract]
    public class TeamJoinTrap
    {
        [ProtoMember(1)]
        public ulong joiner_id { get; set; }
        [ProtoMember(2)]
        public int team_id { get; set; }
    }

    [ProtoContract]
    public class TeamKickoffNtf
    {
        [ProtoMember(1)]
        public ulong kickoffed_id { get; set; }
    }

    [ProtoContract]
    public class TeamLeaveTrap
    {
        [ProtoMember(1)]
        public ulong leaver_id { get; set; }
    }

    /// <summary>
    /// This message and TeamTransferCaptainTrap carry the same single ulong at tag 1, so their
    /// bytes are identical and only the message type tells them apart.
    /// </summary>
    [ProtoContract]
    public class TeamTransferCaptainNtf
    {
        [ProtoMember(1)]
        public ulong new_captain_id { get; set; }
    }

    [ProtoContract]
    public class TeamTransferCaptainTrap
    {
        [ProtoMember(1)]
        public ulong new_captain_id { get; set; }
    }

    [ProtoContract]
    public class TeamMemberOnlineInfoTrap
    {
        [ProtoMember(1)]
        public ulong role_id { get; set; }
        [ProtoMember(2)]
        public bool is_online { get; set; }
    }

    /// <summary>
    /// Same two fields and tags as TeamMusterTrap. captain_pos is a nested Vec3 and is null until
    /// assigned.
    /// </summary>
    [ProtoContract]
    public class TeamMusterNtf
    {
        [ProtoMember(1)]
        public uint captain_scene_id { get; set; }
        [ProtoMember(2)]
        public Vec3 captain_pos { get; set; }
    }

    [ProtoContract]
    public class TeamMusterTrap
    {
        [ProtoMember(1)]
        public uint captain_scene_id { get; set; }
        [ProtoMember(2)]
        public Vec3 captain_pos { get; set; }
    }
}
