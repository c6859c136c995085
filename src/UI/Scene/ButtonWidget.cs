/*
 * Drives the scene's shortcut buttons: mail, adventure, welfare, open-suit, an attribute-point
 * tip, and three buttons (chat, friend, team) that Awake clones from one prefab under the "tips"
 * node. Incoming friend requests, team invites and team applications are queued in three
 * collections. Dispatcher handlers fill the queues, the friend and team buttons show a count
 * label, and each click hands one queued item on through EvtDispatcher and drops it. OnRefresh
 * re-evaluates the mail and open-suit buttons. Awake must run before Start, because Start wires
 * listeners to buttons Awake creates. Every channel and EvtDispatcher registration made in Start
 * is removed in OnDestroy.
 */
using System.Collections.Generic;
using DG.Tweening;
using Lannono.Base;
using Lannono.DataMgr.Wrapper;
using Lannono.Logic.Social;
using Lannono.Net;
using Lannono.Proto.CS;
using Lannono.UI.Base;
using Lannono.UI.Common;
using Lannono.UI.Culture.Role;
using Lannono.UI.Playing.Instance;
using Lannono.UI.Social.Mail;
using Lannono.UI.Welfare;
using Herm;
using UnityEngine;
using UnityEngine.UI;

namespace Lannono.UI.Scene
{
    public class ButtonWidget : Widget<ButtonWidget>
    {
        private Transform _content;
        private Button _mail;
        private Button _chat;
        private Button _adventureBtn;
        private Button _welfareBtn;
        private Button _friend;
        private Button _team;
        private Button _openSuitBtn;
        /// <summary>
        /// Prefab cloned by LoadBtn for each created button. The clone needs a child named "Image",
        /// and for friend and team also a "count" Text child.
        /// </summary>
        private readonly string _buttonPath = "Prefabs/UI/Scene/ButtonWidgetBtn";
        /// <summary>
        /// Pending friend-request ids in arrival order. Every add checks Contains first, so the
        /// list never holds duplicates.
        /// </summary>
        private List<ulong> _friendAddMSG;

        /// <summary>
        /// Pending team-application ids. OnTeamApplyTrap appends without a duplicate check, so a
        /// repeated id is counted and handed out twice.
        /// </summary>
        private List<ulong> _teamApplyMSG;
        /// <summary>
        /// Pending team invites keyed by team_id, with the inviter id as value. A second invite for
        /// the same team replaces the inviter and leaves the count unchanged.
        /// </summary>
        private Dictionary<int, ulong> _teamInviteMSG;
        private Transform _attrPointTips;

        protected override void GetRegisterMsg(List<int> registerCmds)
        {
            // Adds seven command numbers to the list the base widget registers.
            registerCmds.AddRange(new List<int>(){5302, 3157, 3159, 3231, 2032, 5602, 5607});
        }

        public override void Awake()
        {
            // _content must be found before the LoadBtn calls below, because LoadBtn parents each
            // new button under it.
            _content = transform.Find("tips");
            _friendAddMSG = new List<ulong>();
            _mail = Utils.FindComponent<Button>(transform, "Btn_mail");
            _chat = LoadBtn("Scene/Icon/chat");
            _friend = LoadBtn("Scene/Icon/friend");
            _team = LoadBtn("Scene/Icon/UI_main_top_friend");
            _teamApplyMSG = new List<ulong>();
            _teamInviteMSG = new Dictionary<int, ulong>();
            // The team button starts hidden and only appears once an invite or application
            // arrives.
            _team.gameObject.SetActive(false);
            _adventureBtn = Utils.FindComponent<Button>(transform, "Btn_adventure");
            _welfareBtn = Utils.FindComponent<Button>(transform, "Btn_welfare"); 
            _openSuitBtn = Utils.FindComponent<Button>(transform, "Btn_openSuit");
            _attrPointTips = transform.Find("attrPointTip");
            _attrPointTips.GetComponent<Button>().onClick.AddListener(OpenAttrTabWidget);
            // Shown at start only when the role has unspent attribute points. ShowAttrPointTips
            // later shows it on every level-up without this check.
            _attrPointTips.gameObject.SetActive(MainRole.RoleInfo.attr_point > 0);
            _openSuitBtn.gameObject.SetActive(false);
            // Requests the apply, friend and team lists. InitFriendBtn in Start reads whatever the
            // apply list holds by then.
            MainRole.Friends.GetFriendListReq(FriendType.FRIEND_TYPE_APPLY);
            MainRole.Friends.GetFriendListReq(FriendType.FRIEND_TYPE_FRIEND);
            MainRole.Friends.GetFriendListReq(FriendType.FRIEND_TYPE_TEAM);
        }

