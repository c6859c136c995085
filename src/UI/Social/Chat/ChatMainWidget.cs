/*
 * Drives the full chat panel. It builds one tab per channel key in
 * ChatMgr.Instance.ChatInfoItemDic, rebuilds the message list for the chosen channel, and sends
 * typed text through ChatMgr after per-channel checks and cooldowns. Awake finds the child objects
 * and helpers that everything else uses, and Start wires the handlers and tabs. New messages
 * arrive through ChatRlyEventCallback. While the list is scrolled up they wait in _tempList, and
 * OnDragCallback adds them once the user comes back down or taps the new-message button. Text
 * starting with "-" goes to the server as a GM command, while "GM-..." text starts coroutines that
 * send batches of GM commands one frame apart.
 */
#region using

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using DG.Tweening;
using Lannono.Base;
using Lannono.Logic.Culture;
using Lannono.Logic.Social;
using Lannono.Proto;
using Lannono.Proto.CS;
using Lannono.Proto.FM;
using Lannono.UI.Base;
using Lannono.UI.Common;
using Lannono.UI.Scene;
using UnityEngine;
using UnityEngine.UI;
using Data = Lannono.DataMgr.Wrapper;

#endregion

namespace Lannono.UI.Social.Chat
{
    public class ChatMainWidget : Widget<ChatMainWidget>
    {
        #region Fields

        private ChatItemHref _chatItemHref;

        private RectTransform _bg;

        private Transform _content;

        private Transform _channelContent;

        private Button _btnClose;
        private Button _btnSend;
        private Button _btnToBottom;
        private Button _btnRecord;

        private GameObject _newMsgObj;
        private Text _newMsgText;

        private Button _btnFace;

        private ChatUIScrollRect _chatScrollRect;

        private InputField _input;
        private InputTextPic _inputTextPic;
        private EmojiWidget _emojiWidget;
        /// <summary>
        /// Holds messages that arrived while the list was scrolled away from the bottom, in arrival
        /// order, until OnDragCallback adds them to _content and clears the list.
        /// </summary>
        private readonly List<ChatInfoItem> _tempList = new List<ChatInfoItem>();

        /// <summary>
        /// Bounds of the scroll view relative to itself, filled once in Start; InitChannelChatItem
        /// uses its height to decide where to place _content.
        /// </summary>
        private Bounds _showArea;

        private Text _talkItemCount;

        private string _lastText = string.Empty;

        /// <summary>
        /// Captures the name (lazy, so it stops at the first " size="), then size and width, each a
        /// number with an optional decimal part and optional %. For example, "&lt;quad name=a
        /// size=18 width=1.5 /&gt;" gives a, 18 and 1.5. Singleline lets the name span line breaks.
        /// </summary>
        private static readonly Regex s_ImageRegex = new Regex(
            @"<quad name=(.+?) size=(\d*\.?\d+%?) width=(\d*\.?\d+%?) />",
            RegexOptions.Singleline);


        private ChannelType _channelType = ChannelType.World;

        private Equip _sendEquip = null;

        /// <summary>
        /// Set by OnDragCallback: true while the content is scrolled past -318, which makes
        /// ChatRlyCallback buffer messages instead of showing them.
        /// </summary>
        private bool _useTempMsgList = false;
        private float worldLastSendTime = -120;
        /// <summary>
        /// Timestamps in Time.realtimeSinceStartup seconds for the last accepted send per channel;
        /// CheckCanSendMsg compares against them. Negative starts let an early first send pass: at
        /// time 0 the guild gap is 3, so it passes only if guildChatCD is below 3.
        /// </summary>
        private float guildLastSendTime = -3;
        private float teamLastSendTime = -1;
        private float nearLastSendTime = -1;


        private BubbleMgr _bubbleMgr;

        private NewsTickerWidget _newsTickerWidget;

        #endregion

        #region UI

