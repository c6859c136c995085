/*
 * Maps the rows of the "MonsterHeadHash" table by their id field for single lookups through
 * GetUnit. Nothing can be found until Load has run.
 */
using Lannono.Base;
using Lannono.Proto.FM;

namespace Lannono.DataMgr.Wrapper
{
    /// <summary>
    /// Head portraits by model id.
    /// </summary>
    public static class MonsterHeadHash
    {
        private static DataHash<MonsterHeadData> _hash = new DataHash<MonsterHeadData>("MonsterHeadHash");

        internal static void Load()
        {
            // Rebuilt from nothing on each Load, so rows from an earlier load do not linger beside
            // the new ones.
            _hash = new DataHash<MonsterHeadData>("MonsterHeadHash");
            foreach (var unit in WrapperMgr.Read<MonsterHeadData>("MonsterHeadHash"))
            {
                _hash.Add(unit.id, unit);
            }
        }

        /// <summary>
        /// notice is passed to the DataHash lookup as given.
        /// </summary>
        public static MonsterHeadData GetUnit(int id, bool notice = true)
        {
            return _hash.GetUnit(id, notice);
        }
    }
}
