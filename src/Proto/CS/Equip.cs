// Protocol contracts (protobuf-net): equipment and refining.
using System.Collections.Generic;
using ProtoBuf;
using Lannono.Proto.Com;

namespace Lannono.Proto.CS
{
    /// <summary>
    /// On the wire each field is known by its ProtoMember number, not its name. Renaming a property
    /// is harmless, but renumbering or reusing a tag breaks decoding of messages sent from the
    /// other side.
    /// </summary>
    [ProtoContract]
    public class EquipTrap
    {
        [ProtoMember(1)]
        public EquipInfo info { get; set; }
        /// <summary>
        /// Every list starts empty, so code reading a decoded message can iterate base_attrs,
        /// strength_attrs and refine_attrs without null checks. A repeated field that is absent
        /// leaves its list with zero items.
        /// </summary>
        [ProtoMember(2)]
        public List<EquipAttr> base_attrs { get; set; } = new List<EquipAttr>();
        [ProtoMember(3)]
        public List<EquipAttr> strength_attrs { get; set; } = new List<EquipAttr>();
        [ProtoMember(4)]
        public List<RefineAttr> refine_attrs { get; set; } = new List<RefineAttr>();
    }

    [ProtoContract]
    public class EquipsTrap
    {
        [ProtoMember(1)]
        public List<EquipTrap> equips { get; set; } = new List<EquipTrap>();
    }

    /// <summary>
    /// This class has no members, so it encodes to zero bytes and the message type alone carries
    /// its meaning.
    /// </summary>
    [ProtoContract]
    public class EquipDelTrap
    {
    }

    [ProtoContract]
    public class EquipGridTrap
    {
        [ProtoMember(1)]
        public EquipGridInfo grid_info { get; set; }
    }

    [ProtoContract]
    public class EquipGridsTrap
    {
        [ProtoMember(1)]
        public List<EquipGridInfo> grid_infos { get; set; } = new List<EquipGridInfo>();
    }

    [ProtoContract]
    public class EquipPosLevelTrap
    {
        [ProtoMember(1)]
        public EquipPosLevel equip_pos_id { get; set; }
        [ProtoMember(2)]
        public bool wear { get; set; }
    }

    [ProtoContract]
    public class EquipWearReq
    {
        [ProtoMember(1)]
        public ulong equip_id { get; set; }
        [ProtoMember(2)]
        public int wear_pos { get; set; }
    }

    [ProtoContract]
    public class EquipViewReq
    {
        [ProtoMember(1)]
        public ulong role_id { get; set; }
        [ProtoMember(2)]
        public ulong equip_id { get; set; }
    }

    [ProtoContract]
    public class EquipViewRes
    {
        [ProtoMember(1)]
        public EquipTrap equip { get; set; }
    }

    [ProtoContract]
    public class EquipViewOtherReq
    {
        [ProtoMember(1)]
        public ulong role_id { get; set; }
    }

    [ProtoContract]
    public class EquipViewOtherRes
    {
        [ProtoMember(1)]
        public ulong role_id { get; set; }
        /// <summary>
        /// Equips is capitalised, unlike its neighbours, but only tag 2 reaches the wire, so the
        /// casing has no effect on encoding.
        /// </summary>
        [ProtoMember(2)]
        public List<EquipTrap> Equips { get; set; } = new List<EquipTrap>();
        [ProtoMember(3)]
        public List<EquipGridInfo> grid_infos { get; set; } = new List<EquipGridInfo>();
    }

    [ProtoContract]
    public class EquipDurableFixReq
    {
        /// <summary>
        /// Duplicate ids in equip_ids are carried as given; nothing in this class removes them.
        /// </summary>
        [ProtoMember(1)]
        public List<ulong> equip_ids { get; set; } = new List<ulong>();
    }

    [ProtoContract]
    public class EquipDurableFixRes
    {
        /// <summary>
        /// Each entry pairs an equip_id with an int fix_durable. The order and length of the list
        /// are whatever the encoder wrote, since nothing here ties them to
        /// EquipDurableFixReq.equip_ids.
        /// </summary>
        [ProtoMember(1)]
        public List<EquipDurableFixInfo> fix_res { get; set; } = new List<EquipDurableFixInfo>();
    }

