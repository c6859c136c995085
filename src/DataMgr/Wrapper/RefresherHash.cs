/*
 * Keeps the refresher rows of "RefresherHash" keyed by id, so GetUnit can fetch one after Load has
 * filled the hash.
 */
using Lannono.Base;
using Lannono.Proto.FM;

namespace Lannono.DataMgr.Wrapper
{
    /// <summary>
    /// Monster refreshers by id.
    /// </summary>
    public static class RefresherHash
    {
        private static DataHash<RefresherData> _hash = new DataHash<RefresherData>("RefresherHash");

        internal static void Load()
        {
            // Each Load builds a new hash, so a reload replaces the refreshers instead of merging
            // them.
            _hash = new DataHash<RefresherData>("RefresherHash");
            foreach (var unit in WrapperMgr.Read<RefresherData>("RefresherHash"))
            {
                _hash.Add(unit.id, unit);
            }
        }

        /// <summary>
        /// notice passes through to DataHash.GetUnit.
        /// </summary>
        public static RefresherData GetUnit(int id, bool notice = true)
        {
            return _hash.GetUnit(id, notice);
        }
    }
}
