/*
 * Keys each EquipStrengthData row of the EquipUpgradeHash table by its strength level and
 * equipment level together, and looks rows up by that pair.
 */
using Lannono.Base;
using Lannono.Proto.FM;

namespace Lannono.DataMgr.Wrapper
{
    /// <summary>
    /// Strengthening costs by strength level and equipment level.
    /// </summary>
    public static class EquipUpgradeHash
    {
        private static DataHash<EquipStrengthData> _hash = new DataHash<EquipStrengthData>("EquipUpgradeHash");

        internal static void Load()
        {
            _hash = new DataHash<EquipStrengthData>("EquipUpgradeHash");
            foreach (var unit in WrapperMgr.Read<EquipStrengthData>("EquipUpgradeHash"))
            {
                // Strength level comes first in the key, then equip_level, and GetUnit takes them
                // in that order.
                _hash.Add(DataHash<EquipStrengthData>.Key(unit.level, unit.equip_level), unit);
            }
        }

        public static EquipStrengthData GetUnit(int level, int equip_level, bool notice = true)
        {
            return _hash.GetUnit(level, equip_level, notice);
        }
    }
}
