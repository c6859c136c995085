using System.Collections.Generic;
using Lannono.Base;
using Lannono.Proto.FM;

namespace Lannono.DataMgr.Wrapper
{
    /// <summary>
    /// The drops of each drop group.
    /// </summary>
    public static class DropHash
    {
        private static DataMultiHash<DropData> _hash = new DataMultiHash<DropData>("DropHash");

        internal static void Load()
        {
            _hash = new DataMultiHash<DropData>("DropHash");
            foreach (var unit in WrapperMgr.Read<DropData>("DropHash"))
            {
                _hash.Add(unit.id, unit);
            }
        }

        /// <summary>
        /// Every row under the id, or an empty list.
        /// </summary>
        public static List<DropData> GetUnit(int id, bool notice = true)
        {
            return _hash.GetUnit(id, notice);
        }
    }
}
