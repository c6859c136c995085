/*
 * Drives automatic quest travel for the main role. A repeating one-second timer calls Update,
 * which acts only while auto-questing is on: it picks a quest if none is set, and re-issues the
 * move order when the role seems to have stopped. GotoExecuteQuest(quest) is the entry point. It
 * stores the quest and the flags on Helper.MainRole.Quests, records the start position and calls
 * Executing, which picks an NPC or gate target from the quest state and its first completion
 * condition. Arrival and reward-widget events clear the flags so the timer stops acting, while the
 * task event and a reconnect into the recorded scene start it again. OnDestroy unregisters the
 * four handlers and flags the timer for deletion.
 */
using System.Collections.Generic;
using Lannono.Base;
using Lannono.Logic.Target;
using Lannono.Proto.CS;
using Lannono.UI.Common;
using Lannono.View.Fight;
using UnityEngine;

namespace Lannono.UI.Target
{
    public class ExecuteQuest
    {
        /// <summary>
        /// Updated only in GotoExecuteQuest, so every tick measures its distance from the same
        /// point until the next run starts.
        /// </summary>
        Vector3 _pos;//前一次自动寻路角色的位置
        /// <summary>
        /// Distance from _pos measured on the previous tick; Update compares each new distance with
        /// it to tell whether the role has moved.
        /// </summary>
        float _dis;
        Timer _timer;


        float _checkTime = 2;

        public ExecuteQuest()
        {
            EvtDispatcher.Register((int)EvtDefine.SceneEnter, OnSceneEnter);
            EvtDispatcher.Register((int)EvtDefine.ArrivingEvent, CancelExecuting);
            EvtDispatcher.Register((int)EvtDefine.AwardRewardWidget, CancelExecuting);
            EvtDispatcher.Register((int)EvtDefine.OnTaskToExecuteQuest, OnQuestAuto);
            // Update runs from this timer at a 1000 ms interval until OnDestroy sets DeleteTag.
            _timer = Helper.TimerHeap.CreateTimer(1000, Update, null, true);
        }


        public void OnDestroy()
        {
            EvtDispatcher.Remove((int)EvtDefine.SceneEnter, OnSceneEnter);
            EvtDispatcher.Remove((int)EvtDefine.ArrivingEvent, CancelExecuting);
            EvtDispatcher.Remove((int)EvtDefine.AwardRewardWidget, CancelExecuting);
            EvtDispatcher.Remove((int)EvtDefine.OnTaskToExecuteQuest, OnQuestAuto);
            _timer.DeleteTag = true;
        }

        /// <summary>
        /// Does nothing unless both Executing and AutoQuest are set, which CancelExecuting clears.
        /// </summary>
        public void Update(object obj)
        {
            if (Helper.MainRole.Quests.Executing && Helper.MainRole.Quests.AutoQuest)
            {
                // Skips the tick while the scene's view role or its transform is missing, because
                // the distance check below reads its position.
                if (SingletonBehaviour<Lannono.View.Fight.Scene>.Instance.MainRole == null || SingletonBehaviour<Lannono.View.Fight.Scene>.Instance.MainRole.transform == null)
                {
                    return;
                }
                //传送了
                if (Helper.MainRole.Quests.ExecutingQuest == null)
                {
                    //接第一个主线任务,特殊支线
                    foreach (var kv in Helper.MainRole.Quests.Gets())
                    {
                        // With no current quest, only main, branch and special groups are tried,
                        // in the order Gets() yields them, and the first quest GotoExecuteQuest
                        // accepts ends the tick; temp quests are refused there and so are passed
                        // over.
                        if (kv.Key == QuestType.QuestTypeMain || kv.Key == QuestType.QuestTypeBranch
                            || kv.Key == QuestType.QuestTypeSpecial)
                        {
                            foreach (var q in kv.Value.Gets())
                            {
                                if (GotoExecuteQuest(q.Value))
                                {
                                    return;
                                }
                            }
                        }
                    }
                }

                var dis = Vector3.Distance(_pos, SingletonBehaviour<Lannono.View.Fight.Scene>.Instance.MainRole.transform.position);
                // Uses exact float equality: if the distance was 5.2 on the last tick and is 5.2
                // now, the role counts as stuck and the move is re-issued, unless auto-fight is
                // holding it in place.
                if (dis == _dis && !Helper.MainRole.AutoFight.InAutoFight)
                {
                    Executing();
                }

                _dis = dis;
            }
        }

