/*
 * Reads the ItemHash rows into a DataHash keyed by item data id, with GetUnit for one item and
 * GetUnits for the hash's row list.
 */
using System.Collections.Generic;
using Lannono.Base;
using Lannono.Proto.FM;

namespace Lannono.DataMgr.Wrapper
{
    /// <summary>
    /// Items by data id.
    /// </summary>
    public static class ItemHash
    {
        private static DataHash<ItemData> _hash = new DataHash<ItemData>("ItemHash");

        internal static void Load()
        {
            // Reloading builds a new table instead of adding to the old one.
            _hash = new DataHash<ItemData>("ItemHash");
            foreach (var unit in WrapperMgr.Read<ItemData>("ItemHash"))
            {
                _hash.Add(unit.id, unit);
            }
        }

        public static ItemData GetUnit(int id, bool notice = true)
        {
            return _hash.GetUnit(id, notice);
        }

        public static List<ItemData> GetUnits()
        {
            return _hash.GetUnits();
        }
    }
}
