using System.Collections.Generic;
using Lannono.Base;
using Lannono.Proto.FM;

namespace Lannono.DataMgr.Wrapper
{
    /// <summary>
    /// What a guild allows and costs, by guild level, and the guild skills by their index.
    /// </summary>
    public static class GuildHash
    {
        private static DataHash<GuildData> _hash = new DataHash<GuildData>("GuildHash");
        private static List<GuildSkillData> _skills = new List<GuildSkillData>();

        internal static void Load()
        {
            _hash = new DataHash<GuildData>("GuildHash");
            foreach (var unit in WrapperMgr.Read<GuildData>("GuildHash"))
            {
                _hash.Add(unit.id, unit);
            }
            // The guild skills and their indexes come from a file of their own.
            _skills = WrapperMgr.Read<GuildSkillData>("GuildSkill");
        }

        public static GuildData GetUnit(int id, bool notice = true)
        {
            return _hash.GetUnit(id, notice);
        }

        /// <summary>
        /// The level row as T; null when it is not one.
        /// </summary>
        public static T GetUnit<T>(int id, bool notice = true) where T : class
        {
            return _hash.GetUnit(id, notice) as T;
        }

        /// <summary>
        /// The guild skill at an index of GuildInfo.skill_levels, or 0 when the index has none.
        /// </summary>
        public static int GetSkillIdFromIdx(int idx)
        {
            foreach (var skill in _skills)
            {
                if (skill.idx == idx)
                {
                    return skill.skill_id;
                }
            }
            return 0;
        }

        /// <summary>
        /// The index of a guild skill in GuildInfo.skill_levels, or -1 when it is not a guild
        /// skill.
        /// </summary>
        public static int GetIdxFromSkillid(int skillId)
        {
            foreach (var skill in _skills)
            {
                if (skill.skill_id == skillId)
                {
                    return skill.idx;
                }
            }
            return -1;
        }
    }
}
