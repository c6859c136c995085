using System.Collections.Generic;

namespace Lannono.Proto.FM
{
    /// <summary>
    /// A text of the Language table under its key.
    /// </summary>
    public class LanguageData
    {
        public string key = "";
        public string value = "";
    }

    /// <summary>
    /// A tuning value of the Misc table under its key.
    /// </summary>
    public class MiscData
    {
        public string key = "";
        public int value;
    }

    /// <summary>
    /// A game server of the local server list; servers are grouped by group.
    /// </summary>
    public class DirData
    {
        public int id;
        public string group = "";
        public string name = "";
        public bool is_gated_domain;
        public bool is_recommend;
        public bool is_updated_domain;
        public int status;
        public bool statusSpecified;
        public string updated_host = "";
        public string gated_host = "";
        public int gated_port;
    }

    /// <summary>
    /// The look of a distorted role of one class and sex.
    /// </summary>
    public class DistortData
    {
        public int classes;
        public int sex;
        public string clothes_name = "";
        public int weapon_id;
        public int offHand_id;
    }

    /// <summary>
    /// A role class (id is the class).
    /// </summary>
    public class ClassesData
    {
        public int id;
        public string name = "";
        public string desc = "";
        public int race;
        public string model = "";
        public int animator_controller;
        public string class_icon = "";
        public string attack_audio_path = "";
        public string die_audio_path = "";
        public string hurt_audio_path = "";
        public int monster_head;
        public int quest_id;
        public List<int> skills = new List<int>();
        public int is_open;
        public List<int> combo_slots = new List<int>();
    }

    /// <summary>
    /// A hair style of one race and gender.
    /// </summary>
    public class HairData
    {
        public int id;
        public int race;
        public int gender;
        public string icon = "";
        public string model = "";
    }

    /// <summary>
    /// How the model of one class and gender is shown on the role screens.
    /// </summary>
    public class MiscRoleModelData
    {
        public int classes;
        public int gender;
        public float create_scale;
        public string create_animator = "";
        public string head_icon_model = "";
        public int head_icon_hair;
        public float bag_scale;
        public float team_scale;
        public string effect = "";
    }

    /// <summary>
    /// A tip shown while a scene loads.
    /// </summary>
    public class LoadingtipsData
    {
        public int id;
        public string image_path = "";
        public string tips = "";
    }

    /// <summary>
    /// The server level reached after a number of open days.
    /// </summary>
    public class ServerLevelData
    {
        public int day;
        public int level;
    }

    /// <summary>
    /// The open date of a server (id is the server id).
    /// </summary>
    public class ServerOpenDateData
    {
        public int id;
        public string date = "";
    }

    /// <summary>
    /// The experience a role needs to leave a level (id).
    /// </summary>
    public class ExpData
    {
        public int id;
        public long exp;
    }
}
