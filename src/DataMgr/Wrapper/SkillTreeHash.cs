/*
 * Holds the skill tree table read by WrapperMgr.Read, keyed by each row's id, and serves one row
 * by id or every row. WrapperMgr.Load calls this Load after SkillHash.Load.
 */
using System.Collections.Generic;
using Lannono.Base;
using Lannono.Proto.FM;

namespace Lannono.DataMgr.Wrapper
{
    /// <summary>
    /// The skill tree by skill id.
    /// </summary>
    public static class SkillTreeHash
    {
        private static DataHash<SkillTreeData> _hash = new DataHash<SkillTreeData>("SkillTreeHash");

        internal static void Load()
        {
            // The DataHash is replaced before the file is read, so a reload starts from nothing,
            // and a Read that throws leaves this table empty.
            _hash = new DataHash<SkillTreeData>("SkillTreeHash");
            foreach (var unit in WrapperMgr.Read<SkillTreeData>("SkillTreeHash"))
            {
                _hash.Add(unit.id, unit);
            }
        }

        public static SkillTreeData GetUnit(int id, bool notice = true)
        {
            return _hash.GetUnit(id, notice);
        }

        public static List<SkillTreeData> GetUnits()
        {
            return _hash.GetUnits();
        }
    }
}