        public override void Awake()
        {
            // The "bg" RectTransform is the panel that Open and OnCloseClick slide in and out.
            _bg = Utils.FindComponent<Transform>(transform, "bg") as RectTransform;
            _content = Utils.FindComponent<Transform>(transform, "bg/input/content/ScrollView/Content");

            _channelContent = transform.Find("bg/TalkTab");

            _btnClose = Utils.FindComponent<Button>(transform, "bg/btn_return");
            _btnSend = Utils.FindComponent<Button>(transform, "bg/input/btn_send");
            _btnToBottom = Utils.FindComponent<Button>(transform, "bg/input/NewMsgCount");
            _btnRecord = Utils.FindComponent<Button>(transform, "bg/input/btn_Record");

            _newMsgObj = transform.Find("bg/input/NewMsgCount").gameObject;
            _newMsgText = Utils.FindComponent<Text>(transform, "bg/input/NewMsgCount/Text");

            _input = Utils.FindComponent<InputField>(transform, "bg/input/InputField");

            _btnFace = Utils.FindComponent<Button>(transform, "bg/input/btn_face");

            // ChatUIScrollRect is added at runtime rather than found, and its drag event drives
            // OnDragCallback.
            _chatScrollRect = transform.Find("bg/input/content/ScrollView").gameObject
                .AddComponent<ChatUIScrollRect>();

            _talkItemCount = Utils.FindComponent<Text>(transform, "bg/input/talkItem/bg/Text");


            var itemID = Data.MiscHash.GetUnit("worldChatItemID").value;
            var item = Data.ItemHash.GetUnit(itemID);

            // The talk item shows the icon of the item whose id comes from "worldChatItemID", but
            // it is hidden right after.
            Utils.FindComponent<Image>(transform, "bg/input/talkItem").sprite = Utils.GetItemIconByDataId(itemID);
            transform.Find("bg/input/talkItem").gameObject.SetActive(false);
            _inputTextPic = new InputTextPic();
            // _fontSize is a field initialiser, so it already holds 18 when Awake runs.
            _inputTextPic.Init(_input, _fontSize);

            _chatItemHref = new ChatItemHref();

            _bubbleMgr = new BubbleMgr();
            _bubbleMgr.Init();

            _newsTickerWidget = Widget<NewsTickerWidget>.Create("");
            _newsTickerWidget.SinkWidget(false);

            // Requests the enemy blacklist early because InitChannelChatItem filters senders
            // against MainRole.Friends.GetList(FriendType.EnemyBlacklist).
            MainRole.Friends.GetFriendListReq(FriendType.EnemyBlacklist);
        }

        public override void Start()
        {
            base.Start();

            _btnClose.onClick.AddListener(OnCloseClick);

            _btnSend.onClick.AddListener(() => { OnSendClick(false); });
            _btnToBottom.onClick.AddListener(OnToBottomClick);
            // The character limit comes from the "chatMaxNumber" setting; OnSendClick sets it
            // again after each send.
            _input.characterLimit = Data.MiscHash.GetUnit("chatMaxNumber").value;

            // The lambda reads _emojiWidget only when clicked, so it works even though the emoji
            // widget is created further down in Start.
            _btnFace.onClick.AddListener(() =>
            {
                _emojiWidget.gameObject.SetActive(!_emojiWidget.gameObject.activeSelf);
            });

            _newMsgObj.SetActive(false);

            _chatScrollRect.OnDragEventCallback += OnDragCallback;

            // Subscribes to the ChatMgr singleton; OnDestroy removes this handler.
            ChatMgr.Instance.ChatRlyEventCallback += ChatRlyCallback;

            InitChannel();

            _emojiWidget = Widget<EmojiWidget>.Create("");
            _emojiWidget.SinkWidget(false);
            _emojiWidget.Init(ClickEmojiBtns);
            _emojiWidget.gameObject.SetActive(false);

            // The single-argument overload measures the scroll view in its own space, so
            // _showArea.size.y is the visible height of the list.
            _showArea = RectTransformUtility.CalculateRelativeRectTransformBounds(
                transform.Find("bg/input/content/ScrollView"));
        }

        private void InitChannel()
        {
            // Creates one tab per key in the channel dictionary. All tabs share the TalkTab
            // ToggleGroup, so only one can be on at a time.
            foreach (var item in ChatMgr.Instance.ChatInfoItemDic)
            {
                var type = item.Key;

                var go = ResourceMgr.Instantiate("Prefabs/UI/Social/Chat/ChannelTab");
                go.GetComponent<Toggle>().group = _channelContent.GetComponent<ToggleGroup>();

                var template = new ChatMainChannelItem();
                template.SetGameObject(go);
                template.Init(type);
                template.ChooseChannelEventCallback += ChooseChannel;

                Utils.SetParent(_channelContent, go.transform);
            }

            // Turns the first tab on so a channel starts selected; this needs at least one
            // dictionary entry.
            _channelContent.GetChild(0).GetComponent<Toggle>().isOn = true;
        }

