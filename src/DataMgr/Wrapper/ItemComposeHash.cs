/*
 * Loads the ItemComposeHash recipe rows into a DataHash by id, and GetUnit fetches one recipe
 * while GetUnits hands back the hash's row list.
 */
using System.Collections.Generic;
using Lannono.Base;
using Lannono.Proto.FM;

namespace Lannono.DataMgr.Wrapper
{
    /// <summary>
    /// Compose recipes by id.
    /// </summary>
    public static class ItemComposeHash
    {
        private static DataHash<ItemComposeData> _hash = new DataHash<ItemComposeData>("ItemComposeHash");

        internal static void Load()
        {
            // Load swaps in a new table, so a reload does not keep recipes read before.
            _hash = new DataHash<ItemComposeData>("ItemComposeHash");
            foreach (var unit in WrapperMgr.Read<ItemComposeData>("ItemComposeHash"))
            {
                _hash.Add(unit.id, unit);
            }
        }

        public static ItemComposeData GetUnit(int id, bool notice = true)
        {
            return _hash.GetUnit(id, notice);
        }

        public static List<ItemComposeData> GetUnits()
        {
            return _hash.GetUnits();
        }
    }
}
