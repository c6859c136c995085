/*
 * Keeps the monster rows of the "MonsterHash" table keyed by their id field, so GetUnit can fetch
 * one once Load has filled the hash.
 */
using Lannono.Base;
using Lannono.Proto.FM;

namespace Lannono.DataMgr.Wrapper
{
    /// <summary>
    /// Monsters by id.
    /// </summary>
    public static class MonsterHash
    {
        private static DataHash<MonsterData> _hash = new DataHash<MonsterData>("MonsterHash");

        internal static void Load()
        {
            // A fresh hash on every Load means that reloading drops the old rows instead of
            // stacking new ones onto them.
            _hash = new DataHash<MonsterData>("MonsterHash");
            foreach (var unit in WrapperMgr.Read<MonsterData>("MonsterHash"))
            {
                _hash.Add(unit.id, unit);
            }
        }

        /// <summary>
        /// notice goes straight through to DataHash.GetUnit.
        /// </summary>
        public static MonsterData GetUnit(int id, bool notice = true)
        {
            return _hash.GetUnit(id, notice);
        }
    }
}
