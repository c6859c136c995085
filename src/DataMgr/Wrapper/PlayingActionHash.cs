/*
 * Keeps the PlayingActionData rows of "PlayingActionHash" keyed by id, so GetUnit can return one
 * once Load has run.
 */
using Lannono.Base;
using Lannono.Proto.FM;

namespace Lannono.DataMgr.Wrapper
{
    /// <summary>
    /// Playing actions by id.
    /// </summary>
    public static class PlayingActionHash
    {
        private static DataHash<PlayingActionData> _hash = new DataHash<PlayingActionData>("PlayingActionHash");

        internal static void Load()
        {
            // A new hash on each Load means a reload replaces the actions instead of adding to
            // them.
            _hash = new DataHash<PlayingActionData>("PlayingActionHash");
            foreach (var unit in WrapperMgr.Read<PlayingActionData>("PlayingActionHash"))
            {
                _hash.Add(unit.id, unit);
            }
        }

        /// <summary>
        /// notice goes through unchanged to DataHash.GetUnit.
        /// </summary>
        public static PlayingActionData GetUnit(int id, bool notice = true)
        {
            return _hash.GetUnit(id, notice);
        }
    }
}
