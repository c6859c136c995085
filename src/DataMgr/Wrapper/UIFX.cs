/*
 * Builds the UI effect table from the "UIFX" data file, keyed by row id, and gives it out only as
 * one list of every row.
 */
using System.Collections.Generic;
using Lannono.Base;
using Lannono.Proto.FM;

namespace Lannono.DataMgr.Wrapper
{
    /// <summary>
    /// The effects played on UI events; id is the event.
    /// </summary>
    public static class UIFX
    {
        private static DataHash<UiFxData> _hash = new DataHash<UiFxData>("UIFX");

        internal static void Load()
        {
            // A fresh DataHash on each Load means a reload replaces the rows rather than adding to
            // them.
            _hash = new DataHash<UiFxData>("UIFX");
            foreach (var unit in WrapperMgr.Read<UiFxData>("UIFX"))
            {
                _hash.Add(unit.id, unit);
            }
        }

        public static List<UiFxData> GetUnits()
        {
            return _hash.GetUnits();
        }
    }
}
