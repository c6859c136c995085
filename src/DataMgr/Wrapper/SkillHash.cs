/*
 * Holds the skill table that WrapperMgr.Read builds from the "SkillHash" data file, keyed by each
 * row's id. It serves one row by id or every row, and until Load runs it holds an empty DataHash.
 */
using System.Collections.Generic;
using Lannono.Base;
using Lannono.Proto.FM;

namespace Lannono.DataMgr.Wrapper
{
    /// <summary>
    /// Skills by id.
    /// </summary>
    public static class SkillHash
    {
        private static DataHash<SkillData> _hash = new DataHash<SkillData>("SkillHash");

        internal static void Load()
        {
            // A new DataHash replaces the old one before reading, so a second Load rebuilds the
            // table rather than adding the rows again.
            _hash = new DataHash<SkillData>("SkillHash");
            foreach (var unit in WrapperMgr.Read<SkillData>("SkillHash"))
            {
                _hash.Add(unit.id, unit);
            }
        }

        public static SkillData GetUnit(int id, bool notice = true)
        {
            return _hash.GetUnit(id, notice);
        }

        public static List<SkillData> GetUnits()
        {
            return _hash.GetUnits();
        }
    }
}
