/*
 * Loads the EquipHash rows into a DataHash keyed by data id, and serves one row through GetUnit
 * and the hash's row list through GetUnits.
 */
using System.Collections.Generic;
using Lannono.Base;
using Lannono.Proto.FM;

namespace Lannono.DataMgr.Wrapper
{
    /// <summary>
    /// Equipment by data id.
    /// </summary>
    public static class EquipHash
    {
        private static DataHash<EquipData> _hash = new DataHash<EquipData>("EquipHash");

        internal static void Load()
        {
            // Load replaces the table rather than adding to it, so a reload keeps only the newly
            // read rows.
            _hash = new DataHash<EquipData>("EquipHash");
            foreach (var unit in WrapperMgr.Read<EquipData>("EquipHash"))
            {
                _hash.Add(unit.id, unit);
            }
        }

        public static EquipData GetUnit(int id, bool notice = true)
        {
            return _hash.GetUnit(id, notice);
        }

        public static List<EquipData> GetUnits()
        {
            return _hash.GetUnits();
        }
    }
}
