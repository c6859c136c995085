/*
 * Keys each SkillUpgradeData row of the CultiveAttackSkillUpHash table by its id and level
 * together, and looks rows up by the same pair.
 */
using Lannono.Base;
using Lannono.Proto.FM;

namespace Lannono.DataMgr.Wrapper
{
    /// <summary>
    /// The costs of raising attack skills, by upgrade type and level.
    /// </summary>
    public static class CultiveAttackSkillUpHash
    {
        private static DataHash<SkillUpgradeData> _hash = new DataHash<SkillUpgradeData>("CultiveAttackSkillUpHash");

        internal static void Load()
        {
            _hash = new DataHash<SkillUpgradeData>("CultiveAttackSkillUpHash");
            foreach (var unit in WrapperMgr.Read<SkillUpgradeData>("CultiveAttackSkillUpHash"))
            {
                // The key puts id before level, and GetUnit below takes its arguments in that
                // order too.
                _hash.Add(DataHash<SkillUpgradeData>.Key(unit.id, unit.level), unit);
            }
        }

        public static SkillUpgradeData GetUnit(int id, int level, bool notice = true)
        {
            return _hash.GetUnit(id, level, notice);
        }
    }
}
