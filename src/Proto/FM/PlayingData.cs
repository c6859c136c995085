using System.Collections.Generic;
using Lannono.Proto.Com;

namespace Lannono.Proto.FM
{
    /// <summary>
    /// A playing: a dungeon, activity or event (id).
    /// </summary>
    public class PlayingData
    {
        public int id;
        public string name = "";
        public string desc = "";
        public int type;
        public int category;
        public int tag_name;
        public string bg = "";
        public int scene_id;
        public int dialog_id;
        public int target_id;
        public int enter_id;
        public List<int> week = new List<int>();
        public List<string> begin_times = new List<string>();
        public List<string> end_times = new List<string>();
        public List<TypeParamVal> enter_conds = new List<TypeParamVal>();
        public List<TypeParamVal> show_items = new List<TypeParamVal>();
    }

    /// <summary>
    /// An action run during a playing (id).
    /// </summary>
    public class PlayingActionData
    {
        public int id;
        public int delay;
        public TypeVal effect = new TypeVal();
    }

    /// <summary>
    /// One action (action_id) of the chain of a playing (id).
    /// </summary>
    public class PlayingActionChainData
    {
        public int id;
        public int action_id;
    }

    /// <summary>
    /// One step of the auto run of a playing (id).
    /// </summary>
    public class PlayingAutoData
    {
        public int id;
        public TypeParamVal behavior = new TypeParamVal();
    }

    /// <summary>
    /// A link of the auto-run route map of a playing (id), from one small scene to the next.
    /// </summary>
    public class PlayingMapData
    {
        public int id;
        public int from_scene;
        public int to_scene;
    }

    /// <summary>
    /// A matching rank reached at a score.
    /// </summary>
    public class PlayingMatchingLvData
    {
        public int id;
        public int score;
        public string honor = "";
    }

    /// <summary>
    /// How often a playing (id) may be entered.
    /// </summary>
    public class PlayingTriesLimitData
    {
        public int id;
        public int daily_count;
        public int weekly_count;
    }
}
