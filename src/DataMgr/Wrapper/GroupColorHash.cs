using System.Collections.Generic;
using Lannono.Base;
using Lannono.Proto.FM;

namespace Lannono.DataMgr.Wrapper
{
    /// <summary>
    /// Which group colours may attack which, grouped by attacker colour.
    /// </summary>
    public static class GroupColorHash
    {
        private static DataMultiHash<GroupColorData> _hash = new DataMultiHash<GroupColorData>("GroupColorHash");

        internal static void Load()
        {
            _hash = new DataMultiHash<GroupColorData>("GroupColorHash");
            foreach (var unit in WrapperMgr.Read<GroupColorData>("GroupColorHash"))
            {
                _hash.Add(unit.color, unit);
            }
        }

        /// <summary>
        /// The rows grouped by id.
        /// </summary>
        public static List<List<GroupColorData>> GetUnits()
        {
            return _hash.GetUnits();
        }
    }
}