        /// <summary>
        /// Records the channel and hides input for Blacklist before rebuilding, because
        /// InitChannelChatItem reads _channelType.
        /// </summary>
        private void ChooseChannel(ChannelType type)
        {
            _channelType = type;
            HideInputFiled(type);

            InitChannelChatItem();
        }

        private void InitChannelChatItem()
        {
            // Clears every existing row, including tip rows, so the list holds only the selected
            // channel.
            Utils.DestroyChilds(_content);

            switch (_channelType)
            {
                case ChannelType.Team:
                    // With no team or guild, a tip row goes first; the guild case also asks the
                    // server for guild data.
                    if (MainRole.Team.TeamInfo == null)
                    {
                        var tipItem = ResourceMgr.Instantiate("Prefabs/UI/Social/Chat/ChatTipItem");
                        Utils.FindComponent<Text>(tipItem.transform, "Text").text =
                            Data.Language.GetStr("ui_chat_noteam");
                        Utils.SetParent(_content, tipItem.transform);
                    }

                    break;
                case ChannelType.Guild:
                    if (MainRole.Guild.GuildInfo == null)
                    {
                        MainRole.Guild.GetGuildReq();

                        var tipItem = ResourceMgr.Instantiate("Prefabs/UI/Social/Chat/ChatTipItem");
                        Utils.FindComponent<Text>(tipItem.transform, "Text").text =
                            Data.Language.GetStr("ui_chat_noguild");
                        Utils.SetParent(_content, tipItem.transform);
                    }

                    break;
            }

            // Replays the stored messages for the channel, skipping any whose sender is in the
            // enemy blacklist.
            foreach (var item in ChatMgr.Instance.ChatInfoItemDic[_channelType])
            {
                if (!MainRole.Friends.GetList(FriendType.EnemyBlacklist).Contains(item.Sender))
                {
                    ReciveMsg(item);
                }
            }

            // Forces the ContentSizeFitter to resize now, so sizeDelta includes the rows just
            // added before the position is computed.
            _content.GetComponent<ContentSizeFitter>().SetLayoutVertical();
            // Short content is pushed to the bottom of the view, and long content is placed at its
            // own height. For example, a 600 view with 400 of content gives y = 200, while 900 of
            // content gives y = 900.
            if (Utils.RectTransform(_content).sizeDelta.y < _showArea.size.y)
            {
                _content.localPosition = new Vector3(
                    _content.localPosition.x, _showArea.size.y - Utils.RectTransform(_content).sizeDelta.y, 0);
            }
            else
            {
                _content.localPosition = new Vector3(
                    _content.localPosition.x, Utils.RectTransform(_content).sizeDelta.y, 0);
            }
        }

        private void ReciveMsg(ChatInfoItem chatInfoItem)
        {
            // Each message gets its own ChatMainItem row parented under _content; rows are
            // appended in call order.
            var item = CustomUI.Create<ChatMainItem>("Social/Chat/ChatMainItem");
            Utils.SetParent(_content, item.transform);

            item.Init(chatInfoItem);
        }

        public void Open()
        {
            // Slides the panel from wherever it sits to the origin over 0.5 s, then runs OnRefresh
            // to rebuild the list.
            UIAnimation.Move(_bg, _bg.anchoredPosition, Vector3.zero, 0.5f, OnRefresh);
        }

        private void OnCloseClick()
        {
            // Slides the panel 1000 units left over 0.3 s and hides the emoji picker at once; the
            // widget is deactivated only when the tween completes.
            UIAnimation.Move(_bg, Vector3.zero, Vector3.left * 1000, 0.3f, OnCloseComplite);
            _emojiWidget.gameObject.SetActive(false);
        }

        private void OnCloseComplite()
        {
            // Shows the compact ChatWidget again, hides the back button and this panel, then calls
            // RiseWidget.
            var chat = Widget<ChatWidget>.GetWidget();
            chat.gameObject.SetActive(true);
            chat.ShowChatItem(null);


            _btnClose.gameObject.SetActive(false);
            gameObject.SetActive(false);

            RiseWidget();
        }

