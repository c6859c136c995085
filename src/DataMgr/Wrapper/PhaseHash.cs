/*
 * Keeps the skill phase rows of the "PhaseHash" table keyed by id, for GetUnit to fetch after Load
 * has run.
 */
using Lannono.Base;
using Lannono.Proto.FM;

namespace Lannono.DataMgr.Wrapper
{
    /// <summary>
    /// Skill phases by id.
    /// </summary>
    public static class PhaseHash
    {
        private static DataHash<PhaseData> _hash = new DataHash<PhaseData>("PhaseHash");

        internal static void Load()
        {
            // A new hash per Load means a reload replaces the phases rather than merging them.
            _hash = new DataHash<PhaseData>("PhaseHash");
            foreach (var unit in WrapperMgr.Read<PhaseData>("PhaseHash"))
            {
                _hash.Add(unit.id, unit);
            }
        }

        /// <summary>
        /// notice goes unchanged to DataHash.GetUnit.
        /// </summary>
        public static PhaseData GetUnit(int id, bool notice = true)
        {
            return _hash.GetUnit(id, notice);
        }
    }
}
