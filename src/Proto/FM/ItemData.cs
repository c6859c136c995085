/*
 * Holds plain rows of item and equipment tables: fields only, no methods, with every string
 * starting as "" and every list and nested value as a fresh instance, so a new row has no null
 * reference fields until code assigns one. Costs and bonuses reuse the shared TypeVal,
 * TypeParamVal and DataIdCount shapes from Lannono.Proto.Com. Several classes have no single key:
 * their rows are told apart by a pair of fields such as id and level. EquipData, WingUpgradeData
 * and AmuletUpgradeData carry the same block of stat fields.
 */
using System.Collections.Generic;
using Lannono.Proto.Com;

namespace Lannono.Proto.FM
{
    /// <summary>
    /// An item (id is its data id).
    /// </summary>
    public class ItemData
    {
        /// <summary>
        /// Values of classify.
        /// </summary>
        public enum type_t
        {
            /// <summary>
            /// No cast here, unlike the next enum, so ITEM_CLASSIFY_MISCELLANEOUSES must be an
            /// integral constant rather than a member of another enum. PROTO_ITEM_CLASSIFY_TYPE_USE
            /// takes the same value, so a classify value that matches one also matches the other.
            /// </summary>
            Medicine = Lannono.Proto.CS.ItemClassify.ITEM_CLASSIFY_MISCELLANEOUSES,
        }

        /// <summary>
        /// Values of effect.type.
        /// </summary>
        public enum item_effect_type
        {
            /// <summary>
            /// The cast is required because ItemEffectType is an enum. Code reading effect.type has
            /// to cast this member back to int before comparing.
            /// </summary>
            ItemEffectBufferGroup = (int)Lannono.Proto.CS.ItemEffectType.ITEM_EFFECT_BUFF,
        }

        /// <summary>
        /// A data id, the same number that ItemComposeData.dataid holds for a composed product.
        /// </summary>
        public int id;
        public string name = "";
        public string icon = "";
        /// <summary>
        /// Holds the raw int, so a check against type_t.Medicine needs a cast.
        /// </summary>
        public int classify;
        public int color;
        public int bind;
        public int classes_limit;
        public int max_count;
        public bool can_use;
        public bool can_batch_use;
        /// <summary>
        /// Its type field is compared with item_effect_type values. The field is never null on a
        /// new row, so reading effect.type is valid even for items with no effect set.
        /// </summary>
        public TypeParamVal effect = new TypeParamVal();
        public TypeVal price = new TypeVal();
        public TypeVal price_trade = new TypeVal();
        public string drop = "";
        public float drop_scale;
        public string drop_audio = "";
        public int resolve_drop_id;
        public int level_limit;
        public bool can_trade;
        public string description = "";
        /// <summary>
        /// Starts empty, so an item without gains yields a zero-length list rather than null.
        /// </summary>
        public List<TypeParamVal> gains = new List<TypeParamVal>();
        public int sort_val;
        public string item_tab = "";
    }

    /// <summary>
    /// A piece of equipment (id is its data id).
    /// </summary>
    public class EquipData
    {
        /// <summary>
        /// The data id shared with EquipDurableData.id and RefineEquipModelPosData.id.
        /// </summary>
        public int id;
        public string name = "";
        public string icon = "";
        public int classify;
        public int color;
        public int bind;
        public int level;
        public int level_limit;
        public int classes_limit;
        public int durable;
        public string drop = "";
        public string model = "";
        public int mount;
        public string refine_effect = "";
        public int max_refine_level;
        public int max_refine_num;
        public int suit_id;
        public int move_speed_per;
        /// <summary>
        /// A list, so one piece can name more than one part.
        /// </summary>
        public List<int> wear_part = new List<int>();
        /// <summary>
        /// Same List of TypeVal shape as SkillData.attr_point_limits.
        /// </summary>
        public List<TypeVal> attr_point_limits = new List<TypeVal>();
        /// <summary>
        /// This run of stats, from strength down to attack_speed_per, has the same names in
        /// WingUpgradeData and AmuletUpgradeData. Adding or renaming a stat here needs the same
        /// change in both to keep the three alike.
        /// </summary>
        public int strength;
        public int agility;
        public int spirit;
        public int magic;
        public int hp;
        public int mp;
        public int hp_recover;
        public int mp_recover;
        public int phy_attack;
        public int magic_attack;
        public int phy_defense;
        public int magic_defense;
        public int phy_pen_per;
        public int magic_pen_per;
        public int anti_phy_pen_per;
        public int anti_magic_pen_per;
        public int phy_crit_damage;
        public int magic_crit_damage;
        public int anti_phy_crit_damage;
        public int anti_magic_crit_damage;
        public int phy_crit_rate;
        public int magic_crit_rate;
        public int anti_phy_crit_rate;
        public int anti_magic_crit_rate;
        public int phy_crit_damage_per;
        public int magic_crit_damage_per;
        public int anti_phy_crit_damage_per;
        public int anti_magic_crit_damage_per;
        public int phy_focus;
        public int magic_focus;
        public int phy_disperse;
        public int magic_disperse;
        public int phy_hit_rate;
        public int magic_hit_rate;
        public int phy_dodge_rate;
        public int magic_dodge_rate;
        public int phy_block_rate;
        public int magic_block_rate;
        public int phy_break_rate;
        public int magic_break_rate;
        public int phy_app_damage_per;
        public int magic_app_damage_per;
        public int phy_anti_app_damage_per;
        public int magic_anti_app_damage_per;
        public int attack_speed_per;
        public bool can_trade;
        public int sort_val;
    }

