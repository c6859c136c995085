/*
 * Loads the AmuletUpgradeHash rows into a DataHash under a key joined from each row's id and
 * level, and looks rows up by that same pair.
 */
using Lannono.Base;
using Lannono.Proto.FM;

namespace Lannono.DataMgr.Wrapper
{
    /// <summary>
    /// Amulet upgrade costs by amulet and level.
    /// </summary>
    public static class AmuletUpgradeHash
    {
        private static DataHash<AmuletUpgradeData> _hash = new DataHash<AmuletUpgradeData>("AmuletUpgradeHash");

        internal static void Load()
        {
            _hash = new DataHash<AmuletUpgradeData>("AmuletUpgradeHash");
            foreach (var unit in WrapperMgr.Read<AmuletUpgradeData>("AmuletUpgradeHash"))
            {
                // The key puts id before level, so GetUnit below must take its arguments in that
                // order too.
                _hash.Add(DataHash<AmuletUpgradeData>.Key(unit.id, unit.level), unit);
            }
        }

        public static AmuletUpgradeData GetUnit(int id, int level, bool notice = true)
        {
            return _hash.GetUnit(id, level, notice);
        }
    }
}
