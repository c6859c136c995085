/*
 * Reads the PlayingMatchingLvData rows of "PlayingMatchingLvHash" and keys them by id. Only the
 * whole set is exposed, through GetUnits, so callers cannot fetch a single rank by id here. Load
 * must run first.
 */
using System.Collections.Generic;
using Lannono.Base;
using Lannono.Proto.FM;

namespace Lannono.DataMgr.Wrapper
{
    /// <summary>
    /// The matching ranks, lowest score first.
    /// </summary>
    public static class PlayingMatchingLvHash
    {
        private static DataHash<PlayingMatchingLvData> _hash = new DataHash<PlayingMatchingLvData>("PlayingMatchingLvHash");

        internal static void Load()
        {
            // Starting from a new hash lets a reload replace the ranks rather than append to them.
            _hash = new DataHash<PlayingMatchingLvData>("PlayingMatchingLvHash");
            foreach (var unit in WrapperMgr.Read<PlayingMatchingLvData>("PlayingMatchingLvHash"))
            {
                _hash.Add(unit.id, unit);
            }
        }

        /// <summary>
        /// The order of the list is whatever DataHash.GetUnits yields.
        /// </summary>
        public static List<PlayingMatchingLvData> GetUnits()
        {
            return _hash.GetUnits();
        }
    }
}
