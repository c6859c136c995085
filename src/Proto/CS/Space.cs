// Protocol contracts (protobuf-net): scene entities and movement.
using System.Collections.Generic;
using ProtoBuf;
using Lannono.Proto.Com;

namespace Lannono.Proto.CS
{
    /// <summary>
    /// pos is a nested Vec3 with no initializer, so it is null until set and protobuf-net then
    /// writes nothing for it.
    /// </summary>
    [ProtoContract]
    public class SpaceInfo
    {
        [ProtoMember(1)]
        public ulong id { get; set; }
        [ProtoMember(2)]
        public Vec3 pos { get; set; }
        [ProtoMember(3)]
        public float angle { get; set; }
    }

    [ProtoContract]
    public class SpaceEnterRes
    {
        [ProtoMember(1)]
        public SpaceInfo space_info { get; set; }
    }

    [ProtoContract]
    public class SpaceExitTrap
    {
        [ProtoMember(1)]
        public ulong role_id { get; set; }
    }

    [ProtoContract]
    public class SpaceVisibleTrap
    {
        [ProtoMember(1)]
        public List<VisibleInfo> visible_infos { get; set; } = new List<VisibleInfo>();
    }

    [ProtoContract]
    public class SpaceInvisibleTrap
    {
        [ProtoMember(1)]
        public List<ulong> role_ids { get; set; } = new List<ulong>();
    }

    /// <summary>
    /// entity_type and entity_val are plain ints. buffs and equip_pos_ids are empty lists, not
    /// null, on a new instance.
    /// </summary>
    [ProtoContract]
    public class VisibleInfo
    {
        [ProtoMember(1)]
        public ulong id { get; set; }
        [ProtoMember(2)]
        public int entity_type { get; set; }
        [ProtoMember(3)]
        public int entity_val { get; set; }
        [ProtoMember(4)]
        public Vec3 pos { get; set; }
        [ProtoMember(5)]
        public float angle { get; set; }
        [ProtoMember(6)]
        public int group_color { get; set; }
        [ProtoMember(7)]
        public ulong src_unit_id { get; set; }
        [ProtoMember(8)]
        public List<BuffInfo> buffs { get; set; } = new List<BuffInfo>();
        [ProtoMember(9)]
        public List<EquipPosLevel> equip_pos_ids { get; set; } = new List<EquipPosLevel>();
    }

    /// <summary>
    /// entity_id and unit_id are both ulong at tags 1 and 2, the same layout as SpaceEntityExitNtf,
    /// so only the message type tells enter from exit on the wire.
    /// </summary>
    [ProtoContract]
    public class SpaceEntityEnterNtf
    {
        [ProtoMember(1)]
        public ulong entity_id { get; set; }
        [ProtoMember(2)]
        public ulong unit_id { get; set; }
    }

    [ProtoContract]
    public class SpaceEntityExitNtf
    {
        [ProtoMember(1)]
        public ulong entity_id { get; set; }
        [ProtoMember(2)]
        public ulong unit_id { get; set; }
    }

    /// <summary>
    /// src_pos and dest_pos are separate Vec3 values, and the three flags are independent bools;
    /// nothing here stops more than one being true at once.
    /// </summary>
    [ProtoContract]
    public class SpaceMoveRly
    {
        [ProtoMember(1)]
        public ulong id { get; set; }
        [ProtoMember(2)]
        public Vec3 src_pos { get; set; }
        [ProtoMember(3)]
        public Vec3 dest_pos { get; set; }
        [ProtoMember(4)]
        public float angle { get; set; }
        [ProtoMember(5)]
        public bool is_move { get; set; }
        [ProtoMember(6)]
        public bool is_pursue { get; set; }
        [ProtoMember(7)]
        public bool is_trans { get; set; }
    }

    [ProtoContract]
    public class SpaceMotionRly
    {
        [ProtoMember(1)]
        public ulong id { get; set; }
        [ProtoMember(2)]
        public uint motion_id { get; set; }
    }

    [ProtoContract]
    public class SpaceTransferReq
    {
        [ProtoMember(1)]
        public ulong npc_id { get; set; }
        [ProtoMember(2)]
        public int portal_id { get; set; }
    }

    /// <summary>
    /// Gives scene, position and angle in one message. angle is a float, the same type as in
    /// SpaceInfo and VisibleInfo.
    /// </summary>
    [ProtoContract]
    public class SpaceTransferTrap
    {
        [ProtoMember(1)]
        public int scene_id { get; set; }
        [ProtoMember(2)]
        public Vec3 pos { get; set; }
        [ProtoMember(3)]
        public float angle { get; set; }
    }

    [ProtoContract]
    public class SpaceMapSwitchNtf
    {
        [ProtoMember(1)]
        public int portal_id { get; set; }
    }

    // Other names for the same entity kind share its value.
    public enum SpaceEntityType
    {
        /// <summary>
        /// 0 is also default(SpaceEntityType), so an unset int cast to this type reads as
        /// SpaceEntityType_None, SEP_None and Empty at once.
        /// </summary>
        SpaceEntityType_None = 0,
        SEP_None = 0,
        Empty = 0,
        Role = 1,
        Npc = 2,
        SpaceEntityTypeNpc = 2,
        SpaceEntityType_Npc = 2,
        /// <summary>
        /// Four names share 3. ToString on a value with aliases may return any of them, so compare
        /// values, not name strings.
        /// </summary>
        Monster = 3,
        SEP_Monster = 3,
        SpaceEntityType_Monster = 3,
        SpcoMonster = 3,
        Portal = 4,
        SpcoPortal = 4,
        SpaceEntityTypeGate = 4,
        Item = 5,
        Trap = 6,
        /// <summary>
        /// SpcoPortalEntry is 7, not an alias of Portal's 4, so it is a separate kind from
        /// SpcoPortal.
        /// </summary>
        SpcoPortalEntry = 7,
        SpaceEntityType_PA = 8,
        SpaceEntityType_Map_Point = 9,
        SetSafety = 10,
    }

    public enum MonsterRank
    {
        /// <summary>
        /// Holds only 2. Other ints cast to it have no name, and ToString gives their digits.
        /// </summary>
        Boss = 2,
    }

    public enum ReplyType
    {
        Transfer = 4,
    }
}
