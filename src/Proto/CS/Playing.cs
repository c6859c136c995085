// Protocol contracts (protobuf-net): playings (instances).
using System.Collections.Generic;
using ProtoBuf;
using Lannono.Proto.Com;

namespace Lannono.Proto.CS
{
    /// <summary>
    /// Tag numbers pick the fields on the wire. Renumbering a ProtoMember breaks exchange with the
    /// peer even though the C# still compiles.
    /// </summary>
    [ProtoContract]
    public class PlayingReadyReq
    {
        [ProtoMember(1)]
        public int playing_id { get; set; }
    }

    [ProtoContract]
    public class PlayingReadyRes
    {
        [ProtoMember(1)]
        public int start_left_secs { get; set; }
    }

    [ProtoContract]
    public class PlayingReadyTrap
    {
        /// <summary>
        /// join_count is sent as a bare count; this trap carries no list of who joined.
        /// </summary>
        [ProtoMember(1)]
        public int join_count { get; set; }
    }

    [ProtoContract]
    public class PlayingCancelNtf
    {
        [ProtoMember(1)]
        public int playing_id { get; set; }
    }

    [ProtoContract]
    public class PlayingBossReq
    {
        [ProtoMember(1)]
        public int playing_id { get; set; }
    }

    [ProtoContract]
    public class PlayingBossRes
    {
        [ProtoMember(1)]
        public int id { get; set; }
        [ProtoMember(2)]
        public int expiry { get; set; }
    }

    [ProtoContract]
    public class PlayingCountGetReq
    {
        [ProtoMember(1)]
        public int playing_id { get; set; }
    }

    /// <summary>
    /// Echoes playing_id, so the reply names which playing the daily and weekly counts belong to.
    /// </summary>
    [ProtoContract]
    public class PlayingCountGetRes
    {
        [ProtoMember(1)]
        public int playing_id { get; set; }
        [ProtoMember(2)]
        public int playing_daily_count { get; set; }
        [ProtoMember(3)]
        public int playing_weekly_count { get; set; }
    }

    /// <summary>
    /// is_ready is an int here and in TeamReadyInfo, not a bool, so it takes any int the peer
    /// sends.
    /// </summary>
    [ProtoContract]
    public class PlayingTeamReadyNtf
    {
        [ProtoMember(1)]
        public int team_id { get; set; }
        [ProtoMember(2)]
        public int is_ready { get; set; }
        [ProtoMember(3)]
        public int playing_id { get; set; }
    }

    [ProtoContract]
    public class TeamReadyInfo
    {
        [ProtoMember(1)]
        public long role_id { get; set; }
        [ProtoMember(2)]
        public int is_ready { get; set; }
    }

    /// <summary>
    /// Carries one group_color with a list of IdCount entries. The list is empty, not null, when no
    /// entries arrive.
    /// </summary>
    [ProtoContract]
    public class PlayingFightReport
    {
        [ProtoMember(1)]
        public int group_color { get; set; }
        [ProtoMember(2)]
        public List<IdCount> fight_reports { get; set; } = new List<IdCount>();
    }

    [ProtoContract]
    public class PlayingFinishTrap
    {
        [ProtoMember(1)]
        public List<TypeParamVal> rewards { get; set; } = new List<TypeParamVal>();
    }

    [ProtoContract]
    public class PlayingStartTrap
    {
        [ProtoMember(1)]
        public int playing_id { get; set; }
        [ProtoMember(2)]
        public long playing_elapsed_time { get; set; }
    }

    /// <summary>
    /// Declares no members, so it serializes to zero bytes and is told apart only by its message
    /// type; PlayingActionAddTrap is the same.
    /// </summary>
    [ProtoContract]
    public class PlayingJoinTrap
    {
    }

    /// <summary>
    /// Uses TypeVal, the same entry type as PlayingGhostExpeditionTokenTrap.members, so both lists
    /// read alike.
    /// </summary>
    [ProtoContract]
    public class PlayingMemberCountTrap
    {
        [ProtoMember(1)]
        public List<TypeVal> members { get; set; } = new List<TypeVal>();
    }

    [ProtoContract]
    public class PlayingActionAddTrap
    {
    }

    [ProtoContract]
    public class PlayingActionCompleteTrap
    {
        [ProtoMember(1)]
        public int id { get; set; }
    }

    [ProtoContract]
    public class PlayingAttackCityEndTimeTrap
    {
        [ProtoMember(1)]
        public int end_time { get; set; }
    }

    /// <summary>
    /// Empty by default, so a trap naming no bosses reads back as an empty list, not null.
    /// </summary>
    [ProtoContract]
    public class PlayingDeadBossTrap
    {
        [ProtoMember(1)]
        public List<int> boss_ids { get; set; } = new List<int>();
    }

    [ProtoContract]
    public class PlayingGhostExpeditionTokenTrap
    {
        [ProtoMember(1)]
        public List<TypeVal> members { get; set; } = new List<TypeVal>();
    }

    [ProtoContract]
    public class PlayingGetCityGuildAwardListRes
    {
        [ProtoMember(1)]
        public List<TypeParamVal> awards { get; set; } = new List<TypeParamVal>();
    }

    [ProtoContract]
    public class PlayingTeamReadyTrap
    {
        [ProtoMember(1)]
        public int playing_id { get; set; }
    }

    /// <summary>
    /// Lists one TeamReadyInfo per role. role_id there is a signed long, unlike the ulong role ids
    /// in other messages, so comparing them needs a cast.
    /// </summary>
    [ProtoContract]
    public class PlayingTeamReadyRly
    {
        [ProtoMember(1)]
        public List<TeamReadyInfo> ready_roles { get; set; } = new List<TeamReadyInfo>();
    }

    [ProtoContract]
    public class PlayingTeamReadyErrorTrap
    {
        [ProtoMember(1)]
        public long role_id { get; set; }
    }

    [ProtoContract]
    public class PlayingTowerFloorTrap
    {
        [ProtoMember(1)]
        public int playing_id { get; set; }
    }

    /// <summary>
    /// Holds a single name. Any other int cast to it has no name, and ToString gives its digits.
    /// </summary>
    public enum PlayingActionType
    {
        complete = 1,
    }

    // Same values as Lannono.DataMgr.PlayingCategory Dungeon and SkyTower.
    public enum ECategory
    {
        RaidPlaying = 5,
        TowerPlaying = 6,
    }
}
