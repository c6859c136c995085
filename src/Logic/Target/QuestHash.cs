/*
 * Holds Quest objects keyed by quest data id and sends quest event notifications to the server.
 * Add creates the entry for the info's data_id and binds the info to it. Remove unregisters that
 * quest's channel handlers before destroying the entry.
 */
using Lannono.Proto.CS;

namespace Lannono.Logic.Target
{
    using Lannono.Base;
    using Lannono.Logic.Culture;
    using Hades.Net;
    using Hades.Proto;
    using Hades.Proto.CS;
    using Hades.Proto.Com;
    using Hades.Proto.FM;
    using Herm;
    using ProtoBuf;
    using UnityEngine;
    public class QuestHash : IObjHash<int, Quest>
    {
        /// <summary>
        /// 发送天书中的任务条件的通知
        /// </summary>
        /// <param name="type"></param>
        /// <param name="param"></param>
        /// <param name="val"></param>
        static public void SendEvtNtf(EvtType type, int param, int val)
        {
            // The event's type, param and value travel to the server wrapped in a QuestEvtNtf.
            TypeParamVal tpv = new TypeParamVal();
            tpv.type = (int)type;
            tpv.param = param;
            tpv.val = val;
            QuestEvtNtf quest_evt_ntf = new QuestEvtNtf();
            quest_evt_ntf.quest_evt = tpv;
            RoleHash.Channel.Send((int)MID.QuestEvtNtf, quest_evt_ntf);
        }
        public void Add(PendingQuestInfo pqi)
        {
            this.Create(pqi.data_id).SetQuestInfo(pqi);
        }
        public void Remove(int id)
        {
            // Release runs first because Get needs the entry that Destroy removes.
            this.Get(id).Release();
            this.Destroy(id);
        }
    }
}
