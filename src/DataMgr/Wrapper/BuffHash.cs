/*
 * Loads the BuffHash rows into a DataHash keyed by buff id, and GetUnit passes its notice flag on
 * to that hash.
 */
using Lannono.Base;
using Lannono.Proto.FM;

namespace Lannono.DataMgr.Wrapper
{
    /// <summary>
    /// Buffs by id.
    /// </summary>
    public static class BuffHash
    {
        private static DataHash<BuffData> _hash = new DataHash<BuffData>("BuffHash");

        internal static void Load()
        {
            // Each load starts with a new table, so rows from an earlier load are not kept.
            _hash = new DataHash<BuffData>("BuffHash");
            foreach (var unit in WrapperMgr.Read<BuffData>("BuffHash"))
            {
                _hash.Add(unit.id, unit);
            }
        }

        public static BuffData GetUnit(int id, bool notice = true)
        {
            return _hash.GetUnit(id, notice);
        }
    }
}
