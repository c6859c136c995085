/*
 * Keeps the PlayingTriesLimitData rows of "PlayingTriesLimit" keyed by id. They are handed out one
 * at a time by id or as the full list, and both are empty of rows until Load has run.
 */
using System.Collections.Generic;
using Lannono.Base;
using Lannono.Proto.FM;

namespace Lannono.DataMgr.Wrapper
{
    /// <summary>
    /// How often each playing may be entered.
    /// </summary>
    public static class PlayingTriesLimit
    {
        private static DataHash<PlayingTriesLimitData> _hash = new DataHash<PlayingTriesLimitData>("PlayingTriesLimit");

        internal static void Load()
        {
            // Each Load builds a fresh hash, so limits from an earlier load do not survive a
            // reload.
            _hash = new DataHash<PlayingTriesLimitData>("PlayingTriesLimit");
            foreach (var unit in WrapperMgr.Read<PlayingTriesLimitData>("PlayingTriesLimit"))
            {
                _hash.Add(unit.id, unit);
            }
        }

        /// <summary>
        /// notice is forwarded unchanged to the DataHash lookup.
        /// </summary>
        public static PlayingTriesLimitData GetUnit(int id, bool notice = true)
        {
            return _hash.GetUnit(id, notice);
        }

        /// <summary>
        /// Gives every loaded limit, unfiltered, as DataHash.GetUnits returns them.
        /// </summary>
        public static List<PlayingTriesLimitData> GetUnits()
        {
            return _hash.GetUnits();
        }
    }
}
