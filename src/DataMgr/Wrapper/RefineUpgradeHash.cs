/*
 * Holds the refine upgrade rows keyed by the pair of id and level, so one id can carry a separate
 * row for each level. GetUnit takes both parts, and Load must run first.
 */
using Lannono.Base;
using Lannono.Proto.FM;

namespace Lannono.DataMgr.Wrapper
{
    /// <summary>
    /// Refines by refine id and level.
    /// </summary>
    public static class RefineUpgradeHash
    {
        private static DataHash<RefineUpgradeData> _hash = new DataHash<RefineUpgradeData>("RefineUpgradeHash");

        internal static void Load()
        {
            _hash = new DataHash<RefineUpgradeData>("RefineUpgradeHash");
            foreach (var unit in WrapperMgr.Read<RefineUpgradeData>("RefineUpgradeHash"))
            {
                // Combining id and level into one key lets two rows with the same id but different
                // levels keep separate entries.
                _hash.Add(DataHash<RefineUpgradeData>.Key(unit.id, unit.level), unit);
            }
        }

        /// <summary>
        /// id and level must be the pair a row was stored under; notice is forwarded unchanged.
        /// </summary>
        public static RefineUpgradeData GetUnit(int id, int level, bool notice = true)
        {
            return _hash.GetUnit(id, level, notice);
        }
    }
}
