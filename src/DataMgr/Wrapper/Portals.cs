using System.Collections.Generic;
using Lannono.Base;
using Lannono.Proto.FM;

namespace Lannono.DataMgr.Wrapper
{
    /// <summary>
    /// Portals by id.
    /// </summary>
    public static class Portals
    {
        private const int SmallMapType = 1;

        private static DataHash<PortalData> _hash = new DataHash<PortalData>("Portals");

        internal static void Load()
        {
            _hash = new DataHash<PortalData>("Portals");
            foreach (var unit in WrapperMgr.Read<PortalData>("Portals"))
            {
                _hash.Add(unit.id, unit);
            }
        }

        public static PortalData GetUnit(int id, bool notice = true)
        {
            return _hash.GetUnit(id, notice);
        }

        public static List<PortalData> GetUnits()
        {
            return _hash.GetUnits();
        }

        /// <summary>
        /// The portals of type 1, those that the world map teleports to.
        /// </summary>
        public static List<PortalData> GetSmallMaps()
        {
            return _hash.GetUnits().FindAll(e => e.type == SmallMapType);
        }

        /// <summary>
        /// The layout entities (entity_id) of the portals of GetSmallMaps.
        /// </summary>
        public static List<int> GetSmallMapPointIDs()
        {
            return GetSmallMaps().ConvertAll(e => e.entity_id);
        }
    }
}
