/*
 * Loads the CultiveCommSkillUpHash rows, each stored under a key joined from its id and level, and
 * answers lookups by id and level.
 */
using Lannono.Base;
using Lannono.Proto.FM;

namespace Lannono.DataMgr.Wrapper
{
    /// <summary>
    /// The costs of raising common skills, by skill and level.
    /// </summary>
    public static class CultiveCommSkillUpHash
    {
        private static DataHash<SkillUpgradeData> _hash = new DataHash<SkillUpgradeData>("CultiveCommSkillUpHash");

        internal static void Load()
        {
            // A new table per load, so after a second load the table holds only the rows just
            // read.
            _hash = new DataHash<SkillUpgradeData>("CultiveCommSkillUpHash");
            foreach (var unit in WrapperMgr.Read<SkillUpgradeData>("CultiveCommSkillUpHash"))
            {
                _hash.Add(DataHash<SkillUpgradeData>.Key(unit.id, unit.level), unit);
            }
        }

        public static SkillUpgradeData GetUnit(int id, int level, bool notice = true)
        {
            return _hash.GetUnit(id, level, notice);
        }
    }
}
