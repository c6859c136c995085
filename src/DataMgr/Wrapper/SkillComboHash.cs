/*
 * Holds the combo skill rows of "SkillComboHash" keyed by id. They are served one at a time by id
 * or as the full list, once Load has filled the hash.
 */
using System.Collections.Generic;
using Lannono.Base;
using Lannono.Proto.FM;

namespace Lannono.DataMgr.Wrapper
{
    /// <summary>
    /// Combo skills by id.
    /// </summary>
    public static class SkillComboHash
    {
        private static DataHash<SkillComboData> _hash = new DataHash<SkillComboData>("SkillComboHash");

        internal static void Load()
        {
            // A new hash on every Load means a reload drops the combos of the previous load.
            _hash = new DataHash<SkillComboData>("SkillComboHash");
            foreach (var unit in WrapperMgr.Read<SkillComboData>("SkillComboHash"))
            {
                _hash.Add(unit.id, unit);
            }
        }

        /// <summary>
        /// log fills the same argument that the other wrappers call notice, and it is passed
        /// unchanged to DataHash.GetUnit.
        /// </summary>
        public static SkillComboData GetUnit(int id, bool log = true)
        {
            return _hash.GetUnit(id, log);
        }

        /// <summary>
        /// Returns all loaded combos as DataHash.GetUnits gives them.
        /// </summary>
        public static List<SkillComboData> GetUnits()
        {
            return _hash.GetUnits();
        }
    }
}
