/*
 * Paged guild browser. Awake finds the buttons, creates a paging widget whose page callback
 * requests that page from the server, and registers handlers for the create, approval and enrol
 * replies and for the UI refresh event; OnDestroy removes the same handlers. OnRefresh takes the
 * current page's guilds through the paging widget and rebuilds a GuildItem row for each. A
 * successful creation, an approved application or an auto-accepted enrolment pops this layout and
 * opens the guild's own screen.
 */
using System.Collections.Generic;
using Lannono.Base;
using Lannono.DataMgr.Wrapper;
using Lannono.Proto.CS;
using Lannono.Proto.Com;
using Lannono.UI.Base;
using Lannono.UI.Common;
using Herm;
using ProtoBuf;

using UnityEngine;
using UnityEngine.UI;
using Logger = Lannono.Base.Logger;

namespace Lannono.UI.Social.Guild
{
    public class GuildListWidget : MajorWidget<GuildListWidget>
    {
        private PagingWidget _pagingWidget;
        private readonly List<GuildItem> _infos = new List<GuildItem>();
        private readonly List<GuildExInfo> _guilds = new List<GuildExInfo>();
        /// <summary>
        /// Set by GuildItem when its row toggle changes.
        /// </summary>
        private GuildInfo _curGuildInfo;

        public GuildInfo CurGuildInfo
        {
            set => _curGuildInfo = value;
            get => _curGuildInfo;
        }

        private InputField _input;
        private Button _createBtn;
        private Button _chatLeaderBtn;
        private Button _joinAllBtn;
        private Button _findBtn;
        private Transform _content;

        public override void Awake()
        {
            _input     = Utils.FindComponent<InputField>(transform,     "bg/InputField");
            _input.gameObject.SetActive(false);
            _createBtn    = Utils.FindComponent<Button>(transform,    "bg/Btn_create");
            _chatLeaderBtn    = Utils.FindComponent<Button>(transform,    "bg/Btn_chat");
            _joinAllBtn    = Utils.FindComponent<Button>(transform,    "bg/Btn_joinAll");
            _findBtn      = Utils.FindComponent<Button>(transform,      "bg/Btn_find");
            _content  = Utils.FindComponent<Transform>(transform,   "bg/ScrollView/Content");

            // The paging widget becomes a child of this widget, placed at a fixed offset.
            _pagingWidget = Widget<PagingWidget>.Create("");
            Utils.SetParent(transform, _pagingWidget.transform);
            _pagingWidget.SetPosition(new Vector2(-15,110f));
            // Paired with the Remove in OnDestroy so a destroyed list no longer receives
            // refreshes.
            EvtDispatcher.Register(EvtConsts.UI_REFRESH, OnUIRefresh);
            _createBtn.onClick.AddListener(OnCreateClicked);
            _chatLeaderBtn.onClick.AddListener(OnChatClicked);
            _joinAllBtn.onClick.AddListener(OnJoinAllClicked);
            _findBtn.onClick.AddListener(OnFindClicked);
            // The page number from the paging widget goes straight into the guild list request.
            _pagingWidget.Init((page) => MainRole.Guild.GetGuildListReq(page));

            // These channel handlers are added by hand rather than through GetRegisterMsg, so
            // OnDestroy must remove each of them.
            Helper.Channel.Register((int) CsCmd.EMSG_CS_GUILD_CREAT_RES,
                GuildCreateSucces);
            Helper.Channel.Register(
                (int) CsCmd.EMSG_CS_GUILD_APPROVE_TRAP, GuildApprovalTrap);
            Helper.Channel.Register(
                (int) CsCmd.EMSG_CS_GUILD_ENROLL_RES, OnEnrollGuildRes);
        }

        /// <summary>
        /// Refresh events that arrive while the widget is inactive are ignored.
        /// </summary>
        private void OnUIRefresh(object obj)
        {
            if (IsActive)
            {
                OnRefresh();
            }
        }

        protected override void GetRegisterMsg(List<int> registerCmds)
        {
            registerCmds.AddRange(new List<int>
            {
                (int) CsCmd.EMSG_CS_GUILD_LIST_RES,
                (int) ErrorCode.EE_CE_GUILD_APPLYED_FLOW
            });
        }