        public override void Start()
        {
            base.Start();
            // Chat is cloned in Awake but kept hidden here, though SetIconPos still moves it.
            _chat.gameObject.SetActive(false);
            _mail.onClick.AddListener(OnMailClicked);
            _friend.onClick.AddListener(OnFriendClick);
            _team.onClick.AddListener(OnTeamClick);
            UIAnimation.Fade(_team.gameObject, .5f, 1);
            _adventureBtn.onClick.AddListener(OnAdventureClicked);
            _welfareBtn.onClick.AddListener(OnWelfareClicked);
            _openSuitBtn.onClick.AddListener(OnOpenSuitClicked);
            Utils.FindComponent<Text>(transform, "attrPointTip/Text").text = Language.GetStr("ui_main_intensify");
            // Each registration below is paired with a Remove in OnDestroy. A new one added here
            // without its removal stays registered after the widget is destroyed.
            Helper.Channel.Register(MsgNo.GuildEnrollTrap, GuildEnrollTrap);
            EvtDispatcher.Register((int)Logic.EvtType.FriendAddTrap, OnFriendAddTrap);
            EvtDispatcher.Register((int)Logic.EvtType.FriendBeAddNtf, OnFriendBeAddNtf);
            EvtDispatcher.Register((int)Logic.EvtType.TeamInvite, OnTeamInvite);
            EvtDispatcher.Register((int)Logic.EvtType.TeamApplyTrap, OnTeamApplyTrap);
            EvtDispatcher.Register((int)Logic.EvtType.LvUp, ShowAttrPointTips);     
            EvtDispatcher.Register((int)Logic.EvtType.PlayingBegin, OnPlayingBegin);
            InitFriendBtn();
            MainRole.Welfare.GetSevenDayInfoReq();
            MainRole.Welfare.GetGrowthFundInfoReq();
            MainRole.OpenSuitActivity.GetInfoReq();
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            Helper.Channel.Remove(MsgNo.GuildEnrollTrap, GuildEnrollTrap);
            EvtDispatcher.Remove((int)Logic.EvtType.FriendAddTrap, OnFriendAddTrap);
            EvtDispatcher.Remove((int)Logic.EvtType.FriendBeAddNtf, OnFriendBeAddNtf);
            EvtDispatcher.Remove((int)Logic.EvtType.TeamInvite, OnTeamInvite);
            EvtDispatcher.Remove((int)Logic.EvtType.TeamApplyTrap, OnTeamApplyTrap);
            EvtDispatcher.Remove((int)Logic.EvtType.LvUp, ShowAttrPointTips);  
            EvtDispatcher.Remove((int)Logic.EvtType.PlayingBegin, OnPlayingBegin);
        }


        private void OnPlayingBegin(object obj)
        {
        }


        private void ShowAttrPointTips(object obj)
        {
            _attrPointTips.gameObject.SetActive(true);
        }

        private void OpenAttrTabWidget()
        {
            _attrPointTips.gameObject.SetActive(false);
            // Pushes the top bar first, then builds the role tab for the main role and opens its
            // attribute page. RoleId is assigned before SinkWidget and OpenAttrWidget run.
            Widget<MainTopWidget>.Create("Common/TopWidget").PushLayout();
            var bWidget = Widget<RoleTabWidget>.Create("Common/LeftTabWidget");
            bWidget.RoleId = Helper.MainRole.RoleInfo.id;
            bWidget.SinkWidget();
            bWidget.OpenAttrWidget();
        }

        private Button LoadBtn(string spritePath)
        {
            // Clones the shared prefab, swaps the sprite of its "Image" child for the one at
            // spritePath, and parents it under _content.
            var btn = ResourceMgr.Instantiate(_buttonPath).GetComponent<Button>();
            Utils.FindComponent<Image>(btn.transform, "Image").sprite = ResourceMgr.LoadSprite(spritePath);
            Utils.SetParent(_content, btn.transform);
            return btn;
        }

        protected override void OnRefresh()
        {
            SetMailIcon();
            IsOpenSuitState();
        }