    /// <summary>
    /// The repair cost of a piece of equipment (id is its data id).
    /// </summary>
    public class EquipDurableData
    {
        public int id;
        /// <summary>
        /// A TypeParamVal, unlike the TypeVal money costs of the other cost rows, so it carries an
        /// extra param field.
        /// </summary>
        public TypeParamVal money = new TypeParamVal();
    }

    /// <summary>
    /// The cost of strengthening to a level, for equipment of an equipment level.
    /// </summary>
    public class EquipStrengthData
    {
        /// <summary>
        /// The class has no id. A row is found only by level and equip_level together, so each pair
        /// must be unique within the table.
        /// </summary>
        public int level;
        public int equip_level;
        /// <summary>
        /// The three cost fields here use the same shape as the matching fields of WingUpgradeData
        /// and AmuletUpgradeData.
        /// </summary>
        public DataIdCount cost_item = new DataIdCount();
        public TypeVal cost_money = new TypeVal();
        public DataIdCount cost_protect = new DataIdCount();
        public int addition_value;
        public int addition_per;
    }

    /// <summary>
    /// The cost of upgrading a wing (id) to a level.
    /// </summary>
    public class WingUpgradeData
    {
        /// <summary>
        /// Together with level this keys the row. One wing has one row per level, so id alone is
        /// not unique.
        /// </summary>
        public int id;
        public int level;
        public int move_speed_per;
        public DataIdCount cost_item = new DataIdCount();
        public TypeVal cost_money = new TypeVal();
        public DataIdCount cost_protect = new DataIdCount();
        /// <summary>
        /// Same stat block as EquipData, also found in AmuletUpgradeData.
        /// </summary>
        public int strength;
        public int agility;
        public int spirit;
        public int magic;
        public int hp;
        public int mp;
        public int hp_recover;
        public int mp_recover;
        public int phy_attack;
        public int magic_attack;
        public int phy_defense;
        public int magic_defense;
        public int phy_pen_per;
        public int magic_pen_per;
        public int anti_phy_pen_per;
        public int anti_magic_pen_per;
        public int phy_crit_damage;
        public int magic_crit_damage;
        public int anti_phy_crit_damage;
        public int anti_magic_crit_damage;
        public int phy_crit_rate;
        public int magic_crit_rate;
        public int anti_phy_crit_rate;
        public int anti_magic_crit_rate;
        public int phy_crit_damage_per;
        public int magic_crit_damage_per;
        public int anti_phy_crit_damage_per;
        public int anti_magic_crit_damage_per;
        public int phy_focus;
        public int magic_focus;
        public int phy_disperse;
        public int magic_disperse;
        public int phy_hit_rate;
        public int magic_hit_rate;
        public int phy_dodge_rate;
        public int magic_dodge_rate;
        public int phy_block_rate;
        public int magic_block_rate;
        public int phy_break_rate;
        public int magic_break_rate;
        public int phy_app_damage_per;
        public int magic_app_damage_per;
        public int phy_anti_app_damage_per;
        public int magic_anti_app_damage_per;
        public int attack_speed_per;
    }

