/*
 * Fills a DataHash from the BuffRangeHash rows, one per buff id, and serves lookups by that id.
 */
using Lannono.Base;
using Lannono.Proto.FM;

namespace Lannono.DataMgr.Wrapper
{
    /// <summary>
    /// The ranges of trap buffs by buff id.
    /// </summary>
    public static class BuffRangeHash
    {
        /// <summary>
        /// The initializer sets a table before Load runs, so an early GetUnit does not meet a null
        /// field.
        /// </summary>
        private static DataHash<BuffRangeData> _hash = new DataHash<BuffRangeData>("BuffRangeHash");

        internal static void Load()
        {
            _hash = new DataHash<BuffRangeData>("BuffRangeHash");
            foreach (var unit in WrapperMgr.Read<BuffRangeData>("BuffRangeHash"))
            {
                _hash.Add(unit.id, unit);
            }
        }

        public static BuffRangeData GetUnit(int id, bool notice = true)
        {
            return _hash.GetUnit(id, notice);
        }
    }
}
