/*
 * Holds the playing rows of "PlayingHash" keyed by id. It offers lookup by id, the full list, and
 * two filtered lists, and each of them depends on Load having filled the hash first.
 */
using System.Collections.Generic;
using Lannono.Base;
using Lannono.Proto.FM;

namespace Lannono.DataMgr.Wrapper
{
    /// <summary>
    /// Playings by id.
    /// </summary>
    public static class PlayingHash
    {
        private static DataHash<PlayingData> _hash = new DataHash<PlayingData>("PlayingHash");

        internal static void Load()
        {
            // Rebuilt on each Load, so a reload replaces every playing.
            _hash = new DataHash<PlayingData>("PlayingHash");
            foreach (var unit in WrapperMgr.Read<PlayingData>("PlayingHash"))
            {
                _hash.Add(unit.id, unit);
            }
        }

        public static PlayingData GetUnit(int id, bool notice = true)
        {
            return _hash.GetUnit(id, notice);
        }

        public static List<PlayingData> GetUnits()
        {
            return _hash.GetUnits();
        }

        /// <summary>
        /// Scans all rows on each call and keeps those whose category equals the enum's integer
        /// value. FindAll returns a new list, which is empty when nothing matches.
        /// </summary>
        public static List<PlayingData> GetPlayings(PlayingCategory category)
        {
            return _hash.GetUnits().FindAll(e => e.category == (int)category);
        }

        /// <summary>
        /// Uses the same full scan, this time matching tag_name against the tag's integer value.
        /// </summary>
        public static List<PlayingData> GetTagPlayings(PlayingTag tag)
        {
            return _hash.GetUnits().FindAll(e => e.tag_name == (int)tag);
        }
    }
}
