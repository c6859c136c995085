using System.Collections.Generic;
using Lannono.Base;
using Lannono.Proto.FM;

namespace Lannono.DataMgr.Wrapper
{
    /// <summary>
    /// The role classes by class id.
    /// </summary>
    public static class Career
    {
        private static DataHash<ClassesData> _hash = new DataHash<ClassesData>("Career");

        internal static void Load()
        {
            _hash = new DataHash<ClassesData>("Career");
            foreach (var unit in WrapperMgr.Read<ClassesData>("Career"))
            {
                _hash.Add(unit.id, unit);
            }
        }

        public static ClassesData GetUnit(int id, bool notice = true)
        {
            return _hash.GetUnit(id, notice);
        }

        public static List<ClassesData> GetUnits()
        {
            return _hash.GetUnits();
        }

        /// <summary>
        /// The class row as T; null when it is not one.
        /// </summary>
        public static T GetUnit<T>(int id, bool notice = true) where T : class
        {
            return _hash.GetUnit(id, notice) as T;
        }
    }
}
