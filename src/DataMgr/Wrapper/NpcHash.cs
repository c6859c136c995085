/*
 * Keeps the NPC rows of the "NpcHash" table keyed by id, for lookup through GetUnit once Load has
 * filled the hash.
 */
using Lannono.Base;
using Lannono.Proto.FM;

namespace Lannono.DataMgr.Wrapper
{
    /// <summary>
    /// NPCs by id.
    /// </summary>
    public static class NpcHash
    {
        private static DataHash<NpcData> _hash = new DataHash<NpcData>("NpcHash");

        internal static void Load()
        {
            // Starting from a new hash makes a reload replace every NPC row.
            _hash = new DataHash<NpcData>("NpcHash");
            foreach (var unit in WrapperMgr.Read<NpcData>("NpcHash"))
            {
                _hash.Add(unit.id, unit);
            }
        }

        /// <summary>
        /// notice passes through to DataHash.GetUnit unchanged.
        /// </summary>
        public static NpcData GetUnit(int id, bool notice = true)
        {
            return _hash.GetUnit(id, notice);
        }
    }
}