        /// <summary>
        /// Pulls the current page through the paging widget; an empty result keeps the previous
        /// _guilds, so the rows are rebuilt from the last non-empty page.
        /// </summary>
        protected override void OnRefresh()
        {
            base.OnRefresh();
            List<GuildExInfo> guilds
                = _pagingWidget.RefreshPage<List<GuildExInfo>>(
                                               MainRole.Guild.GetGuildsInfo);
            if (guilds.Count > 0)
            {
                _guilds.Clear();
                _guilds.AddRange(guilds);
            }

            GetItems();
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            MainRole.Guild.RefreshGuildList();
            Helper.Channel.Remove((int) CsCmd.EMSG_CS_GUILD_CREAT_RES,
                GuildCreateSucces);
            Helper.Channel.Remove(
                (int) CsCmd.EMSG_CS_GUILD_APPROVE_TRAP, GuildApprovalTrap);
            Helper.Channel.Remove(
                (int) CsCmd.EMSG_CS_GUILD_ENROLL_RES, OnEnrollGuildRes);
            EvtDispatcher.Remove(EvtConsts.UI_REFRESH, OnUIRefresh);
        }

        /// <summary>
        /// Destroys the old rows and makes one GuildItem per guild; joining each toggle to the
        /// content's ToggleGroup lets only one row be selected, and the index passed to Init drives
        /// the striping.
        /// </summary>
        private void GetItems()
        {
            Utils.DestroyChilds(_content);
            _infos.Clear();
            for (var i = 0; i < _guilds.Count; ++i)
            {
                GuildItem item
                    = new GuildItem();
                item.InitGameObject(ResourceMgr.Instantiate(
                    "Prefabs/UI/Social/Guild/GuildItem"));
                item.transform.GetComponent<Toggle>().group
                    = _content.GetComponent<ToggleGroup>();
                Utils.SetParent(_content, item.transform);
                item.Init(_guilds[i], i);
                _infos.Add(item);
            }
        }

        private void OnCreateClicked()
        {
            // Shows the panel again if it still exists (its back button only hides it), otherwise
            // creates it.
            var panel = Widget<GuildCreatePanel>.GetWidget();
            if (panel == null)
            {
                Widget<GuildCreatePanel>.Create("").SinkWidget(false);
            }
            else
            {
                panel.gameObject.SetActive(true);
            }
        }

        private void OnChatClicked()
        {
    
        }
        
        /// <summary>
        /// Runs each row's join handler in turn, so every row already enrolled shows its own
        /// prompt.
        /// </summary>
        private void OnJoinAllClicked()
        {
            foreach (var item in _infos)
            {
                item.OnJoinClicked();
            }
        }

        private void OnFindClicked()
        {

        }

        /// <summary>
        /// Only an auto-accepted enrolment is handled here: it shows the success prompt, closes
        /// this list and pushes the guild widget; an application that needs approval changes
        /// nothing.
        /// </summary>
        private void OnEnrollGuildRes(MsgBody mb, int extId)
        {
            var res = Extensible.GetValue<GuildEnrollRes>(mb, extId);
            if (res.auto_agree)
            {
                ErrorCode err = ErrorCode.EE_CE_GUILD_APPLY_SUESS;
                EvtDispatcher.Dispatch(EvtConsts.UI_ERR_PROMPT_MSG, err);
                PopLayout();
                Widget<GuildWidget>.Create("Common/TopWidget").PushLayout(false);
            }
        }

        /// <summary>
        /// Reacts only when the application is agreed, closing the list and opening the guild tab
        /// screen.
        /// </summary>
        private void GuildApprovalTrap(MsgBody mb, int extId)
        {
            var res = Extensible.GetValue<GuildApprovalTrap>(mb, extId);
            if (res.agree)
            {
                PopLayout();
                GoldAndGuildMoneyTopWidget.CreateTopAndWidget<GuildTabWidget>("ui_text_guild", "Common/LeftTabWidget");
            }
        }

        private void GuildCreateSucces(MsgBody mb, int extId)
        {
            // A refused name (its prompt shows) leaves the list open.
            if (mb.err_code != 0)
            {
                return;
            }
            // A created guild closes this list and opens the guild tab screen in its place.
            PopLayout();
            GoldAndGuildMoneyTopWidget.CreateTopAndWidget<GuildTabWidget>("ui_text_guild", "Common/LeftTabWidget");
        }
    }
}
