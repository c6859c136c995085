/*
 * Reads the EquipDurableHash rows into a DataHash keyed by equipment data id, and GetUnit returns
 * the repair-cost row for one id.
 */
using Lannono.Base;
using Lannono.Proto.FM;

namespace Lannono.DataMgr.Wrapper
{
    /// <summary>
    /// Repair costs by equipment data id.
    /// </summary>
    public static class EquipDurableHash
    {
        private static DataHash<EquipDurableData> _hash = new DataHash<EquipDurableData>("EquipDurableHash");

        internal static void Load()
        {
            // A fresh table per load, so rows from a previous load do not stay behind.
            _hash = new DataHash<EquipDurableData>("EquipDurableHash");
            foreach (var unit in WrapperMgr.Read<EquipDurableData>("EquipDurableHash"))
            {
                _hash.Add(unit.id, unit);
            }
        }

        public static EquipDurableData GetUnit(int id, bool notice = true)
        {
            return _hash.GetUnit(id, notice);
        }
    }
}
