/*
 * Keeps the main role's recent chat history and sends its chat and equipment-view requests.
 * Incoming IM_Chat_Rly messages become ChatInfoItem objects, which are stored in a capped queue
 * per channel, a capped queue per friend conversation and a short widget list, then announced
 * through ChatRlyEventCallback and EvtDispatcher events. Outgoing messages other than system ones
 * are echoed into the same stores through AddSelfMessage, so local history shows them without a
 * server round trip.
 */
using System;
using System.Collections.Generic;
using Lannono.Base;
using Lannono.DataMgr;
using Lannono.Net;
using Herm;
using Lannono.Proto.CS;
using Lannono.Proto.FM;
using ProtoBuf;
using UnityEngine;
using Lannono.Logic.Culture;
using Wrapper = Lannono.DataMgr.Wrapper;
namespace Lannono.Logic.Social
{
    /// <summary>
    /// One chat line, filled either from a server reply by Init or directly by AddSelfMessage for
    /// the role's own messages.
    /// </summary>
    public class ChatInfoItem
    {
        public bool Myself { get; set; }

        public ulong Sender { get; set; }

        public string Name { get; set; }

        public int classes { get; set; }

        public int gender { get; set; }

        public string Msg { get; set; }

        public float RecordLength { get; set; }

        public Proto.CS.ChannelType Type { get; set; }

        public void Init(IMChatRly rly)
        {
            Myself = rly.sender_id == RoleHash.MainRole.Id;
            Sender = rly.sender_id;
            Name = rly.sender_name;
            RecordLength = rly.voice_length;
            classes = rly.sender_classes;
            gender = rly.sender_gender;
            
            // Msg takes content whether or not voice_length is positive; only RecordLength tells
            // the two cases apart.
            if (RecordLength > 0)
            {
                Msg = rly.content;
            }
            else
            {
                string temp = rly.content;
                Msg = temp;
            }
            
            Type = (ChannelType)rly.channel;
        }
    }

    public class ChatMgr:Singleton<ChatMgr>
    {
        private Channel _channel;

        /// <summary>
        /// Cap on each channel and friend queue, read once from the misc table at construction.
        /// </summary>
        private int _maxChatRecordCount;

        private Dictionary<ChannelType, Queue<ChatInfoItem>> _chatInfoItemDic =
            new Dictionary<ChannelType, Queue<ChatInfoItem>>();
        
        /// <summary>
        /// Friend conversations are keyed by the other party's id: incoming items use the sender id
        /// and the role's own items use the receiver id, so both sides of a talk share one queue.
        /// </summary>
        private Dictionary<ulong, Queue<ChatInfoItem>> _friendInfoItemDic = new Dictionary<ulong, Queue<ChatInfoItem>>();

        private Queue<ChatInfoItem> _chatInfoList = new Queue<ChatInfoItem>();

        private int _chatWidgetMaxRecordCount=5;

        public Dictionary<ChannelType, Queue<ChatInfoItem>> ChatInfoItemDic
        {
            get { return _chatInfoItemDic; }
        }

        public Queue<ChatInfoItem> ChatInfoList
        {
            get { return _chatInfoList; }
        }
        private float _chatCD;

        public event Action<ChatInfoItem> ChatRlyEventCallback;

        public ChatMgr()
        {
            _maxChatRecordCount = Wrapper.MiscHash.GetUnit("maxChatRecordCount").value;

            _channel = RoleHash.Channel;
            _channel.Register((uint)CS.IM_Chat_Rly, ChatRly);
            _channel.Register((uint)CS.Equip_View_Res, OnEquipViewRes);

            // Only these six channel types get a queue; an item of any other type makes the
            // ChatInfoItemDic indexer in ChatRly or AddSelfMessage throw KeyNotFoundException.
            ChatInfoItemDic[ChannelType.Channel_World] = new Queue<ChatInfoItem>();
            ChatInfoItemDic[ChannelType.Channel_Friend] = new Queue<ChatInfoItem>();
            ChatInfoItemDic[ChannelType.Channel_Team] = new Queue<ChatInfoItem>();
            ChatInfoItemDic[ChannelType.Channel_GuildLevelMessage] = new Queue<ChatInfoItem>();
            ChatInfoItemDic[ChannelType.Channel_System] = new Queue<ChatInfoItem>();
            ChatInfoItemDic[ChannelType.Channel_Guild] = new Queue<ChatInfoItem>();

            _chatCD = 0;
        }

