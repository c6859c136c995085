// Protocol contracts (protobuf-net): role info and attributes.
using System.Collections.Generic;
using ProtoBuf;

namespace Lannono.Proto.Com
{
    /// <summary>
    /// Player records. RoleInfo holds base stats and a money list, RoleAttr holds computed combat
    /// attributes, RoleInfoAlways holds quest progress and award flags, and SocialInfo holds the
    /// public profile shown to others. Each is keyed by a ulong id except RoleInfoAlways, which has
    /// no id field.
    /// </summary>
    [ProtoContract]
    public class RoleInfo
    {
        [ProtoMember(1)]
        public ulong id { get; set; }
        [ProtoMember(2)]
        public string name { get; set; } = "";
        /// <summary>
        /// The int is named classes here, while SocialInfo names its counterpart career. The two
        /// messages do not share field names.
        /// </summary>
        [ProtoMember(3)]
        public int classes { get; set; }
        [ProtoMember(4)]
        public int gender { get; set; }
        [ProtoMember(5)]
        public int hair { get; set; }
        [ProtoMember(6)]
        public int level { get; set; }
        /// <summary>
        /// A long, so it can exceed the int range used by level and the stat fields.
        /// </summary>
        [ProtoMember(7)]
        public long exp { get; set; }
        [ProtoMember(8)]
        public int attr_point { get; set; }
        [ProtoMember(9)]
        public int strength { get; set; }
        [ProtoMember(10)]
        public int agility { get; set; }
        [ProtoMember(11)]
        public int spirit { get; set; }
        [ProtoMember(12)]
        public int magic { get; set; }
        [ProtoMember(13)]
        public int skill_point { get; set; }
        [ProtoMember(14)]
        public int evil { get; set; }
        [ProtoMember(15)]
        public int match_exp { get; set; }
        /// <summary>
        /// Starts empty. Each MoneyInfo pairs an int type with a long value, so one role can report
        /// several currencies.
        /// </summary>
        [ProtoMember(16)]
        public List<MoneyInfo> money_infos { get; set; } = new List<MoneyInfo>();
    }

