using System.Collections.Generic;
using Lannono.Base;

namespace Lannono.DataMgr.Wrapper
{
    /// <summary>
    /// The maps of the world map grouped by region.
    /// </summary>
    public static class MapData
    {
        private static DataMultiHash<Proto.FM.MapData> _hash = new DataMultiHash<Proto.FM.MapData>("MapData");

        internal static void Load()
        {
            _hash = new DataMultiHash<Proto.FM.MapData>("MapData");
            foreach (var unit in WrapperMgr.Read<Proto.FM.MapData>("MapData"))
            {
                _hash.Add(unit.group, unit);
            }
        }

        /// <summary>
        /// The rows grouped by id.
        /// </summary>
        public static List<List<Proto.FM.MapData>> GetUnits()
        {
            return _hash.GetUnits();
        }
    }
}