        private void ChatRly(MsgBody mb, int extId)
        {
            IMChatRly rly = mb.GetValue<IMChatRly>((int)extId);
            // A ban reply is reported through LogErrorCode, with the sender id divided by 1000
            // filled into the localized ban text, and nothing is stored.
            if (mb.err_code == (int) ErrorCode.Ban)
            {
                EvtDispatcher.Dispatch((int) EvtType.LogErrorCode, String.Format(Wrapper.Language.GetStr(ErrorCode.Ban.ToString()), rly.sender_id/1000));
                return;
            }
            ChatInfoItem item = new ChatInfoItem();
            item.Init(rly);
            // System messages get their own event but still go on to the channel queue and widget
            // list below.
            if (item.Type == ChannelType.Channel_System)
            {
                EvtDispatcher.Dispatch((int)EvtType.System_Message, item);
            }
            // A friend message goes into its sender's conversation queue as well as the shared
            // friend channel queue; each is trimmed after enqueuing, so neither goes over
            // _maxChatRecordCount.
            if (item.Type==ChannelType.Channel_Friend)
            {
                if (!_friendInfoItemDic.ContainsKey(rly.sender_id))
                {
                    _friendInfoItemDic.Add(rly.sender_id,new Queue<ChatInfoItem>());
                }
                _friendInfoItemDic[rly.sender_id].Enqueue(item);
                CheckQueue(_friendInfoItemDic[rly.sender_id]);
            }
            ChatInfoItemDic[item.Type].Enqueue(item);
            CheckQueue(ChatInfoItemDic[item.Type]);
            // The widget list is trimmed before enqueuing, so it holds up to
            // _chatWidgetMaxRecordCount + 1 (6) items. AddSelfMessage trims it the same way.
            if (ChatInfoList.Count>_chatWidgetMaxRecordCount)
            {
                ChatInfoList.Dequeue();
            }
            ChatInfoList.Enqueue(item);
            if (ChatRlyEventCallback!=null)
            {
                ChatRlyEventCallback(item);
            }
            // Items whose Name equals the role's name raise no user events; world items raise
            // User_Chat_Rly, and User_Chat_GuildLevelRly is raised for every channel.
            if (item.Name != Helper.MainRole.RoleInfo.name)
            {
                if (item.Type == ChannelType.Channel_World)
                {
                    EvtDispatcher.Dispatch((int)EvtType.User_Chat_Rly, item);
                }
                EvtDispatcher.Dispatch((int)EvtType.User_Chat_GuildLevelRly, item);
            }
        }

        /// <summary>
        /// Drops at most the single oldest item. Called after an enqueue it holds a queue at the
        /// cap; called before one, as in AddSelfMessage, it allows one more: with a cap of 50,
        /// ChatRly trims 51 to 50, while AddSelfMessage leaves 50 and then enqueues to 51.
        /// </summary>
        private void CheckQueue(Queue<ChatInfoItem> chat)
        {
            if (chat.Count > _maxChatRecordCount)
            {
                chat.Dequeue();
            }
        }

