/*
 * Holds the QuestActiveAwardData rows of "QuestActiveAward" keyed by id. They are exposed only as
 * the whole list through GetUnits, which finds rows once Load has run.
 */
using System.Collections.Generic;
using Lannono.Base;
using Lannono.Proto.FM;

namespace Lannono.DataMgr.Wrapper
{
    /// <summary>
    /// The daily-goal award boxes.
    /// </summary>
    public static class QuestActiveAward
    {
        private static DataHash<QuestActiveAwardData> _hash = new DataHash<QuestActiveAwardData>("QuestActiveAward");

        internal static void Load()
        {
            // A new hash on every Load makes a reload replace the award boxes.
            _hash = new DataHash<QuestActiveAwardData>("QuestActiveAward");
            foreach (var unit in WrapperMgr.Read<QuestActiveAwardData>("QuestActiveAward"))
            {
                _hash.Add(unit.id, unit);
            }
        }

        /// <summary>
        /// Returns every loaded box in DataHash.GetUnits order; no single-row lookup is offered.
        /// </summary>
        public static List<QuestActiveAwardData> GetUnits()
        {
            return _hash.GetUnits();
        }
    }
}