        private void ClickEmojiBtns(int name)
        {
            // Emoji ids are inserted as "<id>" text. The strict < means the result must stay below
            // the limit: with a limit of 50 and 45 typed characters, "<12>" fits (49), but with 46
            // it would reach 50 and is dropped.
            var str = "<" + name + ">";
            if (_input.text.Length + str.Length < _input.characterLimit)
            {
                _input.text += str;
            }
        }

        public void ShareItem(Equip equip)
        {
            // Only stores the equip; it is inserted into the input the next time OnEnable runs.
            _sendEquip = equip;
        }

        public override void OnEnable()
        {
            // A pending shared equip is placed into the input on enable, and the list is rebuilt
            // every time the widget becomes active.
            if (_sendEquip != null)
            {
                SendEquip();
            }

            InitChannelChatItem();
        }

        private void SendEquip()
        {
            // If the text helper is missing, _sendEquip stays set and is tried again on the next
            // enable.
            if (_inputTextPic != null)
            {
                _inputTextPic.GetItemInfo(_sendEquip);
                _sendEquip = null;
            }
        }

        private void OnToBottomClick()
        {
            _content.GetComponent<ContentSizeFitter>().SetLayoutVertical();
            // Same placement rule as after sending, with fixed sizes. Content of height 400 lands
            // at 634 - 400 - 314 = -80, and 1000 lands at 1000.
            if (Utils.RectTransform(_content).sizeDelta.y < 634)
            {
                _content.localPosition = new Vector3(
                    _content.localPosition.x, 634 - Utils.RectTransform(_content).sizeDelta.y - 314, 0);
            }
            else
            {
                _content.localPosition = new Vector3(
                    _content.localPosition.x, Utils.RectTransform(_content).sizeDelta.y, 0);
            }

            // Re-checks the new position: -80 is not below -318, so buffered messages are added
            // and the button is hidden.
            OnDragCallback();
        }

        protected override void OnRefresh()
        {
            //打开窗口时的初始化操作,或者收到消息的刷新

            //刷新聊天信息
            InitChannelChatItem();
        }


        private void InitTalkItem()
        {
            var itemID = Data.MiscHash.GetUnit("worldChatItemID").value;

            var totalCount = 0;
            // Sums stack sizes over every bag entry of the world chat item; for example, stacks of
            // 5 and 3 show "8".
            foreach (var i in MainRole.Items.GetValues().Where(i => i.ItemInfo.data_id == itemID))
            {
                totalCount += i.ItemInfo.overlap_count;
            }

            _talkItemCount.text = totalCount.ToString();
        }

        private void OnRecordButtonDown(GameObject go)
        {
        }

        private void OnRecordButtonUp(GameObject go)
        {
        }


        private void OnSendClick(bool isRecord, string fileId = "", int recordLength = 0)
        {
            // Empty text sends nothing. Text starting with "-" goes straight to the server as a GM
            // command and is left in the input.
            if (_inputTextPic.SendText == "")
                return;
            if (_inputTextPic.SendText.Substring(0, 1) == "-")
            {
                var req = new GmCmdExeReq();
                req.gm_cmd = _inputTextPic.SendText;
                Channel.Send(MsgNo.GmCmdExeReq, req);
            }
            else
            {
                // CheckCanSendMsg can block the send because of the channel state or cooldown, or
                // because it handled a local "GM-" command.
                if (!CheckCanSendMsg())
                {
                    return;
                }

                var text = "";
                // A positive recordLength sends fileId as the message text in place of the typed
                // text.
                if (recordLength > 0)
                {
                    text = fileId;
                }
                else
                {
                    //保存和渲染分开
                    text = _inputTextPic.SendText;
                }

                _input.characterLimit = Data.MiscHash.GetUnit("chatMaxNumber").value;
                // The input is cleared before sending, so a repeat tap finds SendText empty.
                _inputTextPic.Clear();
                ChatMgr.Instance.SendChatMsg(_channelType, text, recordLength);

                _content.GetComponent<ContentSizeFitter>().SetLayoutVertical();
                // Scrolls to the bottom using the same fixed placement as OnToBottomClick, so the
                // user sees their own message.
                if (Utils.RectTransform(_content).sizeDelta.y < 634)
                {
                    _content.localPosition = new Vector3(
                        _content.localPosition.x, 634 - Utils.RectTransform(_content).sizeDelta.y - 314, 0);
                }
                else
                {
                    _content.localPosition = new Vector3(
                        _content.localPosition.x, Utils.RectTransform(_content).sizeDelta.y, 0);
                }
            }
        }