        private void InitFriendBtn()
        {
            // Merges the apply list into _friendAddMSG without duplicates. For example, with
            // _friendAddMSG {9} and a list {7, 9}, the result is {9, 7} and the label reads 2.
            // Visibility follows the fetched list's count, while the label shows the merged count.
            var friendAddList = MainRole.Friends.GetList(FriendType.FRIEND_TYPE_APPLY);
            foreach (var msg in friendAddList)
            {
                if (!_friendAddMSG.Contains(msg))
                {
                    _friendAddMSG.Add(msg);
                }
            }
            UIAnimation.Fade(_friend.gameObject, .5f, 1);
            _friend.gameObject.SetActive(friendAddList.Count > 0);
            Utils.FindComponent<Text>(_friend.transform, "count").text = _friendAddMSG.Count.ToString();
        }


        private void OnMailClicked()
        {
            // Requests mail, opens the mail page under the top bar and hides the icon. SetMailIcon
            // shows the icon again on a later refresh only if GetNewMail is set.
            Singleton<MailMgr>.Instance.MailGetReq();
            MainTopWidget.CreateTopAndWidget<MailWidget>("ui_text_mail", "");
            Widget<MenuWidget>.GetWidget().PlayTopBtnAni(false);
            _mail.gameObject.SetActive(false);
        }





        private void OnAdventureClicked()
        {
            MainTopWidget.CreateTopAndWidget<InstanceMainWidget>("ui_text_adventure", "Common/LeftTabWidget");
            Widget<MenuWidget>.GetWidget().PlayTopBtnAni(false);
        }

        private void OnWelfareClicked()
        {
            MainTopWidget.CreateTopAndWidget<WelfareWidget>("ui_main_welfare", "Common/LeftTabWidget");
        }

        private void IsOpenSuitState()
        {
            // While InPlaying is set, the button keeps its current visibility. Otherwise it shows
            // only for state 1.
            if (Helper.MainRole.Playing.InPlaying) return;
            var openSuitState = Helper.MainRole.OpenSuitActivity.GetOpenSuitState();
            if (openSuitState == 1)
            {
                _openSuitBtn.gameObject.SetActive(true);
            }
            else
            {
                _openSuitBtn.gameObject.SetActive(false);
            }
        }

        private void OnOpenSuitClicked()
        {
            MainTopWidget.CreateTopAndWidget<OpensuitActivityWidget>("ui_phase_open_suit", "Common/LeftTabWidget");
        }

        public void SetIconPos(bool isFlex)
        {
            if (isFlex)
            {
                // Picks one of two fixed local positions for the chat button, chosen by isFlex.
                _chat.transform.localPosition = new Vector3(-11, -214, 0);
            }
            else
            {
                _chat.transform.localPosition = new Vector3(-11, -272, 0);
            }
        }

        public void SetMailIcon()
        {
            if (!Singleton<MailMgr>.Instance.GetNewMail)
            {
                // DOKill stops every tween whose target is _mail, including the looping sequence
                // below, so hiding leaves no animation running.
                _mail.DOKill();
                _mail.gameObject.SetActive(false);
                return;
            }
            _mail.gameObject.SetActive(true);
            // Killing first keeps repeated refreshes from stacking another endless loop on top of
            // the previous one.
            _mail.DOKill();
            Sequence move = DOTween.Sequence().SetTarget(_mail);
            Sequence fade = DOTween.Sequence().SetTarget(_mail);
            // One cycle fades to transparent in 0.5 s, back to opaque in 0.5 s, then holds opaque
            // for 1 s. SetLoops(-1) repeats this 2-second cycle without end.
            move.Append(_mail.GetComponent<Image>().DOFade(0f, 0.5f));
            move.Append(_mail.GetComponent<Image>().DOFade(1f, 0.5f));
            move.Append(_mail.GetComponent<Image>().DOFade(1f, 1f));
            move.SetLoops(-1);
            fade.SetLoops(-1);
        }

        private void GuildEnrollTrap(MsgBody mb,int extId)
        {
            var official = MainRole.Guild.GetMyInfo().official;
            // The enum values are compared numerically, so the prompt appears for any position
            // whose value is below GUILD_OFFICIAL_ELDER.
            if (official < (int)GuildOfficialPosition.GUILD_OFFICIAL_ELDER)
            {
                PromptBoxMgr.Open(Language.GetStr("ui_guild_enroll"),(int)PromptBoxMgr.EPromptBtnType.OneBtn);
            }

        }

