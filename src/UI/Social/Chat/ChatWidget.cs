/*
 * Runs the compact chat panel in the scene. Awake caches controls, sets the line limit to half of
 * the maxChatRecordCount setting, and subscribes ShowChatItem to ChatMgr's ReciveMsg event;
 * OnDestroy removes that subscription. Start wires the buttons, calls BtnFlexClick once, clears
 * the container and replays ChatMgr's stored messages. Messages from the role's friends are
 * skipped. ReciveMsg then builds a ChatUIItem only for channels listed in the role's ShowChannel
 * option. The motion button toggles a MotionButtonWidget that sits under ButtonWidget.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Lannono.Base;
using Lannono.UI.Base;
using Lannono.Logic.Social;
using Lannono.DataMgr.Wrapper;
using Lannono.UI.Scene;
using Lannono.Proto.FM;
using Lannono.Proto.CS;

namespace Lannono.UI.Social.Chat
{
    public class ChatWidget: Widget<ChatWidget>
    {
        private Button _btnMainChat;
        private Button _btnFlex;                    //收缩按扭
        private Vector2 CHAT_MASK_MAX = new Vector2(373f, 158f);         //聊天框最大
        private Vector2 CHAT_MASK_MIN = new Vector2(373f, 100f);    //聊天框最小
        /// <summary>
        /// This starts true, but Start's BtnFlexClick call flips it to false, so the panel opens at
        /// CHAT_MASK_MIN.
        /// </summary>
        private bool _isFlex = true;                             //是否收缩按扭
        private Button _motion;
        private Transform _container;
        private Transform _sizeController;
        private ScrollRect _chatScrollRect;
        public override void Awake()
        {
            // This uses integer division: a setting of 101 gives a limit of 50.
            _maxChatRecordCount = MiscHash.GetUnit("maxChatRecordCount").value/2;
            _btnMainChat = Utils.FindComponent<Button>(transform, "mask/bg_talk/VerticalScrollRect/openmainchat");
            _sizeController = transform.Find("mask");
            _btnFlex = Utils.FindComponent<Button>(transform, "mask/bg_talk/btn_stretch");
            _container = transform.Find("mask/bg_talk/VerticalScrollRect/Container");
            _chatScrollRect = Utils.FindComponent<ScrollRect>(transform, "mask/bg_talk/VerticalScrollRect");
            _motion = Utils.FindComponent<Button>(transform, "mask/Btn_motion");

            EvtDispatcher.Register((int)FM.ev.ChatMgrEvtID.ReciveMsg, ShowChatItem);
        }

        public override void Start()
        {
            base.Start();
            _btnMainChat.onClick.AddListener(ShowMainChatUI);
            _btnFlex.onClick.AddListener(BtnFlexClick);
            BtnFlexClick();
            _motion.onClick.AddListener(OnOpenMotionClickes);
            // Clears any existing lines before the history is replayed, so earlier lines do not
            // appear twice.
            Lannono.UI.Base.Utils.DestroyChilds(_container);

            foreach (ChatInfoItem chatInfoItem in ChatMgr.Instance.ChatInfoList)
            {
                // Uses the same friend filter as ShowChatItem, so replayed history matches live
                // messages.
                if (!global::Helper.MainRole.Friends.GetList(FriendType.ALL).Contains(chatInfoItem.Sender))
                    ReciveMsg(chatInfoItem);
            }
        }

        private int _maxChatRecordCount;
        private MotionButtonWidget _widget;
        private void OnOpenMotionClickes()
        {
            // Looks the panel up by its clone name under ButtonWidget, where
            // MotionButtonWidget.Awake reparents it. If it is already open, the click closes it
            // instead.
            var motionButton = Widget<ButtonWidget>.GetWidget().transform.Find("MotionButtonWidget(Clone)");
            if (!motionButton)
            {

                _widget = Widget<MotionButtonWidget>.CreateDerived<MotionButtonWidget>("");
                // Passes the current collapse state so the new panel places its background to
                // match the chat size.
                _widget.Init( _isFlex);
            }
            else
            {
                GameObject.Destroy(motionButton.gameObject);
            }
        }

        private void ShowMainChatUI()
        {
            SetActive(false);
            ChatMainWidget mainChat = WidgetMgr.GetPanelControl<ChatMainWidget>();
            mainChat.SetActive(true);
            mainChat.ShowBackBtn();
            mainChat.Open();
        }

        private void BtnFlexClick()
        {
            _isFlex = !_isFlex;
            // Flipping the Y scale to -1 turns the stretch button's graphic upside down for the
            // collapsed state.
            _btnFlex.transform.localScale = new Vector3(1, _isFlex ? 1 : -1, 1);
            _sizeController.GetComponent<RectTransform>().sizeDelta = _isFlex ? CHAT_MASK_MAX : CHAT_MASK_MIN;
            Widget<ButtonWidget>.GetWidget().SetIconPos(_isFlex);

            // If a motion panel was created earlier, it is re-laid out for the new chat size.
            if (_widget != null)
            {
                _widget.Init(_isFlex);
            }
        }

		public void ShowChatItem(object obj)
		{
			if (null == _container) return;
			// Removes only the oldest line (child 0) per call, and Unity's Destroy takes effect at
			// frame end. With a limit of 50, the container settles at 51 lines.
			if(_container.childCount > _maxChatRecordCount)
                GameObject.Destroy(_container.GetChild(0).gameObject);
            // Trimming happens before this check, so it also runs for null payloads and for
            // friends' messages that are then dropped.
            if (obj != null)            
            {
                var item = obj as ChatInfoItem;
                if(!global::Helper.MainRole.Friends.GetList(FriendType.ALL).Contains(item.Sender))
                    ReciveMsg(obj as ChatInfoItem);
            }
            
		}

        private void ReciveMsg(ChatInfoItem chatInfoItem)
        {
            // ShowChannel holds channel values as ints, so the enum is cast before the lookup.
            if (global::Helper.MainRole.Option.ShowChannel.Contains((int)chatInfoItem.Type))
            {
                var chatItem = CustomUI.Create<ChatUIItem>("Social/Chat/ChatUIItem");
                Utils.SetParent(_container, chatItem.transform);
                chatItem.Init(chatInfoItem);
            }
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            EvtDispatcher.Remove((int)FM.ev.ChatMgrEvtID.ReciveMsg, ShowChatItem);
        }
    }
}
