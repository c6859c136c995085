/*
 * Represents one pending quest on the client: it sends accept and commit requests and applies the
 * server's accept and progress replies to its PendingQuestInfo. Each instance registers its own
 * handlers on the shared role channel for the same message ids. For that reason every handler
 * first compares the reply's quest id with its own data_id. SetQuestInfo must run before
 * AcceptQuest, CommitQuest or a handler reads QuestInfo or QuestData.
 */
using Lannono.Net;
using Lannono.Proto.CS;

namespace Lannono.Logic.Target
{
    using Hades.Proto.Com;
    using Herm;
    using Lannono.Base;
    using ProtoBuf;
    using System;
    using UnityEngine;
    public class Quest
    {
        Channel _channel;
        public bool IsTempQuest { get; set; }
        public PendingQuestInfo QuestInfo { get; private set; }
        public Proto.FM.QuestData QuestData { get; private set; }

        public Quest()
        {
            _channel = Lannono.Logic.Culture.RoleHash.Channel;
            _channel.Register((int)MID.QuestCondTrap, QuestCondTrapRes);
            _channel.Register((int)MID.QuestAcceptRes, QuestAcceptRes);
        }
        /// <summary>
        /// QuestHash.Remove calls this as the quest leaves the hash; the channel holds the
        /// handlers, so no finalizer would ever run while they stay registered.
        /// </summary>
        public void Release()
        {
            _channel.Remove((int)MID.QuestCondTrap, QuestCondTrapRes);
            _channel.Remove((int)MID.QuestAcceptRes, QuestAcceptRes);
        }

        /// <summary>
        /// 天机送进来要初始化QuestInfo
        /// </summary>
        /// <param name="questInfo"></param>
        public void SetQuestInfo(PendingQuestInfo questInfo)
        {
            QuestInfo = questInfo;
            // QuestData is the static table row for the same data_id, and AcceptQuest and
            // CommitQuest send its id.
            QuestData = DataMgr.Wrapper.QuestHash.GetUnit(QuestInfo.data_id);
        }

        private void QuestAcceptRes(MsgBody mb, int extId)
        {
            var res = mb.GetValue<QuestAcceptRes>(extId);
            // Only cur_state changes here. The UI learns of it through QuestAccept, whose val
            // carries the quest id and whose param is set to 0.
            if (QuestInfo.data_id == res.quest_id)
            {
                //任务状态的变化
                QuestInfo.cur_state = res.cur_state;

                TypeParamVal val = new TypeParamVal();
                val.type = (int)EvtType.QuestAccept;
                val.param = 0;
                val.val = res.quest_id;
                EvtDispatcher.Dispatch(EvtType.QuestAccept, val);
            }
        }

        public void AcceptQuest()
        {
            QuestAcceptReq req = new QuestAcceptReq();
            req.quest_id = QuestData.id;
            Debug.Log("send Accept");
            _channel.Send((int)MID.QuestAcceptReq, req);
        }
        public void CommitQuest()
        {
            //交任务
            QuestCommitReq req = new QuestCommitReq();
            req.quest_id = QuestData.id;
            _channel.Send((int)MID.QuestCommitReq, req);
            Debug.Log("CommitQuest");
        }

        public void QuestCondTrapRes(MsgBody mb, int extId)
        {
            var res = mb.GetValue<QuestCondTrap>(extId);
            if (QuestInfo.data_id == res.quest_id)
            {
                //刷新任务进度
                for (int i = 0; i < QuestInfo.conds.Count; ++i)
                {
                    for(int j = 0; j< res.conds.Count; ++j)
                    {
                        if(QuestInfo.conds[i].param == res.conds[j].param)
                        {
                            QuestInfo.conds[i].cumulative_val = res.conds[j].cumulative_val;
                        }
                    }
                }

                // Progress is stored for any matching quest, but the update event goes out only
                // for quests in the main role's quest list.
                if (Helper.MainRole.Quests.QuestList.Contains(res.quest_id))
                {
                    EvtDispatcher.Dispatch(EvtType.QuestUpdate, res.quest_id);
                }
               
            }
        }

    }
}