    [ProtoContract]
    public class EquipDurableFixInfo
    {
        [ProtoMember(1)]
        public ulong equip_id { get; set; }
        [ProtoMember(2)]
        public int fix_durable { get; set; }
    }

    [ProtoContract]
    public class EquipDurableTrap
    {
        [ProtoMember(1)]
        public List<IdCount> durables { get; set; } = new List<IdCount>();
    }

    [ProtoContract]
    public class EquipStrengthReq
    {
        [ProtoMember(1)]
        public ulong equip_id { get; set; }
        [ProtoMember(2)]
        public bool is_protect { get; set; }
    }

    [ProtoContract]
    public class EquipStrengthRes
    {
        /// <summary>
        /// SmithingResult has no member for 0. If field 1 is missing, result keeps the enum default
        /// 0, which matches none of the named outcomes.
        /// </summary>
        [ProtoMember(1)]
        public SmithingResult result { get; set; }
    }

    [ProtoContract]
    public class EquipNextStrengthenLevelAttrsReq
    {
        [ProtoMember(1)]
        public ulong item_id { get; set; }
    }

    [ProtoContract]
    public class EquipNextStrengthenLevelAttrsRes
    {
        [ProtoMember(1)]
        public ulong item_id { get; set; }
        [ProtoMember(2)]
        public List<EquipAttr> attrs { get; set; } = new List<EquipAttr>();
    }

    [ProtoContract]
    public class EquipRefineNewReq
    {
        [ProtoMember(1)]
        public ulong equip_id { get; set; }
        [ProtoMember(2)]
        public int item_data_id { get; set; }
    }

    [ProtoContract]
    public class EquipRefineNewRes
    {
        [ProtoMember(1)]
        public SmithingResult result { get; set; }
    }

    /// <summary>
    /// The layout matches EquipRefineUpgradeReq tag for tag (a ulong, then two ints at tags 1 to
    /// 3), so the same bytes decode as either type and only the message type tells them apart.
    /// </summary>
    [ProtoContract]
    public class EquipRefineDeleteReq
    {
        [ProtoMember(1)]
        public ulong equip_id { get; set; }
        [ProtoMember(2)]
        public int index { get; set; }
        [ProtoMember(3)]
        public int item_data_id { get; set; }
    }

    [ProtoContract]
    public class EquipRefineUpgradeReq
    {
        [ProtoMember(1)]
        public ulong equip_id { get; set; }
        [ProtoMember(2)]
        public int index { get; set; }
        [ProtoMember(3)]
        public int item_data_id { get; set; }
    }

    /// <summary>
    /// The single SmithingResult at tag 1 is shared with EquipStrengthRes and EquipRefineNewRes, so
    /// all three responses encode identically for the same result.
    /// </summary>
    [ProtoContract]
    public class EquipRefineUpgradeRes
    {
        [ProtoMember(1)]
        public SmithingResult result { get; set; }
    }

    // Equipment slots first, then the Pos* appearance slots, all below Max (BuyWidget walks 0..Max).
    // Other names for the same slot share its value.
    public enum EquipWearPos
    {
        /// <summary>
        /// PosNone 0 is the default of any EquipWearPos variable. Slots with several names, such as
        /// Weapon, EquipWearPosWeapon and WEAPONR, compare equal, so a switch may list only one
        /// name per value or it will not compile.
        /// </summary>
        PosNone = 0,
        Weapon = 1,
        EquipWearPosWeapon = 1,
        WEAPONR = 1,
        OffHand = 2,
        Helmet = 3,
        Armor = 4,
        Cloth = 4,
        BODY = 4,
        LeftArm = 5,
        EquipWearPosWearLeftHand = 5,
        RightArm = 6,
        EquipWearPosWearRightHand = 6,
        Back = 7,
        Shank = 8,
        /// <summary>
        /// Between PosNone 0 and Max 22 there are 8 equipment values (1 to 8) and 13 appearance
        /// values (9 to 21), 21 distinct slots in all.
        /// </summary>
        PosHair = 9,
        PosFace = 10,
        PosGlasses = 11,
        PosHat = 12,
        PosClothes = 13,
        PosClothesSpacial = 14,
        PosBack = 15,
        PosSash = 16,
        PosShoes = 17,
        PosBoots = 18,
        PosWing = 19,
        PosTail = 20,
        PosMount = 21,
        /// <summary>
        /// Max is one above PosMount. A slot added after PosMount must push Max higher, or a walk
        /// that ends at Max will not reach it.
        /// </summary>
        Max = 22,
    }