        /// <summary>
        /// Sends the message with the role's id, name, class and gender filled in, then echoes it
        /// locally unless it is a system message; locally, receiverId only keys the friend queue.
        /// </summary>
        public void SendChatMsg(ChannelType channel, string msg,int recordLength, ulong receiverId = 0)
        {
            IMChatRly rly = new IMChatRly();
            rly.receiver_id = receiverId;
            rly.channel = (int)channel;
            rly.sender_classes = Helper.MainRole.RoleInfo.classes;
            rly.sender_gender = Helper.MainRole.RoleInfo.gender;
            
            rly.content = msg;
            rly.voice_length = recordLength;
            
            rly.sender_id = RoleHash.MainRole.Id;
            rly.sender_name = RoleHash.MainRole.RoleInfo.name;
            _channel.Send((uint)CS.IM_Chat_Rly, rly);
            if (channel != ChannelType.Channel_System)
            {
                AddSelfMessage(channel,msg, recordLength, receiverId);
            }
        }

        /// <summary>
        /// Builds the role's own item without Sender, classes or gender, so those keep their
        /// defaults, and files it as ChatRly does, but raises User_Chat_Self for world and
        /// User_Chat_GuildLevelRly only for guild.
        /// </summary>
        public void AddSelfMessage(ChannelType channel, string msg,int recordLength = 0, ulong receiverId = 0)
        {
            ChatInfoItem item=new ChatInfoItem();
            item.Myself = true;
            item.Name = RoleHash.MainRole.RoleInfo.name;
            item.RecordLength = recordLength;
            item.Msg = msg;
            item.Type = channel; 
            if (item.Type == ChannelType.Channel_Friend)
            {
                if (!_friendInfoItemDic.ContainsKey(receiverId))
                {
                    _friendInfoItemDic.Add(receiverId, new Queue<ChatInfoItem>());
                }
                CheckQueue(_friendInfoItemDic[receiverId]);
                _friendInfoItemDic[receiverId].Enqueue(item);
            }
            CheckQueue(ChatInfoItemDic[item.Type]);
            ChatInfoItemDic[item.Type].Enqueue(item);
            if (ChatInfoList.Count>_chatWidgetMaxRecordCount)
            {
                ChatInfoList.Dequeue();
            }
            ChatInfoList.Enqueue(item);
            if (ChatRlyEventCallback!=null)
            {
                ChatRlyEventCallback(item);
            }
            if (item.Type == ChannelType.Channel_World)
            {
                EvtDispatcher.Dispatch((int)EvtType.User_Chat_Self, item);
            }
            if (item.Type == ChannelType.Channel_Guild)
            {
                EvtDispatcher.Dispatch((int)EvtType.User_Chat_GuildLevelRly, item);
            }
        }

        /// <summary>
        /// Creates an empty conversation on first lookup and returns the live queue, so the caller
        /// sees later messages without asking again.
        /// </summary>
        public Queue<ChatInfoItem> GetFriendChatInfo(ulong roleID)
        {
            if (!_friendInfoItemDic.ContainsKey(roleID))
            {
                _friendInfoItemDic.Add(roleID,new Queue<ChatInfoItem>());
            }
            return _friendInfoItemDic[roleID];
        }

        /// <summary>
        /// Copies the equipment parts of the reply into a new Equip and hands it to listeners of
        /// User_EquipView_Res.
        /// </summary>
        private void OnEquipViewRes(MsgBody mb, int exId)
        {
            EquipViewRes res = mb.GetValue<EquipViewRes>(exId);
            Equip equip = new Equip();
            equip.ItemInfo = res.equip.info.item_info;
            equip.EquipSpecInfo = res.equip.info.equip_spec_info;
            equip.BaseAttrs = res.equip.base_attrs;
            equip.StrengthAttrs = res.equip.strength_attrs;
            equip.RefineAttrs = res.equip.refine_attrs;
            EvtDispatcher.Dispatch((int)EvtType.User_EquipView_Res, equip);
        }

        public void EquipViewReq(ulong roleID, ulong equipID)
        {
            EquipViewReq req = new EquipViewReq();
            req.role_id = roleID;
            req.equip_id = equipID;
            _channel.Send((uint)CS.Equip_View_Req, req);
        }
    }
}
