/*
 * Holds the pet rows of "PetHash" keyed by id and hands them out either one at a time by id or all
 * together. Lookups find nothing until Load has filled the hash.
 */
using System.Collections.Generic;
using Lannono.Base;
using Lannono.Proto.FM;

namespace Lannono.DataMgr.Wrapper
{
    /// <summary>
    /// Pets by id.
    /// </summary>
    public static class PetHash
    {
        private static DataHash<PetData> _hash = new DataHash<PetData>("PetHash");

        internal static void Load()
        {
            // Rebuilt on every Load, so reloading replaces the pet set.
            _hash = new DataHash<PetData>("PetHash");
            foreach (var unit in WrapperMgr.Read<PetData>("PetHash"))
            {
                _hash.Add(unit.id, unit);
            }
        }

        public static PetData GetUnit(int id, bool notice = true)
        {
            return _hash.GetUnit(id, notice);
        }

        /// <summary>
        /// Returns every loaded pet as DataHash.GetUnits gives them, with no filtering.
        /// </summary>
        public static List<PetData> GetUnits()
        {
            return _hash.GetUnits();
        }
    }
}
