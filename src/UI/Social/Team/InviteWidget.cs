/*
 * Lists players who can be invited to the team, in a friends tab and a nearby tab, and sends an
 * invite when an entry's button is pressed. Selecting a tab fills _curRoles with role ids, either
 * from the friend list or from nearby Roles units, and sends a request for fresh data. The
 * registered ack events then call OnRefresh, which rebuilds _curRoles for the current tab. InitTab
 * destroys the old entries and creates one entry per id, skipping roles that SocialInfoHash
 * reports as offline or that are already team members. _curTab is the state shared between the tab
 * handler and the refresh.
 */
using Lannono.Base;
using Lannono.DataMgr;
using Lannono.Logic.Fight;
using Lannono.Logic.Social;
using Lannono.UI.Base;
using Lannono.UI.Common;
using Lannono.Proto.CS;
using Lannono.Proto.FM;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Wrapper = Lannono.DataMgr.Wrapper;
using EvtType = Lannono.Logic.EvtType;

namespace Lannono.UI.Social.Team
{
    public class InviteWidget : LimitSizeTopTabWidget<InviteWidget>
    {
        /// <summary>
        /// Tab order matches the integer index passed to OnTabChange and the order of titles in
        /// OnGetTitles: 0 is friends, 1 is nearby.
        /// </summary>
        private enum InviteWidgetTab
        {
            IWTFriend,
            IWTNear,
            IWTGuild
        }

        private Transform _content;
        /// <summary>
        /// Role ids collected for the current tab; cleared and refilled on each refresh.
        /// </summary>
        private List<ulong> _curRoles;
        InviteWidgetTab _curTab;

        public override void Awake()
        {
            base.Awake();
            _curRoles = new List<ulong>();
            _content = transform.Find("roles/content");
            Utils.FindComponent<UnityEngine.UI.Button>(transform, "close").onClick.AddListener(() =>
            {
                DestroyMyself();
            });
            // Both acks trigger a full rebuild; they are removed again in OnDestroy so a destroyed
            // widget is no longer called.
            EvtDispatcher.Register(EvtType.TeamFriendAddAck, OnUIRefresh);
            EvtDispatcher.Register(EvtType.SocialInfoGetAck, OnUIRefresh);
        }

        /// <summary>
        /// Tab路径
        /// </summary>
        protected override string GetItemPath()
        {
            return "Prefabs/UI/Social/Team/MyTeamWidgetTab";
        }

        /// <summary>
        /// 刷新消息
        /// </summary>
        private void OnUIRefresh(object obj)
        {
            OnRefresh();
        }
        public override void OnDestroy()
        {
            base.OnDestroy();
            EvtDispatcher.Remove(EvtType.TeamFriendAddAck, OnUIRefresh);
            EvtDispatcher.Remove(EvtType.SocialInfoGetAck, OnUIRefresh);
        }
        protected override void OnGetTitles(List<string> titles)
        {
            titles.Add(Wrapper.Language.GetStr("ui_text_friend"));
            titles.Add(Wrapper.Language.GetStr("ui_team_near"));
        }

        protected override void OnTabChange(bool isOn, int tabIdx)
        {
            if (isOn)
            {
                // tabIdx is cast straight to the enum, so index 1 selects IWTNear.
                _curTab = (InviteWidgetTab)tabIdx;
                switch (_curTab)
                {
                    case InviteWidgetTab.IWTFriend:
                        Helper.MainRole.Friends.GetFriendListReq(FriendType.Fd_Friend);
                        break;
                    case InviteWidgetTab.IWTNear:
                        // Nearby ids are gathered first so the social info request below can ask
                        // for exactly those roles; InitTab then draws them with whatever
                        // SocialInfoHash already holds, and SocialInfoGetAck redraws once data
                        // arrives.
                        _curRoles.Clear();
                        FromNear();
                        SocialInfoHash.SocialInfoGetReq(_curRoles);
                        break;
                    case InviteWidgetTab.IWTGuild:
                        break;
                }
            }
            // Runs whether the tab was turned on or off, redrawing from the current contents of
            // _curRoles.
            InitTab();
        }