        public void SetAdventrueButton(bool show)
        {
            // Toggles all three buttons together. A later OnRefresh may set the open-suit button
            // again through IsOpenSuitState.
            _adventureBtn.gameObject.SetActive(show);
            _welfareBtn.gameObject.SetActive(show);
            _openSuitBtn.gameObject.SetActive(show);
        }

        private void OnTeamInvite(object obj)
        {
            var msg = obj as TeamInviteTrap;
            // Indexer assignment adds or overwrites, so there is at most one invite per team.
            _teamInviteMSG[msg.team_id] = msg.inviter_id;
            _team.gameObject.SetActive(_teamInviteMSG.Count > 0);
            SetTeamMsgCount();

        }

        private void OnFriendAddTrap(object obj)
        {
            // Only a new id shows the button and updates the label. A repeated id is ignored.
            if (!_friendAddMSG.Contains((ulong)obj))
            {
                _friendAddMSG.Add((ulong)obj);
                _friend.gameObject.SetActive(true);
                SetFriendMsgCount();
            }
        }

        private void OnFriendBeAddNtf(object obj)
        {
            // Removes the id without touching the button or label. OnEnable or the next friend
            // click brings them back in line.
            if (_friendAddMSG.Contains((ulong) obj))
            {
                _friendAddMSG.Remove((ulong)obj);
            }
        }

        private void OnTeamApplyTrap(object obj)
        {
            _teamApplyMSG.Add((ulong)obj);
            _team.gameObject.SetActive(_teamApplyMSG.Count > 0);
            SetTeamMsgCount();
        }

        void SetTeamMsgCount()
        {
            // The label shows invites plus applications; for example, 2 invites and 1 application
            // give "3".
            Utils.FindComponent<Text>(_team.transform, "count").text = (_teamInviteMSG.Count + _teamApplyMSG.Count).ToString();
        }

        void SetFriendMsgCount()
        {
            Utils.FindComponent<Text>(_friend.transform, "count").text = _friendAddMSG.Count.ToString();
        }

        private void OnFriendClick()
        {
            // Handles one request per click, the oldest first. The visibility may lag behind
            // removals, so an empty list only hides the icon.
            if (_friendAddMSG.Count == 0)
            {
                _friend.gameObject.SetActive(false);
                SetFriendMsgCount();
                return;
            }
            EvtDispatcher.Dispatch(11500, _friendAddMSG[0]);
            // List.Remove drops the first equal element, which is index 0 here because the list
            // holds no duplicates.
            _friendAddMSG.Remove(_friendAddMSG[0]);
            _friend.gameObject.SetActive(_friendAddMSG.Count > 0);
            SetFriendMsgCount();
        }


        private void OnTeamClick()
        {
            // Invites take priority: applications are handed out only once no invite is pending.
            if (_teamInviteMSG.Count > 0)
            {
                // Handles only the first entry the dictionary yields. The break right after Remove
                // is required, because moving on in a Dictionary enumeration after modifying it
                // throws InvalidOperationException.
                foreach (var kv in _teamInviteMSG)
                {
                    EvtDispatcher.Dispatch((int)Logic.EvtType.TeamOnInvite, kv);
                    _teamInviteMSG.Remove(kv.Key);
                    SetTeamMsgCount();
                    break;
                }
            }
            else if(_teamApplyMSG.Count > 0)
            {
                EvtDispatcher.Dispatch((int)Logic.EvtType.TeamOnApplyTrap, _teamApplyMSG[0]);
                _teamApplyMSG.Remove(_teamApplyMSG[0]);
                SetTeamMsgCount();
            }
            // Hidden only when both queues are empty; a click with both empty just hides the
            // button.
            _team.gameObject.SetActive(_teamApplyMSG.Count > 0 || _teamInviteMSG.Count > 0);
        }

        public override void OnEnable()
        {
            // Re-syncs the friend button and label from the queue on each enable, which also
            // reflects ids removed by OnFriendBeAddNtf.
            _friend.gameObject.SetActive(_friendAddMSG.Count > 0);
            Utils.FindComponent<Text>(_friend.transform, "count").text = _friendAddMSG.Count.ToString();
        }
    }
}
