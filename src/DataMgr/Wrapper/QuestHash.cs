using System.Collections.Generic;
using Lannono.Base;
using Lannono.Proto.FM;
using Lannono.Proto.CS;
using Lannono.Proto.Com;

namespace Lannono.DataMgr.Wrapper
{
    /// <summary>
    /// Quests by id.
    /// </summary>
    public static class QuestHash
    {
        private static DataHash<QuestData> _hash = new DataHash<QuestData>("QuestHash");

        internal static void Load()
        {
            _hash = new DataHash<QuestData>("QuestHash");
            foreach (var unit in WrapperMgr.Read<QuestData>("QuestHash"))
            {
                _hash.Add(unit.id, unit);
            }
        }

        public static QuestData GetUnit(int id, bool notice = true)
        {
            return _hash.GetUnit(id, notice);
        }

        /// <summary>
        /// The daily goals: every active quest.
        /// </summary>
        public static List<QuestData> GetDailyGoalsQuests()
        {
            return _hash.GetUnits().FindAll(e => e.type == (int)QuestType.ActiveQuest);
        }

        /// <summary>
        /// The main quest, from questId on, that the role can accept soonest once cond grows: the
        /// one whose accept condition of cond's type needs the smallest value above cond.val.
        /// Null when none is left.
        /// </summary>
        public static QuestData GetNextLVQuest(int questId, TypeParamVal cond)
        {
            QuestData next = null;
            int nextVal = int.MaxValue;
            foreach (var quest in _hash.GetUnits())
            {
                if (quest.id < questId || quest.type != (int)QuestType.MainQuest)
                {
                    continue;
                }
                foreach (var accept in quest.accept_conds)
                {
                    if (accept.type == cond.type && accept.val > cond.val && accept.val < nextVal)
                    {
                        next = quest;
                        nextVal = accept.val;
                    }
                }
            }
            return next;
        }
    }
}
