/*
 * Holds the server level rows keyed by their day field rather than an id. They are handed out one
 * at a time by day or as the whole list, and Load must fill the hash first.
 */
using System.Collections.Generic;
using Lannono.Base;
using Lannono.Proto.FM;

namespace Lannono.DataMgr.Wrapper
{
    /// <summary>
    /// The server level by open days.
    /// </summary>
    public static class ServerLevelHash
    {
        private static DataHash<ServerLevelData> _hash = new DataHash<ServerLevelData>("ServerLevelHash");

        internal static void Load()
        {
            _hash = new DataHash<ServerLevelData>("ServerLevelHash");
            foreach (var unit in WrapperMgr.Read<ServerLevelData>("ServerLevelHash"))
            {
                // Keyed by day, so the id argument of GetUnit is really a day value.
                _hash.Add(unit.day, unit);
            }
        }

        /// <summary>
        /// id is looked up against the day keys stored by Load; notice is forwarded unchanged.
        /// </summary>
        public static ServerLevelData GetUnit(int id, bool notice = true)
        {
            return _hash.GetUnit(id, notice);
        }

        /// <summary>
        /// Gives every loaded level row in DataHash.GetUnits order.
        /// </summary>
        public static List<ServerLevelData> GetUnits()
        {
            return _hash.GetUnits();
        }
    }
}
