using System.Collections.Generic;
using Lannono.Base;
using Lannono.Proto.FM;
using Lannono.Proto.CS;

namespace Lannono.DataMgr.Wrapper
{
    /// <summary>
    /// The entities placed in each layout.
    /// </summary>
    public static class LayoutHash
    {
        private static DataMultiHash<LayoutData> _hash = new DataMultiHash<LayoutData>("LayoutHash");

        internal static void Load()
        {
            _hash = new DataMultiHash<LayoutData>("LayoutHash");
            foreach (var unit in WrapperMgr.Read<LayoutData>("LayoutHash"))
            {
                _hash.Add(unit.id, unit);
            }
        }

        /// <summary>
        /// Every row under the id, or an empty list.
        /// </summary>
        public static List<LayoutData> GetUnit(int id, bool notice = true)
        {
            return _hash.GetUnit(id, notice);
        }

        /// <summary>
        /// Every placement of an entity (entity_val), in any layout.
        /// </summary>
        public static List<LayoutData> GetLayout(int entityVal)
        {
            var layouts = new List<LayoutData>();
            foreach (var group in _hash.GetUnits())
            {
                layouts.AddRange(group.FindAll(e => e.entity_val == entityVal));
            }
            return layouts;
        }

        /// <summary>
        /// The entities of one type placed in a layout.
        /// </summary>
        public static List<LayoutData> GetLayouts(SpaceEntityType type, int layoutId)
        {
            return _hash.GetUnit(layoutId, false).FindAll(e => e.entity_type == (int)type);
        }

        /// <summary>
        /// The monster points of a layout by point id (entity_val).
        /// </summary>
        public static Dictionary<int, LayoutData> GetMonsterPoints(int layoutId)
        {
            var points = new Dictionary<int, LayoutData>();
            foreach (var layout in GetLayouts(SpaceEntityType.SpcoMonster, layoutId))
            {
                points[layout.entity_val] = layout;
            }
            return points;
        }
    }
}
