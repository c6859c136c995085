/*
 * Holds the monster collider rows read from the "MonsterColliderHash" table, each stored under its
 * id field, and hands single rows back through GetUnit. Load has to run before any lookup can find
 * a row.
 */
using Lannono.Base;
using Lannono.Proto.FM;

namespace Lannono.DataMgr.Wrapper
{
    /// <summary>
    /// Monster colliders by monster id.
    /// </summary>
    public static class MonsterColliderHash
    {
        private static DataHash<MonsterColliderData> _hash = new DataHash<MonsterColliderData>("MonsterColliderHash");

        /// <summary>
        /// Builds a new hash and swaps it in, so a second Load replaces the rows of the first
        /// rather than adding to them.
        /// </summary>
        internal static void Load()
        {
            _hash = new DataHash<MonsterColliderData>("MonsterColliderHash");
            foreach (var unit in WrapperMgr.Read<MonsterColliderData>("MonsterColliderHash"))
            {
                _hash.Add(unit.id, unit);
            }
        }

        /// <summary>
        /// notice is handed unchanged to the DataHash lookup.
        /// </summary>
        public static MonsterColliderData GetUnit(int id, bool notice = true)
        {
            return _hash.GetUnit(id, notice);
        }
    }
}