        private void ChatRlyCallback(ChatInfoItem item)
        {
            // While buffering, OnDragCallback is run again so the "new messages" count reflects
            // the item just added.
            if (_useTempMsgList)
            {
                _tempList.Add(item);
                OnDragCallback();
            }
            else
            {
                ReciveMsg(item);
            }
        }

        private void OnDragCallback()
        {
            // Below -318 the user is treated as scrolled up, and the button appears once at least
            // one message is waiting. Anywhere else, waiting messages are appended in order and
            // the buffer is emptied.
            if (_content.localPosition.y < -318)
            {
                _useTempMsgList = true;
                if (_tempList.Count > 0)
                {
                    _newMsgText.text = String.Format(Data.Language.GetStr("ui_chat_newmessage"), _tempList.Count);
                    _btnToBottom.gameObject.SetActive(true);
                }
            }
            else
            {
                _useTempMsgList = false;
                _btnToBottom.gameObject.SetActive(false);
                for (var i = 0; i < _tempList.Count; i++)
                {
                    ReciveMsg(_tempList[i]);
                }

                _tempList.Clear();
            }
        }

        private bool CheckCanSendMsg()
        {
            // Reads the raw input text: "GM-equip,3,2" splits into "GM" and "equip,3,2", and the
            // second part goes to UseGM without sending any chat.
            var s = _input.text.Split('-');
            if (s.Length > 1 && s[0].CompareTo("GM") == 0)
            {
                UseGM(s[1]);
                _input.text = string.Empty;
                return false;
            }

            Utils.HaveSensitiveWords(_input);

            switch (_channelType)
            {
                case ChannelType.Guild:
                    if (MainRole.Guild.GuildInfo == null)
                    {
                        return false;
                    }

                    // A send passes only if the gap since the last accepted send is strictly
                    // greater than the configured cooldown; only then is the timestamp updated.
                    // With a cooldown of 3, a last send at 10.0 and a try at 12.5, the gap is 2.5,
                    // so the send is refused.
                    if (Time.realtimeSinceStartup - guildLastSendTime > Data.MiscHash.GetUnit("guildChatCD").value)
                    {
                        guildLastSendTime = Time.realtimeSinceStartup;
                        return true;
                    }
                    break;
                case ChannelType.Nearby:
                    // Nearby uses the "teamChatCD" setting but keeps its own timestamp.
                    if (Time.realtimeSinceStartup - nearLastSendTime > Data.MiscHash.GetUnit("teamChatCD").value)
                    {
                        nearLastSendTime = Time.realtimeSinceStartup;
                        return true;
                    }
                    break;
                case ChannelType.Team:
                    if (MainRole.Team.TeamInfo == null)
                    {
                        return false;
                    }

                    if (Time.realtimeSinceStartup - teamLastSendTime > Data.MiscHash.GetUnit("teamChatCD").value)
                    {
                        teamLastSendTime = Time.realtimeSinceStartup;
                        return true;
                    }
                    break;
                // World and School skip every check here; Blacklist and any other channel fall
                // through to false.
                case ChannelType.World:
                    return true;
                case ChannelType.School:
                    return true;
            }

            return false;
        }

        public void ShowBackBtn()
        {
            _btnClose.gameObject.SetActive(true);
        }

        private void HideInputFiled(ChannelType type)
        {
            // The Blacklist channel is read-only: the send button, the emoji button and the input
            // are hidden only for it.
            _btnSend.gameObject.SetActive(type != ChannelType.Blacklist);
            _btnFace.gameObject.SetActive(type != ChannelType.Blacklist);

            _input.gameObject.SetActive(type != ChannelType.Blacklist);
        }

