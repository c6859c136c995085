/*
 * Loads the GuildQuestHash rows into a DataHash keyed by quest id, and GetUnit looks one up,
 * passing notice through.
 */
using Lannono.Base;
using Lannono.Proto.FM;

namespace Lannono.DataMgr.Wrapper
{
    /// <summary>
    /// Guild quests by id.
    /// </summary>
    public static class GuildQuestHash
    {
        /// <summary>
        /// Set at start, so lookups before Load meet a table rather than a null field.
        /// </summary>
        private static DataHash<GuildQuestData> _hash = new DataHash<GuildQuestData>("GuildQuestHash");

        internal static void Load()
        {
            _hash = new DataHash<GuildQuestData>("GuildQuestHash");
            foreach (var unit in WrapperMgr.Read<GuildQuestData>("GuildQuestHash"))
            {
                _hash.Add(unit.id, unit);
            }
        }

        public static GuildQuestData GetUnit(int id, bool notice = true)
        {
            return _hash.GetUnit(id, notice);
        }
    }
}
