/*
 * Holds the growth fund table read from the "WelfareGrowthFund" data file. Unlike most tables, it
 * is keyed by each row's level, not by an id, and it hands out every row.
 */
using System.Collections.Generic;
using Lannono.Base;
using Lannono.Proto.FM;

namespace Lannono.DataMgr.Wrapper
{
    /// <summary>
    /// The growth fund gifts by level.
    /// </summary>
    public static class WelfareGrowthFund
    {
        private static DataHash<DailyGrowthFundData> _hash = new DataHash<DailyGrowthFundData>("WelfareGrowthFund");

        internal static void Load()
        {
            _hash = new DataHash<DailyGrowthFundData>("WelfareGrowthFund");
            foreach (var unit in WrapperMgr.Read<DailyGrowthFundData>("WelfareGrowthFund"))
            {
                // Each level is a key, so each level should appear once in the file; DataHash.Add
                // decides what happens to a second row with the same level.
                _hash.Add(unit.level, unit);
            }
        }

        public static List<DailyGrowthFundData> GetUnits()
        {
            return _hash.GetUnits();
        }
    }
}
