using System.Collections.Generic;
using Lannono.Base;
using Lannono.Proto.FM;

namespace Lannono.DataMgr.Wrapper
{
    /// <summary>
    /// The action chain of each playing.
    /// </summary>
    public static class PlayingActionChainHash
    {
        private static DataMultiHash<PlayingActionChainData> _hash = new DataMultiHash<PlayingActionChainData>("PlayingActionChainHash");

        internal static void Load()
        {
            _hash = new DataMultiHash<PlayingActionChainData>("PlayingActionChainHash");
            foreach (var unit in WrapperMgr.Read<PlayingActionChainData>("PlayingActionChainHash"))
            {
                _hash.Add(unit.id, unit);
            }
        }

        /// <summary>
        /// Every row under the id, or an empty list.
        /// </summary>
        public static List<PlayingActionChainData> GetUnit(int id, bool notice = true)
        {
            return _hash.GetUnit(id, notice);
        }
    }
}