    public enum EquipClassify
    {
        /// <summary>
        /// AMULET and Amulet are one value, 8. The members are not in numeric order: Wing 7 is
        /// listed after 8.
        /// </summary>
        AMULET = 8,
        Amulet = 8,
        Wing = 7,
        ComposeItem = 11,
    }

    public enum EquipPart
    {
        /// <summary>
        /// 19 is the same number as EquipWearPos.PosWing and wearNoitceType.NoticeLocWing, so
        /// casting between these three enums lands on the wing-named member of each.
        /// </summary>
        Equip_Wing = 19,
    }

    public enum EquipPos
    {
        /// <summary>
        /// This is the same number, 3, that EquipWearPos gives Helmet.
        /// </summary>
        Helmet = 3,
    }

    public enum EEquipBarPos
    {
        /// <summary>
        /// This is 1, the number EquipWearPos gives Weapon.
        /// </summary>
        eEEquipBarPos_Wepon = 1,
    }

    public enum SmithingResult
    {
        /// <summary>
        /// Outcomes start at 1, and 0 names no result. SMITING_* and STRENGTHEN_* take 1 to 4,
        /// REFINE takes 5 and the EQUIP_ST_* group takes 6 to 9, each a distinct value.
        /// </summary>
        SMITING_SUCCESS = 1,
        SMITING_FAIL = 2,
        STRENGTHEN_SUCCESS = 3,
        STRENGTHEN_FAIL = 4,
        REFINE = 5,
        EQUIP_ST_Success = 6,
        EQUIP_ST_Unchange = 7,
        EQUIP_ST_ProtectedDowngrade = 8,
        EQUIP_ST_Destroy = 9,
    }

    public enum wearNoitceType
    {
        NoticeLocWing = 19,
    }

    // Equipment attribute types; same numbering as AttrType, whose names label them.
    public enum AttrIndex
    {
        /// <summary>
        /// Worked pairs: STRENGTH 5 is AttrStrength and PHY_ATTACK 17 is AttrPhyAttack, so
        /// (AttrType)AttrIndex.PHY_ATTACK needs no lookup table.
        /// </summary>
        STRENGTH = 5,
        AGILITY = 6,
        SPIRIT = 7,
        MAGIC = 8,
        HP = 9,
        MP = 10,
        /// <summary>
        /// The numbers 11, 12, 18, 20, 22 and 24 have no member here. AttrType values such as
        /// AttrBaseMaxHp 11 or AttrPhyAttackPer 18 therefore have no AttrIndex name.
        /// </summary>
        HP_RECOVERY = 13,
        MP_RECOVERY = 14,
        PHY_ATTACK = 17,
        MAGIC_ATTACK = 19,
        PHY_DEFENSE = 21,
        MAGIC_DEFENSE = 23,
        PHY_PEN_PER = 25,
        MAGIC_PEN_PER = 26,
        ANTI_PHY_PEN_PER = 27,
        ANTI_MAGIC_PEN_PER = 28,
        PHY_CRIT_DAMAGE = 29,
        MAGIC_CRIT_DAMAGE = 30,
        ANTI_PHY_CRIT_DAMAGE = 31,
        ANTI_MAGIC_CRIT_DAMAGE = 32,
        PHY_CRIT_RATE = 33,
        MAGIC_CRIT_RATE = 34,
        ANTI_PHY_CRIT_RATE = 35,
        ANTI_MAGIC_CRIT_RATE = 36,
        PHY_CRIT_DAMAGE_PER = 37,
        MAGIC_CRIT_DAMAGE_PER = 38,
        ANTI_PHY_CRIT_DAMAGE_PER = 39,
        ANTI_MAGIC_CRIT_DAMAGE_PER = 40,
        PHY_FOCUS = 41,
        PHY_DISPERSE = 42,
        MAGIC_FOCUS = 43,
        MAGIC_DISPERSE = 44,
        PHY_HIT_RATE = 45,
        PHY_DODGE_RATE = 46,
        MAGIC_HIT_RATE = 47,
        MAGIC_DODGE_RATE = 48,
        PHY_BLOCK_RATE = 49,
        MAGIC_BLOCK_RATE = 50,
        PHY_BREAK_RATE = 51,
        MAGIC_BREAK_RATE = 52,
        PHY_APP_DAMAGE_PER = 53,
        MAGIC_APP_DAMAGE_PER = 54,
        PHY_ANTI_APP_DAMAGE_PER = 55,
        MAGIC_ANTI_APP_DAMAGE_PER = 56,
        /// <summary>
        /// ATTACK_SPEED_PER 15 and MOVE_SPEED_PER 16 are declared last but fall numerically between
        /// MP_RECOVERY 14 and PHY_ATTACK 17. Declaration order does not set their values.
        /// </summary>
        ATTACK_SPEED_PER = 15,
        MOVE_SPEED_PER = 16,
    }

