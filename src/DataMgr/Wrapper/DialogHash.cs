/*
 * Fills a DataHash from the DialogHash rows by id, and hands lookups, with their notice flag, on
 * to it.
 */
using Lannono.Base;
using Lannono.Proto.FM;

namespace Lannono.DataMgr.Wrapper
{
    /// <summary>
    /// Dialog lines by id.
    /// </summary>
    public static class DialogHash
    {
        private static DataHash<DialogData> _hash = new DataHash<DialogData>("DialogHash");

        internal static void Load()
        {
            // Replacing the table drops the rows of any earlier load.
            _hash = new DataHash<DialogData>("DialogHash");
            foreach (var unit in WrapperMgr.Read<DialogData>("DialogHash"))
            {
                _hash.Add(unit.id, unit);
            }
        }

        public static DialogData GetUnit(int id, bool notice = true)
        {
            return _hash.GetUnit(id, notice);
        }
    }
}