    /// <summary>
    /// The cost of upgrading an amulet (id) to a level.
    /// </summary>
    public class AmuletUpgradeData
    {
        /// <summary>
        /// Keyed by id and level together, like WingUpgradeData.
        /// </summary>
        public int id;
        public int level;
        public int move_speed_per;
        public DataIdCount cost_item = new DataIdCount();
        public TypeVal cost_money = new TypeVal();
        public DataIdCount cost_protect = new DataIdCount();
        /// <summary>
        /// Same stat block as EquipData and WingUpgradeData.
        /// </summary>
        public int strength;
        public int agility;
        public int spirit;
        public int magic;
        public int hp;
        public int mp;
        public int hp_recover;
        public int mp_recover;
        public int phy_attack;
        public int magic_attack;
        public int phy_defense;
        public int magic_defense;
        public int phy_pen_per;
        public int magic_pen_per;
        public int anti_phy_pen_per;
        public int anti_magic_pen_per;
        public int phy_crit_damage;
        public int magic_crit_damage;
        public int anti_phy_crit_damage;
        public int anti_magic_crit_damage;
        public int phy_crit_rate;
        public int magic_crit_rate;
        public int anti_phy_crit_rate;
        public int anti_magic_crit_rate;
        public int phy_crit_damage_per;
        public int magic_crit_damage_per;
        public int anti_phy_crit_damage_per;
        public int anti_magic_crit_damage_per;
        public int phy_focus;
        public int magic_focus;
        public int phy_disperse;
        public int magic_disperse;
        public int phy_hit_rate;
        public int magic_hit_rate;
        public int phy_dodge_rate;
        public int magic_dodge_rate;
        public int phy_block_rate;
        public int magic_block_rate;
        public int phy_break_rate;
        public int magic_break_rate;
        public int phy_app_damage_per;
        public int magic_app_damage_per;
        public int phy_anti_app_damage_per;
        public int magic_anti_app_damage_per;
        public int attack_speed_per;
    }

    /// <summary>
    /// One tier of a suit (id): the bonus for wearing count pieces.
    /// </summary>
    public class EquipSuitData
    {
        /// <summary>
        /// Several rows share an id, one for each tier. For example, a suit with bonuses at two and
        /// four pieces has two rows with count 2 and count 4.
        /// </summary>
        public int id;
        public int count;
        public int max_count;
        /// <summary>
        /// Starts empty, so a tier row with no attrs set gives an empty list.
        /// </summary>
        public List<TypeVal> attrs = new List<TypeVal>();
    }

    /// <summary>
    /// A refine (id) at a level.
    /// </summary>
    public class RefineUpgradeData
    {
        /// <summary>
        /// Keyed by id and level together; one refine has one row per level.
        /// </summary>
        public int id;
        public int level;
        public string name = "";
        public string desc = "";
        public string icon = "";
    }

    /// <summary>
    /// What decomposing refines gives back.
    /// </summary>
    public class RefineDecomposeData
    {
        public int id;
        public int refine_count_cond;
        public TypeVal cost_money = new TypeVal();
        /// <summary>
        /// Two separate production lists. Both start empty, so a row without entries gives back
        /// nothing from that list.
        /// </summary>
        public List<DataIdCount> first_productions = new List<DataIdCount>();
        public List<DataIdCount> second_productions = new List<DataIdCount>();
        public int refine_id;
        public int refine_level;
        /// <summary>
        /// A list, so one row can cover several equipment levels.
        /// </summary>
        public List<int> equip_levels = new List<int>();
    }

    /// <summary>
    /// A compose recipe (id) making the item dataid.
    /// </summary>
    public class ItemComposeData
    {
        public int id;
        /// <summary>
        /// The data id of the item made, in the same numbering as ItemData.id. id is the recipe's
        /// own number, so two recipes can make one item.
        /// </summary>
        public int dataid;
        public bool is_bind;
        public TypeVal cost_money = new TypeVal();
        /// <summary>
        /// The item cost is a list, so a recipe can take several different inputs, alongside the
        /// single cost_money value.
        /// </summary>
        public List<DataIdCount> cost_items = new List<DataIdCount>();
    }

    /// <summary>
    /// One drop of a drop group (id).
    /// </summary>
    public class DropData
    {
        /// <summary>
        /// Per the summary a group id spans several rows, so this is not a unique key.
        /// </summary>
        public int id;
        /// <summary>
        /// Each entry is a TypeParamVal, the same shape as ItemData.effect and gains.
        /// </summary>
        public List<TypeParamVal> items = new List<TypeParamVal>();
    }
}
