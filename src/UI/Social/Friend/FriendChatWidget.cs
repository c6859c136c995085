/*
 * Shows a whisper conversation with one role. Awake finds the controls, caps input length from the
 * chatMaxNumber setting, and hides the input, voice and send controls until a target is set. Init
 * then picks the target, shows those controls only for a non-zero ID, and redraws the history held
 * by ChatMgr. Sending goes through ChatMgr on the Whisper channel and appends a single item
 * instead of redrawing. widgetReset returns the panel to its empty state.
 */
using Lannono.Base;
using Lannono.Proto.CS;
using Lannono.UI.Base;
using Lannono.UI.Social.Chat;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;
using Lannono.Logic.Social;
using Lannono.DataMgr.Wrapper;

namespace Lannono.UI.Social.Friend
{
    public class FriendChatWidget : Widget<FriendChatWidget>
    {
        private InputField _input;
        private Button _btnVoice;
        private Button _send;
        private Transform _content;
        private Text _name;

        /// <summary>
        /// Role being chatted with; 0 means no target, which keeps the input, voice and send
        /// controls hidden.
        /// </summary>
        private ulong _targetID;
        public override void Awake()
        {
            _input = Utils.FindComponent<InputField>(transform, "bg/InputField");
            _input.characterLimit = MiscHash.GetUnit("chatMaxNumber").value;
            _btnVoice = Utils.FindComponent<Button>(transform, "bg/Button_voice");
            _send = Utils.FindComponent<Button>(transform, "bg/Button_send");
            _name = Utils.FindComponent<Text>(transform, "bg/name");
            _send.onClick.AddListener(SendMessage);

            _input.gameObject.SetActive(false);
            _btnVoice.gameObject.SetActive(false);
            _send.gameObject.SetActive(false);
            _content = Utils.FindComponent<Transform>(transform, "bg/ScrollView/Content");
        }
        public void Init(ulong roleID)
        {
            _targetID = roleID;
            // Init(0) is how callers clear the target: with 0 all three controls are hidden, and
            // any other ID shows them.
            _input.gameObject.SetActive(_targetID != 0);
            _btnVoice.gameObject.SetActive(_targetID != 0);
            _send.gameObject.SetActive(_targetID != 0);

            _name.text = "你正与<color=#0000ddff>" + SocialInfoHash.Get(roleID).name + "</color>聊天。";


            _input.characterLimit = MiscHash.GetUnit("chatMaxNumber").value;
            OnRefresh();
        }

        /// <summary>
        /// 重置窗口
        /// </summary>
        public void widgetReset()
        {
            _input.gameObject.SetActive(false);
            _btnVoice.gameObject.SetActive(false);
            _send.gameObject.SetActive(false);
            _name.text = "";
            // Empties each child of _content rather than removing the children themselves.
            for (int i = 0; i < _content.childCount; i++)
            {
                Utils.DestroyChilds(_content.GetChild(i));
            }
        }
        protected override void GetRegisterMsg(List<int> registerCmds)
        {
            registerCmds.AddRange(new List<int>()
            {
                5511,
            });
        }

        protected override void OnRefresh()
        {
            base.OnRefresh();
            // The redraw starts from scratch: old items are destroyed, then one ChatMainItem is
            // made per queued entry, in the queue's order.
            Queue<ChatInfoItem> chatInfo = Singleton<ChatMgr>.Instance.GetFriendChatInfo(_targetID);

            Utils.DestroyChilds(_content);
            foreach (ChatInfoItem item in chatInfo)
            {
                InitChatMsg(item);
            }
        }

        private void InitChatMsg(ChatInfoItem chatInfoItem)
        {
            ChatMainItem itemObj = CustomUI.Create<ChatMainItem>("Social/Friend/FriendChatItem");
            itemObj.gameObject.SetActive(true);
            Utils.SetParent(_content, itemObj.transform);
            itemObj.Init(chatInfoItem);
        }

        private void SendMessage()
        {
            // Text flagged by the sensitive-word check returns early, so nothing is sent and the
            // input keeps its text.
            if (Utils.HaveSensitiveWords(_input, false)) return;
            if (_input.text != string.Empty)
            {
                Singleton<ChatMgr>.Instance.SendChatMsg(ChannelType.Whisper, _input.text, 0, _targetID);
                // Instead of a full redraw, only the queue's last entry is drawn, taken as the
                // message just sent; the queue is copied to an array so it can be indexed.
                ChatInfoItem[] temp = Singleton<ChatMgr>.Instance.GetFriendChatInfo(_targetID).ToArray();
                InitChatMsg(temp[temp.Length - 1]);
                _input.text = string.Empty;
                MainRole.Friends.IsFriend(_targetID);
            }
        }
    }
}
