/*
 * Holds the wing upgrade table read from the "WingUpgradeHash" data file. Each row is stored under
 * a key combined from its wing id and its level.
 */
using Lannono.Base;
using Lannono.Proto.FM;

namespace Lannono.DataMgr.Wrapper
{
    /// <summary>
    /// Wing upgrade costs by wing and level.
    /// </summary>
    public static class WingUpgradeHash
    {
        private static DataHash<WingUpgradeData> _hash = new DataHash<WingUpgradeData>("WingUpgradeHash");

        internal static void Load()
        {
            _hash = new DataHash<WingUpgradeData>("WingUpgradeHash");
            foreach (var unit in WrapperMgr.Read<WingUpgradeData>("WingUpgradeHash"))
            {
                // Rows go in under DataHash.Key(id, level), and GetUnit asks the same DataHash
                // with id and level. A row for wing 5 at level 3 is found only by asking for id 5
                // and level 3.
                _hash.Add(DataHash<WingUpgradeData>.Key(unit.id, unit.level), unit);
            }
        }

        public static WingUpgradeData GetUnit(int id, int level, bool notice = true)
        {
            return _hash.GetUnit(id, level, notice);
        }
    }
}