        /// <summary>
        /// The quest must be non-null because IsTempQuest is read first. For temp quests, or while
        /// Playing.InPlaying is set, it returns false and changes nothing; otherwise it closes
        /// full-screen widgets, makes the quest current, turns on both flags and starts moving,
        /// returning true.
        /// </summary>
        public bool GotoExecuteQuest(Logic.Target.Quest quest)
        {
            if (quest.IsTempQuest || Helper.MainRole.Playing.InPlaying)
            {
                return false;
            }
            EvtDispatcher.Dispatch((int)EvtDefine.OnCancelFullScreenWidget, false);
            Helper.MainRole.Quests.ExecutingQuest = quest;
            Helper.MainRole.Quests.Executing = true;
            Helper.MainRole.Quests.AutoQuest = true;
            // Recorded before Executing so that Update's stall check measures from where this run
            // began.
            _pos = SingletonBehaviour<Lannono.View.Fight.Scene>.Instance.MainRole.transform.position;
            Executing();
            return true;
        }


        /// <summary>
        /// Unaccepted quests go to the accept NPC, can-pay quests to the pay NPC, and accepted ones
        /// follow their completion condition; any other state issues no move.
        /// </summary>
        void Executing()
        {
            var quest = Helper.MainRole.Quests.ExecutingQuest;
            if (quest == null)
            {
                return;
            }
            switch ((QuestState) quest.QuestInfo.cur_state)
            {
                case QuestState.QuestStateUnaccept:
                    Singleton<MoveToTarget>.Instance.AutoMove(quest.QuestData.accept_npc, SpaceEntityType.SpaceEntityTypeNpc);
                    break;
                case QuestState.QuestStateCanPay:
                    Singleton<MoveToTarget>.Instance.AutoMove(quest.QuestData.pay_npc, SpaceEntityType.SpaceEntityTypeNpc);
                    break;

                case QuestState.QuestStateAccepted:
                    GotoExecuteQuest();
                    break;
            }
        }

        /// <summary>
        /// complete_conds must not be empty, and only its first entry is used: its param is an NPC
        /// id for an arrival condition or a gate id for a scene-enter condition, and any other
        /// condition type issues no move.
        /// </summary>
        void GotoExecuteQuest()
        {
            var param =Helper.MainRole.Quests.ExecutingQuest.QuestData.complete_conds[0].param;
            switch (Helper.MainRole.Quests.ExecutingQuest.QuestData.complete_conds[0].type)
            {
                case EvtDefine.ArrivingEvent:
                    Singleton<MoveToTarget>.Instance.AutoMove(param, SpaceEntityType.SpaceEntityTypeNpc);
                    break;
                case EvtDefine.SSceneEnter:
                    Singleton<MoveToTarget>.Instance.AutoMove(param, SpaceEntityType.SpaceEntityTypeGate);
                    break;
            }

        }

        void OnQuestAuto(object obj)
        {
            if (SingletonBehaviour<Lannono.View.Fight.Scene>.Instance.MainRole == null || SingletonBehaviour<Lannono.View.Fight.Scene>.Instance.MainRole.transform == null)
            {
                return;
            }
            // The as cast yields null if the event payload is not a Quest.
            var quest = obj as Logic.Target.Quest;
            GotoExecuteQuest(quest);
        }

        void OnSceneEnter(object obj)
        {
            // The payload must be a boxed bool; the quest restarts only on a reconnect while a
            // quest was executing and the current logic scene matches ExecuteSceneID.
            var isReconnect = (bool)obj;
            if (isReconnect && Helper.MainRole.Quests.Executing && Singleton<Lannono.Logic.Fight.Scene>.Instance.Id == Helper.MainRole.Quests.ExecuteSceneID)
            {
                GotoExecuteQuest(Helper.MainRole.Quests.ExecutingQuest);
            }
        }

        /// <summary>
        /// Clears both flags so Update stops acting, but leaves ExecutingQuest set so that
        /// OnSceneEnter can resume it after a reconnect.
        /// </summary>
        void CancelExecuting(object obj)
        {
            Helper.MainRole.Quests.Executing = false;
            Helper.MainRole.Quests.AutoQuest = false;
        }
    }
}
