/*
 * Fills a DataHash with the GuideHash rows by id, and offers one step through GetUnit and the
 * hash's whole row list through GetUnits.
 */
using System.Collections.Generic;
using Lannono.Base;
using Lannono.Proto.FM;

namespace Lannono.DataMgr.Wrapper
{
    /// <summary>
    /// Guide steps by id.
    /// </summary>
    public static class GuideHash
    {
        private static DataHash<GuideData> _hash = new DataHash<GuideData>("GuideHash");

        internal static void Load()
        {
            // A new table each load, so no earlier steps remain after a reload.
            _hash = new DataHash<GuideData>("GuideHash");
            foreach (var unit in WrapperMgr.Read<GuideData>("GuideHash"))
            {
                _hash.Add(unit.id, unit);
            }
        }

        public static GuideData GetUnit(int id, bool notice = true)
        {
            return _hash.GetUnit(id, notice);
        }

        public static List<GuideData> GetUnits()
        {
            return _hash.GetUnits();
        }
    }
}