        public override void OnDestroy()
        {
            base.OnDestroy();

            // The handler is removed from the ChatMgr singleton; otherwise incoming chat would
            // keep calling into this destroyed widget.
            _bubbleMgr.OnDestroy();

            ChatMgr.Instance.ChatRlyEventCallback -= ChatRlyCallback;

            _chatItemHref.Destroy();
        }

        private void TestItem()
        {
        }

        //GM命令
        //"GM-养成,护符,钱,装备etc" 直接给，免得有些苦手测试玩家被坑_(:з」∠)_
        /// <summary>
        /// 直接用GM命令多些，方便发布给testin
        /// </summary>

        #region GM

        private void UseGM(string gmText)
        {
            // A single comma-free token is matched by keyword (Contains, tested in the order
            // shown); anything else is parsed as a level for GM, so "80" runs GM(80). Two or more
            // tokens are read as keyword, equip level and classes.
            var texArray = gmText.Split(',');
            if (texArray.Length <= 1)
            {
                if (texArray[0].Contains("养成") || texArray[0].Contains("yc") || texArray[0].Contains("YC") ||
                    texArray[0].Contains("yangcheng"))
                {
                    StartCoroutine(EquipCulture());
                    return;
                }

                if (texArray[0].Contains("护符") || texArray[0].Contains("hf") || texArray[0].Contains("hufu") ||
                    texArray[0].Contains("HF"))
                {
                    StartCoroutine(this.AddHuFu());
                    return;
                }

                if (texArray[0].Contains("钱") || texArray[0].Contains("qian") || texArray[0].Contains("QIAN"))
                {
                    StartCoroutine(AddMoney());
                    return;
                }

                //全身装备，等级texArray[0]
                StartCoroutine(GM(int.Parse(texArray[0])));
                return;
            }

            var equipLevel = int.Parse(texArray[1]);
            var classes = int.Parse(texArray[2]);
            switch (texArray[0])
            {
                case "EQUIP":
                case "装备":
                case "equip":
                    StartCoroutine(AddEquips(equipLevel, classes));
                    break;
            }
        }

