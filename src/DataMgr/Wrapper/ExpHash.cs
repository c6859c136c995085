/*
 * Loads the ExpHash rows into a DataHash keyed by each row's id, and GetUnit fetches one row by
 * that id, passing notice on.
 */
using Lannono.Base;
using Lannono.Proto.FM;

namespace Lannono.DataMgr.Wrapper
{
    /// <summary>
    /// The experience each level needs, by level.
    /// </summary>
    public static class ExpHash
    {
        private static DataHash<ExpData> _hash = new DataHash<ExpData>("ExpHash");

        internal static void Load()
        {
            // Each load starts a new table, dropping the rows of earlier loads.
            _hash = new DataHash<ExpData>("ExpHash");
            foreach (var unit in WrapperMgr.Read<ExpData>("ExpHash"))
            {
                _hash.Add(unit.id, unit);
            }
        }

        public static ExpData GetUnit(int id, bool notice = true)
        {
            return _hash.GetUnit(id, notice);
        }
    }
}
