using System.Collections.Generic;
using Lannono.Base;
using Lannono.Proto.FM;

namespace Lannono.DataMgr.Wrapper
{
    /// <summary>
    /// The awards of the daily welfare activities, by activity type.
    /// </summary>
    public static class WelfareDaily
    {
        private static DataMultiHash<WelfareData> _hash = new DataMultiHash<WelfareData>("WelfareDaily");

        internal static void Load()
        {
            _hash = new DataMultiHash<WelfareData>("WelfareDaily");
            foreach (var unit in WrapperMgr.Read<WelfareData>("WelfareDaily"))
            {
                _hash.Add(unit.id, unit);
            }
        }

        /// <summary>
        /// Every row under the id, or an empty list.
        /// </summary>
        public static List<WelfareData> GetUnit(int id, bool notice = true)
        {
            return _hash.GetUnit(id, notice);
        }

        /// <summary>
        /// The award of an activity type at a unit (level, day or step), or null.
        /// </summary>
        public static WelfareData GetWelfareData(int type, int unit)
        {
            return _hash.GetUnit(type, false).Find(e => e.unit == unit);
        }
    }
}
