/*
 * Holds the PhaseTrailData rows of "PhaseTrailHash" keyed by their id field, for lookup through
 * GetUnit. Load must have filled the hash first.
 */
using Lannono.Base;
using Lannono.Proto.FM;

namespace Lannono.DataMgr.Wrapper
{
    /// <summary>
    /// Weapon trails by phase id.
    /// </summary>
    public static class PhaseTrailHash
    {
        private static DataHash<PhaseTrailData> _hash = new DataHash<PhaseTrailData>("PhaseTrailHash");

        internal static void Load()
        {
            // Swapping in a new hash on every Load makes a reload replace the trails.
            _hash = new DataHash<PhaseTrailData>("PhaseTrailHash");
            foreach (var unit in WrapperMgr.Read<PhaseTrailData>("PhaseTrailHash"))
            {
                _hash.Add(unit.id, unit);
            }
        }

        /// <summary>
        /// notice is passed on to the DataHash lookup.
        /// </summary>
        public static PhaseTrailData GetUnit(int id, bool notice = true)
        {
            return _hash.GetUnit(id, notice);
        }
    }
}
