/*
 * Tracks the main role's quests in one QuestHash per quest type, together with the order they are
 * listed in. Server messages carrying the full list, new quests, completions, commits, activity
 * counts and awards update the hashes and the ordered id lists QuestList and MainOrBranchQuest,
 * and raise TypeParamVal events on quest event ids. When no main or branch quest remains, a local
 * placeholder for the next level's quest is added. Auto questing pauses after each completion or
 * commit and is resumed by a timer unless player input cancels it first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Lannono.Base;
using Lannono.DataMgr;
using Lannono.Net;
using Herm;
using Lannono.Proto.Com;
using Lannono.Proto.CS;
using Lannono.Proto.FM;
using ProtoBuf;
using UnityEngine;
using Lannono.Logic.Culture;
using Wrapper = Lannono.DataMgr.Wrapper;
namespace Lannono.Logic.Target
{
    public class RoleQuests:IObjHash<QuestType,QuestHash>
    {
        public List<int> QuestList { get; private set; }

        /// <summary>
        /// Ids of the main and branch quests; when this list is empty, the next-level placeholder
        /// quest is created.
        /// </summary>
        public List<int> MainOrBranchQuest { get; private set; }

        public int ExecuteSceneID { get; set; }

        public Quest ExecutingQuest { get; set; }

        public bool Executing { get; set; }

        public Quest NextLvQuest { get; set; }

        public int CurActive { get; set; }

        public List<uint> AwardIds { get; set; }
        private Channel _channel;
        private bool _autoQuest;
        private bool _autoQuestPaused;

        /// <summary>
        /// The setter ignores every assignment, false as well as true, while the role's level is
        /// below the AutoQuestLevel misc value, so below that level the flag keeps its last value.
        /// </summary>
        public bool AutoQuest
        {
            get { return _autoQuest; }
            set
            {
                int questLevel = Wrapper.MiscHash.GetUnit("AutoQuestLevel").value;
                if (Helper.MainRole.RoleInfo.level >= questLevel)
                {
                    _autoQuest = value;
                }
            }
        }

        /// <summary>
        /// Delays handed to TimerHeap before auto questing resumes after a commit and after a
        /// completion.
        /// </summary>
        private int _questCommitDelay = 1500;
        private int _questNewTrapDelay = 2000;
        private int _questOnCompleteDelay = 2000;

        public RoleQuests()
        {
            _autoQuest = false;
            Create(QuestType.MainQuest);
            Create(QuestType.BranchQuest);
            Create(QuestType.DailyQuest);
            Create(QuestType.ActiveQuest);
            Create(QuestType.GuideQuest);

            QuestList = new List<int>();
            AwardIds = new List<uint>();
            MainOrBranchQuest = new List<int>();

            _channel = RoleHash.Channel;
            _channel.Register((uint)CS.Quest_Get_Res, OnQuestGetRes);
            _channel.Register((uint)CS.Quest_New_Trap, OnQuestNewTrap);
            _channel.Register((uint)CS.Quest_Complete_Trap, OnQuestCompleteTrap);
            _channel.Register((uint)CS.Quest_Commit_Res, OnQuestCommitRes);
            _channel.Register((uint)CS.Quest_ActiveCount_Trap,OnQuestActiveCountTrap);
            _channel.Register((uint)CS.Quest_ActiveAward_Get_Res,OnQuestActiveAwardGetRes);

            EvtDispatcher.Register((int)EvtType.PlayerHandling, OnPlayerHandling);
            EvtDispatcher.Register((int)EvtType.QuestInsertList, OnInsertQuest);
        }

        ~RoleQuests()
        {
            AwardIds.Clear();
            _channel.Remove((uint)CS.Quest_Get_Res, OnQuestGetRes);
            _channel.Remove((uint)CS.Quest_New_Trap, OnQuestNewTrap);
            _channel.Remove((uint)CS.Quest_Complete_Trap, OnQuestCompleteTrap);
            _channel.Remove((uint)CS.Quest_Commit_Res, OnQuestCommitRes);
            _channel.Remove((uint)CS.Quest_ActiveCount_Trap, OnQuestActiveCountTrap);
            _channel.Remove((uint)CS.Quest_ActiveAward_Get_Res, OnQuestActiveAwardGetRes);

            EvtDispatcher.Remove((int)EvtType.PlayerHandling, OnPlayerHandling);
            EvtDispatcher.Remove((int)EvtType.QuestInsertList, OnInsertQuest);
        }

        /// <summary>
        /// Player input stops execution and auto questing, and clearing _autoQuestPaused makes any
        /// pending AutoQuestContinue timer return without resuming.
        /// </summary>
        private void OnPlayerHandling(object obj)
        {
            Executing = false;
            AutoQuest = false;
            _autoQuestPaused = false;
        }

        /// <summary>
        /// For a full quest list, quests already held are skipped, counts and award ids are
        /// replaced, and QuestList is sorted by type; with no main or branch quest, a placeholder
        /// is created.
        /// </summary>
        private void OnQuestGetRes(MsgBody mb, int extId)
        {
            QuestGetRes res = mb.GetValue<QuestGetRes>(extId);
            AddQuests(QuestType.MainQuest, res.main_quest_infos);
            AddQuests(QuestType.BranchQuest, res.branch_quest_infos);
            AddQuests(QuestType.DailyQuest, res.daily_quest_infos);
            AddQuests(QuestType.ActiveQuest, res.active_quest_infos);
            AddQuests(QuestType.GuideQuest, res.guide_quest_infos);

            CurActive = res.active_count;
            AwardIds = res.award_ids;

            QuestsSort();
            if (MainOrBranchQuest.Count < 1)
            {
                CreateTempQuest();
            }
        }

        private void OnQuestNewTrap(MsgBody mb, int extId)
        {
            QuestNewTrap trap = mb.GetValue<QuestNewTrap>(extId);
            // The placeholder is dropped first, since the server is now sending real quests.
            if (NextLvQuest != null)
            {
                RemoveQuest(NextLvQuest.QuestData.id);
                NextLvQuest = null;
            }

            AddQuests(trap.pending_quest_info);

            int questId = 0;
            // Each new quest is moved to the front of its type group and announced with QuestNew.
            // If its cur_state is 2 and its first completion condition is an NPC talk, it sends an
            // NPCTalk event toward its pay_npc; otherwise it is offered to auto questing.
            for (int i = 0; i < trap.pending_quest_info.Count; i++)
            {
                questId = trap.pending_quest_info[i].data_id;
                OnInsertQuest(questId);
                Dispatchtpv(EvtType.QuestNew, trap.pending_quest_info[i].data_id);
                Quest quest= GetQuestByID(questId);
                if (trap.pending_quest_info[i].cur_state==2&&quest.QuestData.complete_conds[0].type==(int)EvtType.NPCTalk)
                {
                    QuestHash.SendEvtNtf(EvtType.NPCTalk, quest.QuestData.pay_npc, 1);
                }
                else
                {
                    GoAutoQuest(questId);
                }
            }
        }

        /// <summary>
        /// Removes the committed quest and announces QuestCommit. If auto questing was on, it is
        /// switched off and marked paused, so AutoQuestContinue turns it back on after
        /// _questCommitDelay.
        /// </summary>
        public void OnQuestCommitRes(MsgBody mb, int extId)
        {
            QuestCommitRes res = mb.GetValue<QuestCommitRes>(extId);
            Debug.Log("QuestCommitRes:"+res.quest_id);
            RemoveQuest(res.quest_id);
            Dispatchtpv(EvtType.QuestCommit, res.quest_id);

            #region Dialog 上交任务寻找下个任务,如没有任务自动升级

            if (AutoQuest)
            {
                AutoQuest = false;
                _autoQuestPaused = true;
                Helper.TimerHeap.CreateTimer(_questCommitDelay,AutoQuestContinue);
            }
            if (MainOrBranchQuest.Count < 1)
            {
                CreateTempQuest();
            }

            #endregion
        }

        /// <summary>
        /// Asks the quest table for the next quest of the role's class at its current level, and
        /// adds nothing when none is returned; auto questing is first switched off, subject to the
        /// level rule of AutoQuest.
        /// </summary>
        private void CreateTempQuest()
        {
            AutoQuest = false;
            PendingQuestInfo pqi = new PendingQuestInfo();
            ClassesData classesData = Wrapper.Career.GetUnit(Helper.MainRole.RoleInfo.classes);
            TypeParamVal val=new TypeParamVal
            {
                type=(int)EvtType.Level,
                param=0,
                val = Helper.MainRole.RoleInfo.level
            };
            QuestData quest = Wrapper.QuestHash.GetNextLVQuest(classesData.quest_id,val);
            if (quest != null)
            {
                SetTempQuest(pqi, quest);
            }
        }

        /// <summary>
        /// Builds a pending record the server never sent: accept state and one zero-progress
        /// condition per completion condition, for example three StateCond entries for three
        /// conditions. It is filed and announced like a real quest, moved to the front of its group
        /// and flagged IsTempQuest.
        /// </summary>
        private void SetTempQuest(PendingQuestInfo pqi,QuestData quest)
        {
            pqi.data_id = quest.id;
            pqi.cur_state = (int)QuestState.QUEST_STATE_ACCEPT;
            List<StateCond> stateConds = new List<StateCond>();
            for (int i = 0; i < quest.complete_conds.Count; i++)
            {
                StateCond sc = new StateCond();
                sc.cumulative_val = 0;
                stateConds.Add(sc);
            }
            pqi.conds.AddRange(stateConds);
            List<PendingQuestInfo> pqis = new List<PendingQuestInfo>();
            pqis.Add(pqi);
            AddQuests((QuestType)quest.type,pqis);
            OnInsertQuest(quest.id);
            NextLvQuest=GetQuestByID(quest.id);
            NextLvQuest.IsTempQuest = true;
        }

        /// <summary>
        /// Linear search over the type hashes; returns the quest from the first hash holding the
        /// id, or null if none does.
        /// </summary>
        public Quest GetQuestByID(int id)
        {
            foreach (var item in this.Gets())
            {
                if (item.Value.Gets().ContainsKey(id))
                {
                    return item.Value.Get(id);
                }
            }
            return null;
        }

        private void RemoveQuestByID(int id)
        {
            foreach (var item in this.Gets())
            {
                if (item.Value.Gets().ContainsKey(id))
                {
                    item.Value.Remove(id);
                    return;
                }
            }
        }

        /// <summary>
        /// Clears ExecutingQuest when it is the removed quest, then removes the id from its hash
        /// and from both order lists; an unknown id changes nothing.
        /// </summary>
        private void RemoveQuest(int id)
        {
            Quest quest = GetQuestByID(id);
            if (ExecutingQuest != null && id == ExecutingQuest.QuestData.id)
            {
                ExecutingQuest = null;
            }
            RemoveQuestByID(id);
            QuestList.Remove(id);
            MainOrBranchQuest.Remove(id);
        }
        
        public void OnQuestCompleteTrap(MsgBody mb, int extId)
        {
            QuestCompleteTrap trap = mb.GetValue<QuestCompleteTrap>(extId);
            Quest quest = GetQuestByID(trap.quest_id);
            // state is true only when this trap changes the quest to complete, so a repeated trap
            // does not pause and reschedule auto questing again. The quest must already be held,
            // as it is read without a null check.
            bool state= false;
            if (quest.QuestInfo.cur_state != (int)QuestState.QUEST_STATE_COMPLETE)
            {
                state = true;
            }
            quest.QuestInfo.cur_state = (int)QuestState.QUEST_STATE_COMPLETE;
            Dispatchtpv(EvtType.QuestComplete, trap.quest_id);
            OnInsertQuest(trap.quest_id);

            #region If this quest complete conditon is auto then commit automation
            if (AutoQuest&&state)
            {
                AutoQuest = false;
                EvtDispatcher.Dispatch((int)EvtType.User_Clicked_Transfer_Btn, false);
                _autoQuestPaused = true;
                Helper.TimerHeap.CreateTimer(_questOnCompleteDelay, AutoQuestContinue);
            }
            #endregion
        }

        /// <summary>
        /// Resumes only if still paused, so player input during the delay cancels the resume;
        /// AutoQuest = true still passes through the level rule.
        /// </summary>
        private void AutoQuestContinue(object obj)
        {
            if (!_autoQuestPaused)
            {
                return;
            }
            _autoQuestPaused = false;
            AutoQuest = true;
        }

        /// <summary>
        /// Adds only ids the type's hash does not hold yet, so a resent list raises no second
        /// QuestAccept; new ids are appended to the order lists.
        /// </summary>
        private void AddQuests(QuestType qt, List<PendingQuestInfo> questInfos)
        {
            QuestHash qh = Get(qt);
            foreach (var item in questInfos)
            {
                if (!qh.Gets().ContainsKey(item.data_id))
                {
                    qh.Add(item);
                    AddQuestList(qt,item.data_id);
                    Dispatchtpv(EvtType.QuestAccept, item.data_id);
                }
            }
        }

        /// <summary>
        /// Works like the typed overload, but each quest's type is read from the quest table, so
        /// every data_id must exist there.
        /// </summary>
        private void AddQuests(List<PendingQuestInfo> questInfos)
        {
            foreach (var item in questInfos)
            {
                QuestData questD = DataMgr.Wrapper.QuestHash.GetUnit(item.data_id);
                QuestHash qh = Get((QuestType)questD.type);
                if (!qh.Gets().ContainsKey(item.data_id))
                {
                    qh.Add(item);
                    AddQuestList((QuestType)questD.type, item.data_id);
                    Dispatchtpv(EvtType.QuestAccept, item.data_id);
                }
            }
        }

        /// <summary>
        /// ActiveQuest ids never enter QuestList; main and branch ids also go to MainOrBranchQuest,
        /// and both are appended at the end.
        /// </summary>
        private void AddQuestList(QuestType type,int id)
        {
            if (type != QuestType.ActiveQuest&&!QuestList.Contains(id))
            {
                QuestList.Add(id);
            }
            if (type == QuestType.MainQuest || type == QuestType.BranchQuest)
            {
                if (!MainOrBranchQuest.Contains(id))
                {
                    MainOrBranchQuest.Add(id);
                }
            }
        }

        /// <summary>
        /// Only daily, branch and main quests raise QuestTransfer, and only while AutoQuest is on.
        /// </summary>
        private void GoAutoQuest(int questID)
        {
            Quest quest = GetQuestByID(questID);
            if (AutoQuest)
            {
                if (quest.QuestData.type == (int)QuestType.DailyQuest || quest.QuestData.type == (int)QuestType.BranchQuest || quest.QuestData.type == (int)QuestType.MainQuest)
                {
                    EvtDispatcher.Dispatch((int) EvtType.QuestTransfer, quest);
                }
            }
        }
        
        /// <summary>
        /// The event id and tpv.type are the same value. StoryHash compares this object with each
        /// story's first pre-condition, so a story with pre-condition QuestCommit, param 0 and a
        /// quest id as val plays when that quest is committed.
        /// </summary>
        private void Dispatchtpv(EvtType type, int value, int param = 0)
        {
            TypeParamVal tpv = new TypeParamVal
            {
                type = (int)type,
                param = param,
                val = value
            };
            EvtDispatcher.Dispatch((int)type, tpv);
        }

        /// <summary>
        /// The argument must be a boxed int quest id. The id is taken out of both lists and
        /// reinserted at the index of the first QuestList entry of its type. For example, with main
        /// 10, branch 20 and daily 30, branch 21 goes to index 1, giving 10, 21, 20, 30. With no
        /// entry of its type, it is put at index 0 and QuestList is sorted.
        /// </summary>
        private void OnInsertQuest(object obj)
        {
            if (obj == null)
            {
                return;
            }
            int qID = (int)obj;
            Quest quest = GetQuestByID(qID);
            if (quest == null)
            {
                return;
            }
            if (QuestList.Contains(qID))
            {
                QuestList.Remove(qID);
            }
            if (MainOrBranchQuest.Contains(qID))
            {
                MainOrBranchQuest.Remove(qID);
            }
            bool isInsert = false;
            for (int i = 0; i < QuestList.Count; i++)
            {
                Quest tempq = GetQuestByID(QuestList[i]);
                if (tempq.QuestData.type == quest.QuestData.type)
                {
                    InsertQuestList(quest.QuestData.type, i, qID);
                    isInsert = true;
                    break;
                }
            }
            if (!isInsert)
            {
                InsertQuestList(quest.QuestData.type,0, qID);
                QuestsSort();
            }
        }

        /// <summary>
        /// Inserts the id at the given index into each list its type belongs to, following the
        /// membership rules of AddQuestList.
        /// </summary>
        private void InsertQuestList(int type,int index,int id)
        {
            if (type != (int)QuestType.ActiveQuest)
            {
                QuestList.Insert(index,id);
            }
            if (type==(int)QuestType.MainQuest||type==(int)QuestType.BranchQuest)
            {
                MainOrBranchQuest.Insert(index,id);
            }
        }

        /// <summary>
        /// Orders by the numeric quest type; every id in QuestList must resolve to a quest, because
        /// a null result is dereferenced.
        /// </summary>
        private void QuestsSort()
        {
            QuestList.Sort((x,y) => {
                var q1 = GetQuestByID(x);
                var q2=GetQuestByID(y);
                return q1.QuestData.type.CompareTo(q2.QuestData.type);
            });
        }
        
        /// <summary>
        /// Returns a new list flattened across all types, so adding or removing entries does not
        /// touch the hashes.
        /// </summary>
        public List<Quest> GetQuests()
        {
            List<Quest> quests = new List<Quest>();
            foreach (var item in this.Gets())
            {
                quests.AddRange(item.Value.Gets().Values);
            }
            return quests;
        }

        /// <summary>
        /// True when any held quest whose pay_npc is this NPC is in the complete state;
        /// CanAcceptNPC does the same search with accept_npc and the accept state.
        /// </summary>
        public bool CanPayNPC(int npcID)
        {
            foreach (var item in this.Gets())
            {
                foreach (var item2 in item.Value.Gets())
                {
                    if (item2.Value.QuestData.pay_npc == npcID && item2.Value.QuestInfo.cur_state == (int)QuestState.QUEST_STATE_COMPLETE)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public bool CanAcceptNPC(int npcID)
        {
            foreach (var item in this.Gets())
            {
                foreach (var item2 in item.Value.Gets())
                {
                    if (item2.Value.QuestData.accept_npc == npcID && item2.Value.QuestInfo.cur_state == (int)QuestState.QUEST_STATE_ACCEPT)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public void OnQuestActiveCountTrap(MsgBody mb,int extId)
        {
            QuestActiveCountTrap trap = mb.GetValue<QuestActiveCountTrap>(extId);
            CurActive = trap.active_count;
        }

        /// <summary>
        /// Award ids are replaced and Quest_ActiveAward_Get_Res is raised whatever the error code;
        /// only the two box errors also log a localized message.
        /// </summary>
        public void OnQuestActiveAwardGetRes(MsgBody mb,int extId)
        {
            QuestActiveAwardGetRes res = mb.GetValue<QuestActiveAwardGetRes>(extId);
            AwardIds = res.award_ids;
            EvtDispatcher.Dispatch((int)EvtType.Quest_ActiveAward_Get_Res,res);
            if (mb.err_code==(int)ErrorCode.OpenBox_Id_Invalid)
            {
                EvtDispatcher.Dispatch((int)EvtType.LogErrorCode,Wrapper.Language.GetStr(ErrorCode.OpenBox_Id_Invalid.ToString()));
            }
            else if (mb.err_code == (int)ErrorCode.OpenBox_HaveGot)
            {
                EvtDispatcher.Dispatch((int)EvtType.LogErrorCode, Wrapper.Language.GetStr(ErrorCode.OpenBox_HaveGot.ToString()));
            }
            else
            {
                return;
            }
        }

        public void ActiveAwardGetReq(int id)
        {
            QuestActiveAwardGetReq req=new QuestActiveAwardGetReq();
            req.award_id = id;
            _channel.Send((uint)Lannono.Proto.CS.CS.Quest_ActiveAward_Get_Req,req);
        }
    }
    
}
