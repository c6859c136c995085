// Protocol contracts (protobuf-net): fight.
using System.Collections.Generic;
using ProtoBuf;
using Lannono.Proto.Com;

namespace Lannono.Proto.CS
{
    /// <summary>
    /// Fields are identified on the wire by tags 1 to 6. A new field must take tag 7 or higher,
    /// because reusing a tag changes how messages already encoded with it decode.
    /// </summary>
    [ProtoContract]
    public class FightAttackRly
    {
        [ProtoMember(1)]
        public ulong attacker_id { get; set; }
        [ProtoMember(2)]
        public uint attack_seq { get; set; }
        [ProtoMember(3)]
        public int phase_id { get; set; }
        [ProtoMember(4)]
        public Vec3 target_pos { get; set; }
        [ProtoMember(5)]
        public Vec3 target_dir { get; set; }
        /// <summary>
        /// defer_ids starts empty, so a message without field 6 decodes to an empty list rather
        /// than null.
        /// </summary>
        [ProtoMember(6)]
        public List<ulong> defer_ids { get; set; } = new List<ulong>();
    }

    [ProtoContract]
    public class FightHitTrap
    {
        [ProtoMember(1)]
        public uint attack_seq { get; set; }
        [ProtoMember(2)]
        public List<HitInfo> hit_infos { get; set; } = new List<HitInfo>();
    }

    [ProtoContract]
    public class HitInfo
    {
        [ProtoMember(1)]
        public ulong defer_id { get; set; }
        [ProtoMember(2)]
        public int damage { get; set; }
        /// <summary>
        /// hit_modes holds HitMode flags ORed together. HitMode is an int and this field is a uint,
        /// so test a flag with (hit_modes &amp; (uint)HitMode.Block) != 0. For example, 5 means
        /// Crit (1) plus Block (4).
        /// </summary>
        [ProtoMember(3)]
        public uint hit_modes { get; set; }
        [ProtoMember(4)]
        public bool is_dead { get; set; }
    }

    [ProtoContract]
    public class FightAttrTrap
    {
        [ProtoMember(1)]
        public List<TypeVal> attrs { get; set; } = new List<TypeVal>();
    }

    [ProtoContract]
    public class BuffInfo
    {
        [ProtoMember(1)]
        public int buff_id { get; set; }
        [ProtoMember(2)]
        public int overlap { get; set; }
        [ProtoMember(3)]
        public int downtime { get; set; }
    }

    [ProtoContract]
    public class FightBuffAddTrap
    {
        [ProtoMember(1)]
        public BuffInfo buff { get; set; }
    }

    [ProtoContract]
    public class FightBuffDeleteTrap
    {
        [ProtoMember(1)]
        public int buff_id { get; set; }
    }

    /// <summary>
    /// group_color is a plain int, so GroupColor values need a cast in both directions.
    /// </summary>
    [ProtoContract]
    public class FightGroupColorTrap
    {
        [ProtoMember(1)]
        public ulong role_id { get; set; }
        [ProtoMember(2)]
        public int group_color { get; set; }
    }

    [ProtoContract]
    public class FightPKNtf
    {
        [ProtoMember(1)]
        public bool ispk { get; set; }
    }

    [ProtoContract]
    public class FightReviveNtf
    {
        [ProtoMember(1)]
        public FightRevivePos revive_pos { get; set; }
    }

    [ProtoContract]
    public class FightRoleKillTrap
    {
        [ProtoMember(1)]
        public ulong attacker_id { get; set; }
        [ProtoMember(2)]
        public ulong dead_id { get; set; }
    }

    public enum FightRevivePos
    {
        /// <summary>
        /// No member is 0, so a FightReviveNtf whose field 1 is missing reports revive_pos as 0,
        /// which is neither FrpCurPos nor FrpBirthPos.
        /// </summary>
        FrpCurPos = 1,
        FrpBirthPos = 2,
    }

    public enum FightEffectType
    {
        FEFFECT_ADD_HP = 1,
        FEFFECT_ADD_MP = 2,
    }

    // Bit flags of HitInfo.hit_modes.
    public enum HitMode
    {
        /// <summary>
        /// Each value is a single bit from 1 to 512. The ten flags fit in the low ten bits, and
        /// every combination gives a distinct number.
        /// </summary>
        Crit = 1,
        Dodge = 2,
        Block = 4,
        Immunity = 8,
        Absorb = 16,
        Thorn = 32,
        HeapHeal = 64,
        HeapModify = 128,
        HeapDec = 256,
        SpecialCrit = 512,
    }

    public static class BuffType
    {
        /// <summary>
        /// This is a const int, so it is copied into calling assemblies at compile time.
        /// </summary>
        public const int BUFF_TYPE_BUFF = 1;
    }

    // RoleColor.All is GC_KILL.
    public enum GroupColor
    {
        /// <summary>
        /// GroupColorNone 0 is the default value of any GroupColor variable.
        /// </summary>
        GroupColorNone = 0,
        MonsterRed = 1,
        MonsterGreen = 2,
        MonsterWhite = 3,
        RoleOther = 4,
        BossNormal = 5,
        BossGreen = 6,
        StarStone = 7,
        GC_KILL = 8,
        GC_RIGHT = 9,
        GC_BLUE = 10,
        GC_PURPLE = 11,
        GC_RIGHTANGLE = 12,
        GC_TRIGONOMETRICFUNCTION = 13,
    }
}
