using System.Collections.Generic;
using Lannono.Base;
using Lannono.Proto.FM;

namespace Lannono.DataMgr.Wrapper
{
    /// <summary>
    /// The named points of the world map.
    /// </summary>
    public static class Points
    {
        private static DataHash<PointData> _hash = new DataHash<PointData>("Points");

        internal static void Load()
        {
            _hash = new DataHash<PointData>("Points");
            foreach (var unit in WrapperMgr.Read<PointData>("Points"))
            {
                _hash.Add(unit.id, unit);
            }
        }

        /// <summary>
        /// Every named point: the monster point ids of the layouts with their names.
        /// </summary>
        public static List<PointData> GetMonsterName()
        {
            return _hash.GetUnits();
        }
    }
}