        /// <summary>
        /// Each command is followed by WaitForEndOfFrame, so the requests go out one per frame
        /// rather than all in a single frame.
        /// </summary>
        private IEnumerator GM(int level)
        {
            //以下是其他GM命令。。。
            var gmgold = new GmCmdExeReq();
            gmgold.gm_cmd = "-AddGold 99999999";
            Channel.Send(MsgNo.GmCmdExeReq, gmgold);
            yield return new WaitForEndOfFrame();
            var gmGoldBind = new GmCmdExeReq();
            gmGoldBind.gm_cmd = "-AddBindGold 99999999";
            Channel.Send(MsgNo.GmCmdExeReq, gmGoldBind);
            yield return new WaitForEndOfFrame();
            var gmPoint = new GmCmdExeReq();
            gmPoint.gm_cmd = "-AddPoint 99999999";
            Channel.Send(MsgNo.GmCmdExeReq, gmPoint);
            yield return new WaitForEndOfFrame();
            var gmBindPoint = new GmCmdExeReq();
            gmBindPoint.gm_cmd = "-AddBindPoint 99999999";
            Channel.Send(MsgNo.GmCmdExeReq, gmBindPoint);
            yield return new WaitForEndOfFrame();

            var gmLevel = new GmCmdExeReq();
            gmLevel.gm_cmd = "-SetLevel " + level;
            Channel.Send(MsgNo.GmCmdExeReq, gmLevel);

            foreach (var i in Data.ItemHash.GetUnits())
            {
                if (i.effect != null)
                {
                    // Sends 9999 of every item whose effect type is in the listed set, or whose
                    // classify is Jewelry; items with no effect are skipped.
                    if (i.effect.type == 9 ||
                        i.classify == (int)BackPackType.Jewelry ||
                        i.effect.type == 8 ||
                        i.effect.type == 10 ||
                        i.effect.type == 11 ||
                        i.effect.type == 19 ||
                        i.effect.type == 7 ||
                        i.effect.type == 18)
                    {
                        var gmItemEquip = new GmCmdExeReq();
                        gmItemEquip.gm_cmd = "-AddItem " + i.id + " " + 9999 + " 0";
                        Channel.Send(MsgNo.GmCmdExeReq, gmItemEquip);
                        yield return new WaitForEndOfFrame();
                    }
                }
            }

            var gmItem = new GmCmdExeReq();
            gmItem.gm_cmd = "-AddItem " + 103007 + " " + 9999 + " 0";
            Channel.Send(MsgNo.GmCmdExeReq, gmItem);
            yield return new WaitForEndOfFrame();
            var gmItem1 = new GmCmdExeReq();
            gmItem1.gm_cmd = "-AddItem " + 102001 + " " + 9999 + " 0";
            Channel.Send(MsgNo.GmCmdExeReq, gmItem1);
            yield return new WaitForEndOfFrame();
            var gmItem2 = new GmCmdExeReq();
            gmItem2.gm_cmd = "-AddItem " + 102002 + " " + 9999 + " 0";
            Channel.Send(MsgNo.GmCmdExeReq, gmItem2);
            yield return new WaitForEndOfFrame();
            var gmItem3 = new GmCmdExeReq();
            gmItem3.gm_cmd = "-AddItem " + 102003 + " " + 9999 + " 0";
            Channel.Send(MsgNo.GmCmdExeReq, gmItem3);
            yield return new WaitForEndOfFrame();
            var gmItem4 = new GmCmdExeReq();
            gmItem4.gm_cmd = "-AddItem " + 104002 + " " + 9999 + " 0";
            Channel.Send(MsgNo.GmCmdExeReq, gmItem4);
            yield return new WaitForEndOfFrame();
            var gmItem5 = new GmCmdExeReq();
            gmItem5.gm_cmd = "-AddItem " + 104003 + " " + 9999 + " 0";
            Channel.Send(MsgNo.GmCmdExeReq, gmItem5);
            yield return new WaitForEndOfFrame();

            // Spends the attribute points using the attr_point value held locally at this moment.
            AddPoint();

            foreach (var e in Data.EquipHash.GetUnits())
            {
                // Integer division maps the level to an equip tier: 80 and 99 both give 4.
                if (e.level == level / 20)
                {
                    if (e.classes_limit == MainRole.RoleInfo.classes || e.classes_limit == -1)
                    {
                        // Asks for one copy per entry in wear_part, so an equip with two wear
                        // parts is added twice.
                        var num = e.wear_part.Count;
                        var gmEquip = new GmCmdExeReq
                        {
                            gm_cmd = "-AddItem " + e.id + " " + num + " 0"
                        };
                        Channel.Send(MsgNo.GmCmdExeReq, gmEquip);
                        yield return new WaitForEndOfFrame();
                    }
                }
            }


            var trees = GetSkills();
            for (var i = 0; i < trees.Count; i++)
            {
                var skillGM = new GmCmdExeReq();
                skillGM.gm_cmd = "-AddSkill " + trees[i].id + " 100";
                Channel.Send(MsgNo.GmCmdExeReq, skillGM);
                yield return new WaitForEndOfFrame();
            }
        }

        private IEnumerator AddEquips(int equipLevel, int classes)
        {
            foreach (var e in Data.EquipHash.GetUnits())
            {
                // Same selection as in GM, but with an explicit level and class; a classes_limit
                // of -1 matches every class.
                if (e.level == equipLevel)
                {
                    if (e.classes_limit == classes || e.classes_limit == -1)
                    {
                        var num = e.wear_part.Count;
                        var gmEquip = new GmCmdExeReq
                        {
                            gm_cmd = "-AddItem " + e.id + " " + num + " 0"
                        };
                        Channel.Send(MsgNo.GmCmdExeReq, gmEquip);
                        yield return new WaitForEndOfFrame();
                    }
                }
            }
        }

        private IEnumerator AddHuFu()
        {
            foreach (var e in Data.EquipHash.GetUnits())
            {
                // Selects equips by their first wear part only and adds one of each.
                if (e.wear_part[0] == (int)BackPackType.HuFu)
                {
                    var gmEquip = new GmCmdExeReq
                    {
                        gm_cmd = "-AddItem " + e.id + " " + 1 + " 0"
                    };
                    Channel.Send(MsgNo.GmCmdExeReq, gmEquip);
                    yield return new WaitForEndOfFrame();
                }
            }
        }