        /// <summary>
        /// Rebuilds _curRoles and the entries on screen.
        /// </summary>
        protected override void OnRefresh()
        {
            // Clearing first keeps ids from piling up across repeated acks.
            _curRoles.Clear();
            switch (_curTab)
            {
                case InviteWidgetTab.IWTFriend:
                    FromFriend();
                    break;
                case InviteWidgetTab.IWTNear:
                    FromNear();
                    break;
                case InviteWidgetTab.IWTGuild:
                    break;
                default:
                    break;
            }
            InitTab();
        }

        /// <summary>
        /// 初始化Tab
        /// </summary>
        private void InitTab()
        {
            // Old entries are destroyed before rebuilding, so each id appears once per refresh.
            Utils.DestroyChilds(_content);
            foreach (ulong roleID in _curRoles)
            {
                InitRoleTab(roleID);
            }
        }

        /// <summary>
        /// 从好友中获取
        /// </summary>
        private void FromFriend()
        {
            var friends = Helper.MainRole.Friends.GetList(FriendType.Fd_Friend);
            foreach (var item in friends)
            {
                _curRoles.Add(item);
            }
        }

        /// <summary>
        /// 从附近的角色中获取
        /// </summary>
        private void FromNear()
        {
            var list = Utils.GetUnits("Roles");
            foreach (Unit unit in list)
            {
                // The player's own unit is left out of the nearby list.
                if (unit.Id != MainRole.Id)
                {
                    _curRoles.Add(unit.Id);
                }
            }
        }

        /// <summary>
        /// 从公会
        /// </summary>
        private void FromGuild()
        {
        }

        /// <summary>
        /// 初始化角色
        /// </summary>
        private void InitRoleTab(ulong roleID)
        {
            var info = SocialInfoHash.Get(roleID);
            // Only online roles that are not already in the team get an entry; for example, a
            // nearby teammate is skipped.
            if (info.online && !MainRole.Team.TeamMembers.Contains(roleID))
            {
                GameObject tab = ResourceMgr.Instantiate("Prefabs/UI/Social/Team/InviteTab");
                var cdata = Wrapper.Career.GetUnit(info.career);
                // The career icon path is built from the career table's class_icon plus the _03
                // suffix.
                Utils.FindComponent<UnityEngine.UI.Image>(tab.transform, "head/career").sprite = ResourceMgr.LoadSprite("Login/RoleCreate/Icon/" + cdata.class_icon + "_03");
                Utils.FindComponent<UnityEngine.UI.Image>(tab.transform, "head/icon").sprite = Utils.GetRoleHeadIcon(roleID, info.online);
                tab.transform.Find("head/onLine").gameObject.SetActive(!info.online);
                Utils.FindComponent<Text>(tab.transform, "name").text = info.name;
                Utils.FindComponent<Text>(tab.transform, "title").text = string.Empty;
                Utils.FindComponent<Text>(tab.transform, "level").text = info.level.ToString();
                Button invite = Utils.FindComponent<Button>(tab.transform, "BlueButton");
                Text inviteText = Utils.FindComponent<Text>(invite.transform, "Text");
                inviteText.text = Wrapper.Language.GetStr("ui_team_invite");
                // Each click sends one invite, then disables this entry's button and relabels it
                // until the next refresh recreates the entry.
                invite.onClick.AddListener(() =>
                {
                    Helper.MainRole.Team.TeamInviteReq(roleID);
                    invite.interactable = false;
                    inviteText.text = Wrapper.Language.GetStr("ui_team_invited");
                });
                // Parented under the roles/content container that InitTab clears.
                Utils.SetParent(_content, tab.transform);
            }
        }
    }
}
