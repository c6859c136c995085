using System.Collections.Generic;
using Lannono.Proto.Com;

namespace Lannono.Proto.FM
{
    /// <summary>
    /// A line of a dialog (id).
    /// </summary>
    public class DialogData
    {
        public int id;
        public int npc_id;
        public int speaker;
        public string content = "";
        public float time;
        public int next_id;
    }

    /// <summary>
    /// A button under a dialog (id); dialog 0 holds the default buttons.
    /// </summary>
    public class DialogOptionsData
    {
        public int id;
        public string button_desc = "";
        public int value;
    }

    /// <summary>
    /// A guide step (id) and the conditions that start it.
    /// </summary>
    public class GuideData
    {
        public int id;
        public string name = "";
        public List<TypeParamVal> guide_conds = new List<TypeParamVal>();
        public int nextid;
        public bool optional;
        public float delay;
        public bool isMainWidget;
        public string fx = "";
        public float x;
        public float y;
        public float width;
        public float height;
        public int pos;
        public int tips_dir;
        public int dialog_id;
        public float dialog_pos_x;
        public float dialog_pos_y;
        public float dialog_width;
        public float dialog_height;
    }

    /// <summary>
    /// A story (id) and the conditions that start it.
    /// </summary>
    public class StoryData
    {
        public int id;
        public List<TypeParamVal> pre_conditions = new List<TypeParamVal>();
    }

    /// <summary>
    /// A piece of a story (id).
    /// </summary>
    public class StoryPiecesData
    {
        public int id;
        public int event_type;
        public float start_time;
        public float end_time;
        public string res_id = "";
        public int model_id;
        public float pos_x;
        public float pos_y;
        public float pos_z;
    }

    /// <summary>
    /// A tip shown when a role reaches a level.
    /// </summary>
    public class TipData
    {
        public int id;
        public int level;
        public string playing = "";
        public string desc = "";
    }

    /// <summary>
    /// A quest (id).
    /// </summary>
    public class QuestData
    {
        public int id;
        public int type;
        public string name = "";
        public string pre_desc = "";
        public string desc = "";
        public int accept_npc;
        public int pay_npc;
        public string accept_dialog_id = "";
        public string pending_dialog_id = "";
        public string commit_dialog_id = "";
        public List<TypeVal> accept_conds = new List<TypeVal>();
        public List<TypeParamVal> complete_conds = new List<TypeParamVal>();
        public int exp;
        public List<TypeVal> reward_moneys = new List<TypeVal>();
        public List<TypeParamVal> items = new List<TypeParamVal>();
    }

    /// <summary>
    /// The guide (guide_id) shown for a quest (id).
    /// </summary>
    public class QuestGuideData
    {
        public int id;
        public int guide_id;
    }

    /// <summary>
    /// A daily-goal award box (id).
    /// </summary>
    public class QuestActiveAwardData
    {
        public int id;
        public List<int> items = new List<int>();
    }
}
