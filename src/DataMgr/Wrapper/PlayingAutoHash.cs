using System.Collections.Generic;
using Lannono.Base;
using Lannono.Proto.FM;

namespace Lannono.DataMgr.Wrapper
{
    /// <summary>
    /// The auto-run steps of each playing.
    /// </summary>
    public static class PlayingAutoHash
    {
        private static DataMultiHash<PlayingAutoData> _hash = new DataMultiHash<PlayingAutoData>("PlayingAutoHash");

        internal static void Load()
        {
            _hash = new DataMultiHash<PlayingAutoData>("PlayingAutoHash");
            foreach (var unit in WrapperMgr.Read<PlayingAutoData>("PlayingAutoHash"))
            {
                _hash.Add(unit.id, unit);
            }
        }

        /// <summary>
        /// Every row under the id, or an empty list.
        /// </summary>
        public static List<PlayingAutoData> GetUnit(int id, bool notice = true)
        {
            return _hash.GetUnit(id, notice);
        }
    }
}
