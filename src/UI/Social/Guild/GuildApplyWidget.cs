/*
 * Panel that lists pending applicants to the player's guild. Awake requests the enroll and member
 * lists. GetRegisterMsg registers the member, enroll and social-info commands with the base
 * widget. OnEnable and OnRefresh destroy and rebuild one GuildApplyItem row per enroll id, then
 * set the auto-agree toggle from the guild info. The clear button empties the enroll data and the
 * rows. The refresh button only sends a new enroll request.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Lannono.UI.Base;
using Lannono.Base;
using Lannono.UI.Common;
using Lannono.DataMgr;
using Lannono.Proto;
using Lannono.Proto.Com;
using Lannono.Proto.FM;
using Lannono.Proto.CS;
using Lannono.UI.Common;
using Lannono.UI.Social.Guild;

namespace Lannono.UI.Social.Guild
{
    class GuildApplyWidget : Widget<GuildApplyWidget>
    {
        private Transform _content;
        private UnityEngine.UI.Button _btnClear;
        private UnityEngine.UI.Button _btnRefresh;
        private UnityEngine.UI.Toggle _limite;
        /// <summary>
        /// Mirrors the toggle; every change is also sent to the server.
        /// </summary>
        private bool _autoAgree; //是否自动同意加入公会
        /// <summary>
        /// Rows now under _content. They are destroyed and rebuilt on each refresh or clear.
        /// </summary>
        private List<GuildApplyItem> _applyMembers = new List<GuildApplyItem>();

        public override void Awake()
        {
            // Both requests go out before any child lookup, as soon as the panel wakes.
            MainRole.Guild.GetGuildEnrollReq();
            MainRole.Guild.GetGuildMemberReq();

            _content = Utils.FindComponent<Transform>(transform, "bg/ScrollView/Content");
            _btnClear = Utils.FindComponent<UnityEngine.UI.Button>(transform, "bg/btn_clear");
            _btnRefresh = Utils.FindComponent<UnityEngine.UI.Button>(transform, "bg/btn_refresh");
            _limite = Utils.FindComponent<UnityEngine.UI.Toggle>(transform, "bg/Toggle");
            
        }

        public override void Start()
        {
            base.Start();
            _btnClear.onClick.AddListener(OnClearBtn);
            _btnRefresh.onClick.AddListener(OnRefreshBtn);

            if (Helper.MainRole.Guild.GetMyInfo().official == (int)GuildPost.PRIVATES)
            {
                // PRIVATES cannot clear the list; the refresh button stays visible for them.
                _btnClear.gameObject.SetActive(false);
            }

            // Official values of 3 or lower may change the auto-agree setting: 2 leaves the toggle
            // interactable, 4 locks it.
            _limite.interactable = MainRole.Guild.GetMyInfo().official <= 3;
            // Setting isOn from OnRefresh also fires this listener whenever the value changes, so
            // that value is sent back with SetGuildAutoAgreeReq.
            _limite.onValueChanged.AddListener((bool isOn) =>
            {
                _autoAgree = isOn;

                MainRole.Guild.SetGuildAutoAgreeReq(_autoAgree);
            });
        }

        /// <summary>
        /// Unity runs OnEnable before Start, so the first refresh happens before the button and
        /// toggle listeners are attached.
        /// </summary>
        public override void OnEnable()
        {
            OnRefresh();
        }

        protected override void GetRegisterMsg(List<int> registerCmds)
        {
            registerCmds.AddRange(new List<int>{(int)ClientToServerCmd.GUILDMEMBERS,(int)ClientToServerCmd.GUILDENROLLS,
                (int)ClientToServerCmd.GUILDMEMBER,(int)ClientToServerCmd.GUILDENROLL,
                // The applicants' names come with their social info, asked for once the list arrives.
                Proto.CS.MsgCmd.SocialInfoGetRes});
        }

        protected override void OnRefresh()
        {
            base.OnRefresh();
            RefreshApplyList();
            _limite.isOn = MainRole.Guild.GuildInfo.auto_agree;
        }

        public void RefreshApplyList()
        {
            // A null enroll list returns early, leaving any existing rows on screen.
            if (Helper.MainRole.Guild.GetGuildEnrolls() == null)
                return;
            foreach (var member in _applyMembers)
            {
                UnityEngine.Object.Destroy(member.gameObject);
            }
            _applyMembers.Clear();

            // The running index goes to each row, and each row uses it to choose its offline
            // marker.
            int index = 0;
            foreach (var enroll in (Helper.MainRole.Guild.GetGuildEnrolls()))
            {
                var guildMember = new GuildApplyItem();
                // The prefab is attached before Init, because Init writes into the row's child
                // components.
                guildMember.InitGameObject(ResourceMgr.Instantiate("Prefabs/UI/Social/Guild/GuildApplyItem"));
                guildMember.Init(enroll, index++);
                Utils.SetParent(_content, guildMember.transform);
                _applyMembers.Add(guildMember);
            }
        }

        private void OnClearBtn()
        {
            // The guild's enroll data is cleared first; then the rows built from it are destroyed.
            MainRole.Guild.GuildEnrollListClear();
            foreach (var item in _applyMembers)
            {
                UnityEngine.Object.Destroy(item.gameObject);
            }
            _applyMembers.Clear();
        }

        private void OnRefreshBtn()
        {
            // This only sends the request; the rows are not rebuilt here.
            MainRole.Guild.GetGuildEnrollReq();
        }

        
    }
}