        private IEnumerator EquipCulture()
        {
            foreach (var i in Data.ItemHash.GetUnits())
            {
                if (i.effect != null)
                {
                    // Uses the same filter as GM, without the currency, level, equip and skill
                    // steps.
                    if (i.effect.type == 9 ||
                        i.classify == (int)BackPackType.Jewelry ||
                        i.effect.type == 8 ||
                        i.effect.type == 10 ||
                        i.effect.type == 11 ||
                        i.effect.type == 19 ||
                        i.effect.type == 7 ||
                        i.effect.type == 18)
                    {
                        var gmItemEquip = new GmCmdExeReq();
                        gmItemEquip.gm_cmd = "-AddItem " + i.id + " " + 9999 + " 0";
                        Channel.Send(MsgNo.GmCmdExeReq, gmItemEquip);
                        yield return new WaitForEndOfFrame();
                    }
                }
            }
        }

        private IEnumerator AddMoney()
        {
            //以下是其他GM命令。。。
            var gmgold = new GmCmdExeReq();
            gmgold.gm_cmd = "-AddGold 99999999";
            Channel.Send(MsgNo.GmCmdExeReq, gmgold);
            yield return new WaitForEndOfFrame();
            var gmGoldBind = new GmCmdExeReq();
            gmGoldBind.gm_cmd = "-AddBindGold 99999999";
            Channel.Send(MsgNo.GmCmdExeReq, gmGoldBind);
            yield return new WaitForEndOfFrame();
            var gmPoint = new GmCmdExeReq();
            gmPoint.gm_cmd = "-AddPoint 99999999";
            Channel.Send(MsgNo.GmCmdExeReq, gmPoint);
            yield return new WaitForEndOfFrame();
            var gmBindPoint = new GmCmdExeReq();
            gmBindPoint.gm_cmd = "-AddBindPoint 99999999";
            Channel.Send(MsgNo.GmCmdExeReq, gmBindPoint);
            yield return new WaitForEndOfFrame();
        }

        #endregion

        #region GMAS

        private int _fontSize = 18;

        #endregion

        private List<SkillTree> GetSkills()
        {
            var skillIdList = new List<int>();
            // Keeps skills limited to the current class, then keeps only those that have a
            // skill-tree entry (GetUnit with false, null checked).
            foreach (var i in Data.SkillHash.GetUnits())
            {
                if (i.classes_limit == MainRole.RoleInfo.classes)
                {
                    skillIdList.Add(i.id);
                }
            }

            var tempList = new List<SkillTree>();
            foreach (var i in skillIdList)
            {
                var data = Data.SkillTreeHash.GetUnit(i, false);
                if (data != null)
                {
                    tempList.Add(new SkillTree(data.layer, data.target, data.id));
                }
            }

            // Sorts by layer first, then by target, so skills are sent layer by layer.
            tempList.Sort((tree1, tree2) =>
            {
                if (tree1.x != tree2.x)
                {
                    return tree1.x.CompareTo(tree2.x);
                }

                return tree1.y.CompareTo(tree2.y);
            });

            return tempList;
        }


        /// <summary>
        /// A skill-tree entry's layer, target and id, used for ordering in GetSkills.
        /// </summary>
        private struct SkillTree
        {
            public int x;
            public int y;
            public int id;


            public SkillTree(int _x, int _y, int _id)
            {
                x = _x;
                y = _y;
                id = _id;
            }
        }

        private void AddPoint()
        {
            var data = Data.ClassesPointHash.GetUnit(MainRole.RoleInfo.classes);
            var attrPoint = MainRole.RoleInfo.attr_point;
            // Rates are in ten-thousandths and the results truncate, so agility takes the
            // remainder and the four always add up to attrPoint. For example, 100 points at 4000,
            // 3000 and 2000 give 40, 30 and 20, leaving 10 for agility; 7 points at 3333 each give
            // 2, 2, 2 and 1.
            var str = attrPoint * data.strength_rate / 10000;
            var mag = attrPoint * data.magic_rate / 10000;
            var sp = attrPoint * data.spirit_rate / 10000;
            var agi = attrPoint - str - mag - sp;

            var req = new RoleAttrPointAddReq
            {
                strength = str,
                agility = agi,
                spirit = sp,
                magic = mag
            };
            Channel.Send(MsgNo.RoleAttrPointAddReq, req);
        }
    }

    #endregion
}
