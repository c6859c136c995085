/*
 * Keeps the RefineDecomposeData rows of "RefineDecomposeHash" keyed by id. They are exposed only
 * as the full list through GetUnits, which holds rows once Load has run.
 */
using System.Collections.Generic;
using Lannono.Base;
using Lannono.Proto.FM;

namespace Lannono.DataMgr.Wrapper
{
    /// <summary>
    /// What decomposing refines gives back.
    /// </summary>
    public static class RefineDecomposeHash
    {
        private static DataHash<RefineDecomposeData> _hash = new DataHash<RefineDecomposeData>("RefineDecomposeHash");

        internal static void Load()
        {
            // Each Load starts from a new hash, so a reload replaces the rows rather than adding
            // to them.
            _hash = new DataHash<RefineDecomposeData>("RefineDecomposeHash");
            foreach (var unit in WrapperMgr.Read<RefineDecomposeData>("RefineDecomposeHash"))
            {
                _hash.Add(unit.id, unit);
            }
        }

        /// <summary>
        /// Gives all loaded rows in DataHash.GetUnits order, without filtering.
        /// </summary>
        public static List<RefineDecomposeData> GetUnits()
        {
            return _hash.GetUnits();
        }
    }
}
