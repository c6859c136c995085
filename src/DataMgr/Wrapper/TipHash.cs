/*
 * Holds the tip table read by WrapperMgr.Read and keyed by row id. It has no single-row lookup, so
 * callers get the whole list and pick tips from it.
 */
using System.Collections.Generic;
using Lannono.Base;
using Lannono.Proto.FM;

namespace Lannono.DataMgr.Wrapper
{
    /// <summary>
    /// The tips shown at role levels.
    /// </summary>
    public static class TipHash
    {
        private static DataHash<TipData> _hash = new DataHash<TipData>("TipHash");

        internal static void Load()
        {
            // A fresh DataHash on each Load makes a reload replace the rows.
            _hash = new DataHash<TipData>("TipHash");
            foreach (var unit in WrapperMgr.Read<TipData>("TipHash"))
            {
                _hash.Add(unit.id, unit);
            }
        }

        public static List<TipData> GetUnits()
        {
            return _hash.GetUnits();
        }
    }
}