    /// <summary>
    /// Tags run from 1 to 74 in declaration order with no gaps, so a new attribute takes tag 75.
    /// protobuf-net skips zero-valued fields, so a role with few nonzero stats encodes compactly.
    /// Readers see 0 for any stat that is missing.
    /// </summary>
    [ProtoContract]
    public class RoleAttr
    {
        [ProtoMember(1)]
        public ulong id { get; set; }
        [ProtoMember(2)]
        public int fight_power { get; set; }
        [ProtoMember(3)]
        public int strength { get; set; }
        [ProtoMember(4)]
        public int agility { get; set; }
        [ProtoMember(5)]
        public int spirit { get; set; }
        [ProtoMember(6)]
        public int magic { get; set; }
        [ProtoMember(7)]
        public int max_hp { get; set; }
        [ProtoMember(8)]
        public int max_mp { get; set; }
        [ProtoMember(9)]
        public int hp_recover { get; set; }
        [ProtoMember(10)]
        public int mp_recover { get; set; }
        [ProtoMember(11)]
        public int attack_speed_per { get; set; }
        [ProtoMember(12)]
        public int move_speed_per { get; set; }
        /// <summary>
        /// Physical and magic variants sit on adjacent tags from here onward.
        /// </summary>
        [ProtoMember(13)]
        public int phy_attack { get; set; }
        [ProtoMember(14)]
        public int phy_attack_per { get; set; }
        [ProtoMember(15)]
        public int magic_attack { get; set; }
        [ProtoMember(16)]
        public int magic_attack_per { get; set; }
        [ProtoMember(17)]
        public int phy_defense { get; set; }
        [ProtoMember(18)]
        public int phy_defense_per { get; set; }
        [ProtoMember(19)]
        public int magic_defense { get; set; }
        [ProtoMember(20)]
        public int magic_defense_per { get; set; }
        [ProtoMember(21)]
        public int phy_pen_app { get; set; }
        [ProtoMember(22)]
        public int magic_pen_app { get; set; }
        [ProtoMember(23)]
        public int phy_anti_pen_app { get; set; }
        [ProtoMember(24)]
        public int magic_anti_pen_app { get; set; }
        [ProtoMember(25)]
        public int phy_crit_damage { get; set; }
        [ProtoMember(26)]
        public int magic_crit_damage { get; set; }
        [ProtoMember(27)]
        public int phy_anti_crit_damage { get; set; }
        [ProtoMember(28)]
        public int magic_anti_crit_damage { get; set; }
        [ProtoMember(29)]
        public int phy_crit_rate { get; set; }
        [ProtoMember(30)]
        public int magic_crit_rate { get; set; }
        [ProtoMember(31)]
        public int phy_anti_crit_rate { get; set; }
        [ProtoMember(32)]
        public int magic_anti_crit_rate { get; set; }
        [ProtoMember(33)]
        public int phy_crit_damage_app { get; set; }
        [ProtoMember(34)]
        public int magic_crit_damage_app { get; set; }
        [ProtoMember(35)]
        public int phy_anti_crit_damage_app { get; set; }
        [ProtoMember(36)]
        public int magic_anti_crit_damage_app { get; set; }
        [ProtoMember(37)]
        public int phy_focus { get; set; }
        [ProtoMember(38)]
        public int magic_focus { get; set; }
        [ProtoMember(39)]
        public int phy_disperse { get; set; }
        [ProtoMember(40)]
        public int magic_disperse { get; set; }
        [ProtoMember(41)]
        public int phy_hit_rate { get; set; }
        [ProtoMember(42)]
        public int magic_hit_rate { get; set; }
        [ProtoMember(43)]
        public int phy_dodge_rate { get; set; }
        [ProtoMember(44)]
        public int magic_dodge_rate { get; set; }
        [ProtoMember(45)]
        public int phy_block_rate { get; set; }
        [ProtoMember(46)]
        public int magic_block_rate { get; set; }
        [ProtoMember(47)]
        public int phy_break_rate { get; set; }
        [ProtoMember(48)]
        public int magic_break_rate { get; set; }
        [ProtoMember(49)]
        public int phy_damage_app { get; set; }
        [ProtoMember(50)]
        public int magic_damage_app { get; set; }
        [ProtoMember(51)]
        public int phy_anti_damage_app { get; set; }
        [ProtoMember(52)]
        public int magic_anti_damage_app { get; set; }
        /// <summary>
        /// Standalone attributes with no physical/magic pair.
        /// </summary>
        [ProtoMember(53)]
        public int control_degree { get; set; }
        [ProtoMember(54)]
        public int max_rage { get; set; }
        [ProtoMember(55)]
        public int phy_fury_per { get; set; }
        [ProtoMember(56)]
        public int magic_fury_per { get; set; }
        [ProtoMember(57)]
        public int phy_anti_fury_per { get; set; }
        [ProtoMember(58)]
        public int magic_anti_fury_per { get; set; }
        /// <summary>
        /// Physical and magic variants alternate on consecutive tags again through tag 74.
        /// </summary>
        [ProtoMember(59)]
        public int phy_attack_min { get; set; }
        [ProtoMember(60)]
        public int magic_attack_min { get; set; }
        [ProtoMember(61)]
        public int phy_crit_per { get; set; }
        [ProtoMember(62)]
        public int magic_crit_per { get; set; }
        [ProtoMember(63)]
        public int phy_pen_per { get; set; }
        [ProtoMember(64)]
        public int magic_pen_per { get; set; }
        [ProtoMember(65)]
        public int phy_life_per { get; set; }
        [ProtoMember(66)]
        public int magic_life_per { get; set; }
        [ProtoMember(67)]
        public int phy_mana_per { get; set; }
        [ProtoMember(68)]
        public int magic_mana_per { get; set; }
        [ProtoMember(69)]
        public int phy_ignore_hit_per { get; set; }
        [ProtoMember(70)]
        public int magic_ignore_hit_per { get; set; }
        [ProtoMember(71)]
        public int phy_ignore_dodge_per { get; set; }
        [ProtoMember(72)]
        public int magic_ignore_dodge_per { get; set; }
        [ProtoMember(73)]
        public int phy_ignore_parry_per { get; set; }
        [ProtoMember(74)]
        public int magic_ignore_parry_per { get; set; }
    }

    [ProtoContract]
    public class RoleInfoAlways
    {
        /// <summary>
        /// No id field, unlike the other role messages.
        /// </summary>
        [ProtoMember(1)]
        public int quest_id { get; set; }
        [ProtoMember(2)]
        public int quest_count { get; set; }
        /// <summary>
        /// A long, while quest_id and quest_count are ints.
        /// </summary>
        [ProtoMember(3)]
        public long cur_contribution { get; set; }
        /// <summary>
        /// A List of bool. Each flag is written as its own element unless packing is enabled, and
        /// an empty list arrives empty rather than null.
        /// </summary>
        [ProtoMember(4)]
        public List<bool> awards { get; set; } = new List<bool>();
    }

    [ProtoContract]
    public class SocialInfo
    {
        [ProtoMember(1)]
        public ulong id { get; set; }
        [ProtoMember(2)]
        public string name { get; set; } = "";
        /// <summary>
        /// career plays the role that RoleInfo calls classes, under a different name and tag.
        /// </summary>
        [ProtoMember(3)]
        public int career { get; set; }
        [ProtoMember(4)]
        public int gender { get; set; }
        [ProtoMember(5)]
        public int hair { get; set; }
        [ProtoMember(6)]
        public int level { get; set; }
        /// <summary>
        /// Named fight_value here, while RoleAttr uses fight_power.
        /// </summary>
        [ProtoMember(7)]
        public int fight_value { get; set; }
        [ProtoMember(8)]
        public string guild_name { get; set; } = "";
        [ProtoMember(9)]
        public bool online { get; set; }
        /// <summary>
        /// An unsigned ulong, while MailInfo.time and ExchangeInfo's times are signed longs.
        /// </summary>
        [ProtoMember(10)]
        public ulong last_time { get; set; }
    }
}
