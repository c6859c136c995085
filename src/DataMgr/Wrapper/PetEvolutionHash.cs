/*
 * Reads the PetEvolutionData rows of "PetEvolutionHash" and stores each under its id field, so
 * that GetUnit can return one. Load must run before lookups see any row.
 */
using Lannono.Base;
using Lannono.Proto.FM;

namespace Lannono.DataMgr.Wrapper
{
    /// <summary>
    /// Pet evolutions by pet id.
    /// </summary>
    public static class PetEvolutionHash
    {
        private static DataHash<PetEvolutionData> _hash = new DataHash<PetEvolutionData>("PetEvolutionHash");

        internal static void Load()
        {
            // Each Load swaps in a new hash, so stale rows from a previous load are gone.
            _hash = new DataHash<PetEvolutionData>("PetEvolutionHash");
            foreach (var unit in WrapperMgr.Read<PetEvolutionData>("PetEvolutionHash"))
            {
                _hash.Add(unit.id, unit);
            }
        }

        /// <summary>
        /// notice is forwarded to the DataHash lookup.
        /// </summary>
        public static PetEvolutionData GetUnit(int id, bool notice = true)
        {
            return _hash.GetUnit(id, notice);
        }
    }
}
