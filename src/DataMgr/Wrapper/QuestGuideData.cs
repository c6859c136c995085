/*
 * Loads the quest guide rows stored under "QuestGuideData", keys them by id, and exposes them as
 * one list through GetUnits. Load must run before the list holds any row.
 */
using System.Collections.Generic;
using Lannono.Base;

namespace Lannono.DataMgr.Wrapper
{
    /// <summary>
    /// The guides shown for quests.
    /// </summary>
    public static class QuestGuideData
    {
        /// <summary>
        /// The row type is qualified with Proto.FM because, inside this class, the simple name
        /// QuestGuideData refers to the class itself.
        /// </summary>
        private static DataHash<Proto.FM.QuestGuideData> _hash = new DataHash<Proto.FM.QuestGuideData>("QuestGuideData");

        internal static void Load()
        {
            // Rebuilt on each Load, so a reload replaces the guides.
            _hash = new DataHash<Proto.FM.QuestGuideData>("QuestGuideData");
            foreach (var unit in WrapperMgr.Read<Proto.FM.QuestGuideData>("QuestGuideData"))
            {
                _hash.Add(unit.id, unit);
            }
        }

        public static List<Proto.FM.QuestGuideData> GetUnits()
        {
            return _hash.GetUnits();
        }
    }
}
