using System.Collections.Generic;
using Lannono.Proto.Com;

namespace Lannono.Proto.FM
{
    /// <summary>
    /// A skill (id).
    /// </summary>
    public class SkillData
    {
        public int id;
        public string name = "";
        public string instruction = "";
        public string icon_path = "";
        public int type;
        public bool is_active;
        public int classes_limit;
        public int level_limit;
        public int cd;
        public int consume_type;
        public int consume_val;
        public int attack_distance;
        public bool must_target;
        public List<int> phase_ids = new List<int>();
        public List<TypeVal> attr_point_limits = new List<TypeVal>();
        public List<TypeVal> skill_limits = new List<TypeVal>();
    }

    /// <summary>
    /// A combo skill (id).
    /// </summary>
    public class SkillComboData
    {
        public int id;
        public int combo_type;
        public int combo_group;
        public int sp_cost;
        public int sp_item;
        public int sp_point;
        public int upgrade_type;
    }

    /// <summary>
    /// A skill's place in the skill tree (id is the skill).
    /// </summary>
    public class SkillTreeData
    {
        public int id;
        public int layer;
        public int target;
    }

    /// <summary>
    /// The cost of raising a skill (id) to a level.
    /// </summary>
    public class SkillUpgradeData
    {
        public int id;
        public int level;
        public DataIdCount cost_item = new DataIdCount();
    }

    /// <summary>
    /// A phase of a skill (id).
    /// </summary>
    public class PhaseData
    {
        public int id;
        public int skill_id;
        public int target_type;
        public int target_range;
        public bool attack_origin;
        public List<int> attack_range_params = new List<int>();
        public List<int> buff_ids = new List<int>();
        public int period;
        public string attack_animation = "";
        public float attack_animation_speed;
        public int attack_animation_time;
        public int effect_wait_animation_time;
        public string attack_audio_path = "";
        public int attack_effect_id;
        public string hurt_animation = "";
        public string hurt_audio_path = "";
        public int hurt_effect_id;
        public int range_effect_id;
        public int track_effect_id;
        public int track_effect_speed;
        public string track_audio_path = "";
        public string cam_anim_name = "";
        public int shake_start_time;
        public int shake_time;
        public float shake_intensity;
        public float shake_decay;
    }

    /// <summary>
    /// A buff (id).
    /// </summary>
    public class BuffData
    {
        /// <summary>
        /// Values of effect.type: what the buff restores.
        /// </summary>
        public enum buff_type_t
        {
            BuffTypeHPRedu = (int)Lannono.Proto.CS.FightEffectType.FEFFECT_ADD_HP,
            BuffTypeMPRedu = (int)Lannono.Proto.CS.FightEffectType.FEFFECT_ADD_MP,
        }

        public int id;
        public int type;
        public TypeParamVal effect = new TypeParamVal();
        public int fx_id;
        public string icon = "";
        public string tips = "";
    }

    /// <summary>
    /// The range of a trap buff (id).
    /// </summary>
    public class BuffRangeData
    {
        public int id;
        public float length;
    }

    /// <summary>
    /// A visual effect (id).
    /// </summary>
    public class EffectData
    {
        public int id;
        public string path = "";
        public float scale;
        public bool is_attach;
        public bool is_top;
        public int mount;
    }

    /// <summary>
    /// A monster (id).
    /// </summary>
    public class MonsterData
    {
        public int id;
        public string name = "";
        public string art_path = "";
        public float scale;
        public int move_speed_per;
        public int level;
        public int rank;
        public string attack_audio_path = "";
        public string die_audio_path = "";
        public string hurt_audio_path = "";
    }

    /// <summary>
    /// The collider of a monster (id).
    /// </summary>
    public class MonsterColliderData
    {
        public int id;
        public float center_y;
        public float height;
        public float raduis;
    }

    /// <summary>
    /// The head portrait of a model (id); redirect points at another row.
    /// </summary>
    public class MonsterHeadData
    {
        public int id;
        public int redirect;
        public float rawimage_scale;
    }

    /// <summary>
    /// An NPC (id).
    /// </summary>
    public class NpcData
    {
        public int id;
        public string name = "";
        public int monster_id;
        public int dialogue_id;
        public string npc_tag = "";
        public List<TypeVal> npc_types = new List<TypeVal>();
    }

    /// <summary>
    /// A scene (id).
    /// </summary>
    public class SceneData
    {
        public int id;
        public int type;
        public string name = "";
        public string show_name = "";
        public string minimap_name = "";
        public int layout_id;
        public int cell_row_count;
        public int cell_col_count;
        public int cell_length;
        public int cell_width;
        public float origin_x;
        public float origin_z;
        public float minimap_scale;
    }

    /// <summary>
    /// An entity placed in a layout (id is the layout).
    /// </summary>
    public class LayoutData
    {
        public int id;
        public int entity_type;
        public int entity_val;
        public float x;
        public float y;
        public float z;
    }

    /// <summary>
    /// The cost of reviving in place in a scene (id).
    /// </summary>
    public class SceneReviveData
    {
        public int id;
        public TypeParamVal consume = new TypeParamVal();
    }

    /// <summary>
    /// A portal (id).
    /// </summary>
    public class PortalData
    {
        public int id;
        public int type;
        public int entity_id;
        public int dialog_id;
        public string path = "";
        public List<TypeParamVal> cost = new List<TypeParamVal>();
        public string name = "";
    }

    /// <summary>
    /// A map of the world map; id is its scene, group its region.
    /// </summary>
    public class MapData
    {
        public int id;
        public int group;
        public string pice_name = "";
        public int portal_id;
    }

    /// <summary>
    /// A named point of the world map.
    /// </summary>
    public class PointData
    {
        public int id;
        public string name = "";
    }

    /// <summary>
    /// The trail of a weapon (id).
    /// </summary>
    public class WeaponTrailData
    {
        public int id;
        public float start_x;
        public float start_y;
        public float start_z;
        public float end_x;
        public float end_y;
        public float end_z;
    }

    /// <summary>
    /// The weapon trail drawn during a phase (id).
    /// </summary>
    public class PhaseTrailData
    {
        public int id;
        public List<float> trail_color = new List<float>();
        public int peroid;
    }

    /// <summary>
    /// Whether a group colour (color) may attack another (vs_color).
    /// </summary>
    public class GroupColorData
    {
        public int color;
        public int vs_color;
        public bool can_attack;
    }

    /// <summary>
    /// A monster refresher (id) and the monster it spawns.
    /// </summary>
    public class RefresherData
    {
        public int id;
        public int refresh_id;
    }

    /// <summary>
    /// A scene trigger (id), such as a transfer point.
    /// </summary>
    public class TriggerData
    {
        public int id;
        public string name = "";
    }
}