    // Attribute keys. Attr* are the keys Logic.Fight.Attr fills from RoleAttr (5..56); other names
    // for the same attribute share its value.
    public enum AttrType
    {
        /// <summary>
        /// Hp, RoleAttrHp, ATTR_HP, Int_AttrType_CurHp, VITALITY, AT_LIFE_NOW and FORBID_AUTO_FIGHT
        /// are all 1, so Enum.ToString on 1 may print any of them. Compare values, not names.
        /// </summary>
        Hp = 1,
        RoleAttrHp = 1,
        ATTR_HP = 1,
        Int_AttrType_CurHp = 1,
        VITALITY = 1,
        AT_LIFE_NOW = 1,
        Mp = 2,
        ATTR_MP = 2,
        AT_MANA_NOW = 2,
        FORBID_AUTO_FIGHT = 1,
        /// <summary>
        /// The number 3 has no name in this enum.
        /// </summary>
        AT_MaxRage = 4,
        AttrStrength = 5,
        AttrAgility = 6,
        AttrSpirit = 7,
        AttrMagic = 8,
        /// <summary>
        /// AttrMaxHp 9 is the same value later named ATTR_HP_MAX, AT_HP, AT_MaxHp, MAX_VITALITY and
        /// MaxHp, and it is distinct from Hp 1.
        /// </summary>
        AttrMaxHp = 9,
        AttrMaxMp = 10,
        AttrBaseMaxHp = 11,
        AttrBaseMaxMp = 12,
        AttrHpRecover = 13,
        AttrMpRecover = 14,
        AttrAttackSpeedPer = 15,
        AttrMoveSpeedPer = 16,
        AttrPhyAttack = 17,
        AttrPhyAttackPer = 18,
        AttrMagicAttack = 19,
        AttrMagicAttackPer = 20,
        AttrPhyDefense = 21,
        AttrPhyDefensePer = 22,
        AttrMagicDefense = 23,
        AttrMagicDefensePer = 24,
        AttrPhyPenetration = 25,
        AttrMagicPenetration = 26,
        AttrPhyAntiPenetration = 27,
        AttrMagicAntiPenetration = 28,
        AttrPhysicsCritDmg = 29,
        AttrMagicCritDmg = 30,
        AttrPhysicsAntiCritDmg = 31,
        AttrMagicAntiCritDmg = 32,
        AttrPhysicsCritRate = 33,
        AttrMagicCritRate = 34,
        AttrPhysicsAntiCritRate = 35,
        AttrMagicAntiCritRate = 36,
        AttrPhysicsCritDmgApp = 37,
        AttrMagicCritDmgApp = 38,
        AttrPhysicsAntiCritDmgApp = 39,
        AttrMagicAntiCritDmgApp = 40,
        AttrPhysicsFocus = 41,
        AttrPhysicsDisperse = 42,
        AttrMagicFocus = 43,
        AttrMagicDisperse = 44,
        AttrPhysicsHitRate = 45,
        AttrPhysicsDodgeRate = 46,
        AttrMagicHitRate = 47,
        AttrMagicDodgeRate = 48,
        AttrPhysicsBlockRate = 49,
        AttrMagicBlockRate = 50,
        AttrPhysicsBreakRate = 51,
        AttrMagicBreakRate = 52,
        AttrPhysicsDamageApp = 53,
        AttrMagicDamageApp = 54,
        AttrPhysicsAntiDamageApp = 55,
        AttrMagicAntiDamageApp = 56,
        ATTR_HP_MAX = 9,
        AT_HP = 9,
        AT_MaxHp = 9,
        MAX_VITALITY = 9,
        MaxHp = 9,
        ATTR_MP_MAX = 10,
        AT_MP = 10,
        AT_MaxMp = 10,
        MpMax = 10,
        AT_MoveSpeed = 16,
        MOVE_SPEED = 16,
        Speed = 16,
        AT_PHYSICAL_ATTACK = 17,
        AT_PhysicAttackPower = 17,
        AT_PhysicAttackPowerPer = 18,
        AT_MAGIC_ATTACK = 19,
        AT_MagicAttackPower = 19,
        AT_MagicAttackPowerPer = 20,
        AT_PHYSICAL_DEFENCE = 21,
        AT_MAGIC_DEFENCE = 23,
        AT_PhysicPenetration = 25,
        AT_MagicPenetration = 26,
        AT_ReducePhysicResistance = 27,
        AT_ReduceMagicResistance = 28,
        AT_ReduceCritPower = 31,
        AT_ReduceMagicCritPower = 32,
        AT_CRITICAL = 33,
        AT_PhysicCrit = 33,
        AT_MagicCrit = 34,
        AT_PhysicCritPowerPer = 37,
        AT_MagicCritPowerPer = 38,
        AT_ReduceCritPowerPer = 39,
        AT_ReduceMagicCritPowerPer = 40,
        AT_ReduceDodgePer = 41,
        AT_ReduceMagicDodgePer = 43,
        AT_HIT = 45,
        AT_AVOID = 46,
        AT_ReduceParryPersent = 51,
        AT_ReduceMagicParryPersent = 52,
        AT_ReducePhysicDamagePercent = 55,
        AT_ReduceMagicDamagePercent = 56,
        /// <summary>
        /// From 57 up, the AT_* values lie above the Attr* range of 5 to 56. The numbers 76 and 78
        /// have no name.
        /// </summary>
        AT_CONTROL_DEGREE = 57,
        AT_IgnoreMagicDodgePer = 58,
        AT_IgnoreMagicHitPer = 59,
        AT_IgnoreMagicParryPer = 60,
        AT_IgnorePhysicDodgePer = 61,
        AT_IgnorePhysicHitPer = 62,
        AT_IgnorePhysicParryPer = 63,
        AT_MagicAttackMinPower = 64,
        AT_MagicCritPer = 65,
        AT_MagicFuryPer = 66,
        AT_MagicLifePer = 67,
        AT_MagicManaPer = 68,
        AT_MagicPenetrationPer = 69,
        AT_PhysicAttackMinPower = 70,
        AT_PhysicCritPer = 71,
        AT_PhysicFuryPer = 72,
        AT_PhysicLifePer = 73,
        AT_PhysicManaPer = 74,
        AT_PhysicPenetrationPer = 75,
        AT_ReduceHitRate = 42,              // disperse lowers the attacker's hit as focus lowers the target's dodge
        AT_ReduceMagicFuryPer = 77,
        AT_ReduceMagicHitRate = 44,
        AT_ReducePhysicFuryPer = 79,
    }

    public static class Constant
    {
        /// <summary>
        /// This is a const, so its value is copied into each assembly that reads it at compile
        /// time. Changing it means rebuilding those assemblies.
        /// </summary>
        public const int TenThousand = 10000;
    }
}
