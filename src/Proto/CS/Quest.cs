// Protocol contracts (protobuf-net): quests.
using System.Collections.Generic;
using ProtoBuf;
using Lannono.Proto.Com;

namespace Lannono.Proto.CS
{
    /// <summary>
    /// Three plain ints per condition; nothing here bounds cumulative_val or ties it to param.
    /// </summary>
    [ProtoContract]
    public class StateCond
    {
        [ProtoMember(1)]
        public int type { get; set; }
        [ProtoMember(2)]
        public int param { get; set; }
        [ProtoMember(3)]
        public int cumulative_val { get; set; }
    }

    /// <summary>
    /// conds holds this quest's StateCond entries and is empty, not null, on a new instance.
    /// </summary>
    [ProtoContract]
    public class PendingQuestInfo
    {
        [ProtoMember(1)]
        public int data_id { get; set; }
        [ProtoMember(2)]
        public int cur_state { get; set; }
        [ProtoMember(3)]
        public List<StateCond> conds { get; set; } = new List<StateCond>();
    }

    /// <summary>
    /// Tags 1 to 5 hold main, branch, daily, active and guide quests, in the same order as
    /// QuestType 1 to 5. QuestTypeSpecial (6) has no list of its own here.
    /// </summary>
    [ProtoContract]
    public class QuestGetRes
    {
        [ProtoMember(1)]
        public List<PendingQuestInfo> main_quest_infos { get; set; } = new List<PendingQuestInfo>();
        [ProtoMember(2)]
        public List<PendingQuestInfo> branch_quest_infos { get; set; } = new List<PendingQuestInfo>();
        [ProtoMember(3)]
        public List<PendingQuestInfo> daily_quest_infos { get; set; } = new List<PendingQuestInfo>();
        [ProtoMember(4)]
        public List<PendingQuestInfo> active_quest_infos { get; set; } = new List<PendingQuestInfo>();
        [ProtoMember(5)]
        public List<PendingQuestInfo> guide_quest_infos { get; set; } = new List<PendingQuestInfo>();
        [ProtoMember(6)]
        public int active_count { get; set; }
        /// <summary>
        /// award_ids is a uint list, matching QuestActiveAwardGetRes.award_ids, while
        /// QuestActiveAwardGetReq.award_id is an int, so moving an id between them needs a cast.
        /// </summary>
        [ProtoMember(7)]
        public List<uint> award_ids { get; set; } = new List<uint>();
    }

    [ProtoContract]
    public class QuestNewTrap
    {
        [ProtoMember(1)]
        public List<PendingQuestInfo> pending_quest_info { get; set; } = new List<PendingQuestInfo>();
    }

    /// <summary>
    /// quest_id is an int in every request and reply below, the same type as
    /// PendingQuestInfo.data_id.
    /// </summary>
    [ProtoContract]
    public class QuestAcceptReq
    {
        [ProtoMember(1)]
        public int quest_id { get; set; }
    }

    [ProtoContract]
    public class QuestAcceptRes
    {
        [ProtoMember(1)]
        public int quest_id { get; set; }
        [ProtoMember(2)]
        public int cur_state { get; set; }
    }

    [ProtoContract]
    public class QuestCommitReq
    {
        [ProtoMember(1)]
        public int quest_id { get; set; }
    }

    [ProtoContract]
    public class QuestCommitRes
    {
        [ProtoMember(1)]
        public int quest_id { get; set; }
    }

    [ProtoContract]
    public class QuestCompleteTrap
    {
        [ProtoMember(1)]
        public int quest_id { get; set; }
    }

    /// <summary>
    /// Reuses StateCond, so a condition update reads the same way as the conds in PendingQuestInfo.
    /// </summary>
    [ProtoContract]
    public class QuestCondTrap
    {
        [ProtoMember(1)]
        public int quest_id { get; set; }
        [ProtoMember(2)]
        public List<StateCond> conds { get; set; } = new List<StateCond>();
    }

    [ProtoContract]
    public class QuestEvtNtf
    {
        /// <summary>
        /// quest_evt is a single nested TypeParamVal left null until assigned; protobuf-net skips a
        /// null member when writing.
        /// </summary>
        [ProtoMember(1)]
        public TypeParamVal quest_evt { get; set; }
    }

    [ProtoContract]
    public class QuestActiveCountTrap
    {
        [ProtoMember(1)]
        public int active_count { get; set; }
    }

    [ProtoContract]
    public class QuestActiveAwardGetReq
    {
        [ProtoMember(1)]
        public int award_id { get; set; }
    }

    [ProtoContract]
    public class QuestActiveAwardGetRes
    {
        [ProtoMember(1)]
        public List<uint> award_ids { get; set; } = new List<uint>();
    }

    /// <summary>
    /// Two or three names share each number, so MainQuest == QUEST_MAIN == QuestTypeMain. A switch
    /// can hold only one of them as a case, and ToString on a value may return any of its names.
    /// </summary>
    public enum QuestType
    {
        MainQuest = 1,
        QUEST_MAIN = 1,
        QuestTypeMain = 1,
        BranchQuest = 2,
        QUEST_BRANCH = 2,
        QuestTypeBranch = 2,
        DailyQuest = 3,
        QUEST_DAILY = 3,
        ActiveQuest = 4,
        QUEST_ACTIVE = 4,
        GuideQuest = 5,
        QUEST_GUIDE = 5,
        QuestTypeSpecial = 6,
    }

    // Acceptable (1), accepted and pending (2), completed and ready to hand in (3).
    public enum QuestState
    {
        QUEST_STATE_ACCEPT = 1,
        QST_ACCEPTABLE = 1,
        QuestStateUnaccept = 1,
        Accept = 1,
        QST_PENDING = 2,
        QuestStateAccepted = 2,
        QUEST_STATE_COMPLETE = 3,
        QST_COMPLETED = 3,
        QuestStateCanPay = 3,
        Submit = 3,
        PrepareSubmit = 3,
    }
}
