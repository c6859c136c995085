using System.Collections.Generic;
using Lannono.Proto.Com;

namespace Lannono.Proto.FM
{
    /// <summary>
    /// The sender of a system mail (id).
    /// </summary>
    public class MailContentData
    {
        public int id;
        public string nickname = "";
        public string title = "";
        public string content = "";
    }

    /// <summary>
    /// What a guild of a level (id) allows and costs.
    /// </summary>
    public class GuildData
    {
        public int id;
        public int num;
        public int max_money;
        public int maintain_money;
        public List<TypeVal> offices = new List<TypeVal>();
        public List<int> buildspend = new List<int>();
        public List<int> buildtimer = new List<int>();
        public List<int> award = new List<int>();
    }

    /// <summary>
    /// A guild skill (skill_id) at its index (idx) in GuildInfo.skill_levels.
    /// </summary>
    public class GuildSkillData
    {
        public int idx;
        public int skill_id;
    }

    /// <summary>
    /// A guild quest (id).
    /// </summary>
    public class GuildQuestData
    {
        public int id;
        public int item;
        public int count;
        public int award;
    }

    /// <summary>
    /// A chat emoji (id).
    /// </summary>
    public class EmojiData
    {
        public int id;
        public string name = "";
    }

    /// <summary>
    /// A chat motion (id).
    /// </summary>
    public class MotionData
    {
        public int id;
        public string icon = "";
        public string animation = "";
    }

    /// <summary>
    /// A word that names and chat may not hold.
    /// </summary>
    public class SensitiveWordData
    {
        public string word = "";
    }
}
