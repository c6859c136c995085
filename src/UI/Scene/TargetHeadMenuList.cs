/*
 * Context menu opened from the selected target's head. SetMenu stores the target role id and shows
 * the menu. AddButton registers eight localized entries, and each handler passes the stored id to
 * the matching friend, team, role-status or trade call.
 */
using Lannono.DataMgr.Wrapper;
using Lannono.UI.Base;
using Lannono.UI.Common;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Lannono.UI.Social.Friend;

namespace Lannono.UI.Scene
{
    public class TargetHeadMenuList: MenuListWidget<TargetHeadMenuList>
    {
        /// <summary>
        /// Written by SetMenu before ShowMenu and read by every handler, so each entry acts on the
        /// last target passed in.
        /// </summary>
        private ulong _targetID;

        public void SetMenu(ulong targetID)
        {
            _targetID = targetID;
            ShowMenu();
        }

        protected override void AddButton()
        {
            // Each Add pairs a language key with the handler called when that entry is chosen.
            Add("ui_ftf_trade_title", FTFSwap);
            Add("ui_menu_sendmessage", SendMassage);
            Add("ui_menu_charactor", ViewCharactor);
            Add("ui_menu_addfriend", AddFriend);
            Add("ui_menu_inviteteam", InviteTeam);
            Add("ui_menu_jointeam", JoinTeam);
            Add("ui_menu_blacklist", AddBlackList);
            Add("ui_menu_report", Report);
        }

        private void SendMassage()
        {
            // The target is added to the recent list first, then the friend window opens directly
            // into a chat with it.
            MainRole.Friends.AddRecent(_targetID);
            MainTopWidget.CreateTopAndWidget<FriendMainWidget>("ui_text_friend").Chat(_targetID);
        }

       

        private void ViewCharactor()
        {
            Utils.ShowOtherRoleStatus(_targetID);
        }

        private void AddFriend()
        {
           
            Helper.MainRole.Friends.AddFriendNtf(_targetID);
        }

        private void InviteTeam()
        {
            MainRole.Team.TeamInviteReq(_targetID);
        }

        private void JoinTeam()
        {
            MainRole.Team.TeamApplyByRoleIdReq(_targetID);
        }

        private void AddBlackList()
        {
            MainRole.Friends.FriendPullBlackNtf(_targetID);
        }

        private void Report()
        {
        }

        private void FTFSwap()
        {
            MainRole.FTFSwap.SwapStartUpReq(_targetID);
        }
    }
}
