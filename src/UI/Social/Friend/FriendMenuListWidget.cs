/*
 * Context menu for one role in a friend category. SetMenu records the role and category and then
 * calls ShowMenu. AddButton builds its entries from those two fields, so they must be set first.
 * Removals ask for confirmation in a MessageBox before the request is sent.
 */
using Lannono.Base;
using Lannono.Logic.Social;
using Lannono.Proto.CS;
using Lannono.UI.Base;
using Lannono.UI.Common;
using UnityEngine;
using DataWrapper = Lannono.DataMgr.Wrapper.Language;
namespace Lannono.UI.Social.Friend
{
    public class FriendMenuListWidget : MenuListWidget<FriendMenuListWidget>
    {
        private FriendType _type;
        private ulong _roleID;
        public void SetMenu(ulong roleID, FriendType contactsType, Transform root)
        {
            _type = contactsType;
            _roleID = roleID;

            ShowMenu();
        }

        /// <summary>
        /// The character view always comes first, then entries by category, then blacklist for
        /// every category except the blacklist itself. For example, RECEIVE_APPLY gives character,
        /// accept, repulse and blacklist; a category with no case, such as ADD_ENEMY, gives only
        /// character and blacklist.
        /// </summary>
        protected override void AddButton()
        {
            Add("ui_menu_charactor", () =>
            {
                Utils.ShowOtherRoleStatus(_roleID);
            });
            switch (_type)
            {
                case FriendType.ADD_FRIEND:
                    Add("ui_menu_removefriend", () =>
                    {

                        RemoveFriend(_roleID);
                    });
                    Add("ui_menu_inviteteam", () =>
                    {
                        Helper.MainRole.Team.TeamInviteReq(_roleID);
                    });
                    break;
                case FriendType.RECENT_TALK:
                case FriendType.RECENT_TEAM:
                    Add("ui_menu_addfriend", () =>
                {
                        // Checks the local friend list first; an existing friend gets a prompt
                        // instead of a request.
                        if (!MainRole.Friends.GetList(FriendType.ADD_FRIEND).Contains(_roleID))
                        {
                            Helper.MainRole.Friends.AddFriendNtf(_roleID);
                            Debug.Log("发送申请");
                        }
                        else
                        {
                            PromptBoxMgr.Open(DataWrapper.GetStr("ui_friend_isfriend"), 1);
                        }
                    });
                    Add("ui_menu_inviteteam", () =>
                    {
                        Helper.MainRole.Team.TeamInviteReq(_roleID);
                    });
                    break;
                case FriendType.RECEIVE_APPLY:
                    Add("ui_menu_accept", () =>
                    {
                        // Accept and repulse send the same notice, differing only in the bool.
                        Helper.MainRole.Friends.FriendBeAddNtf(_roleID, true);
                    });
                    Add("ui_menu_repulse", () =>
                    {
                        Helper.MainRole.Friends.FriendBeAddNtf(_roleID, false);
                    });
                    break;
                case FriendType.ADD_BLACK:
                    Add("ui_menu_removeblacklist", () =>
                    {
                        RemoveBlack(_roleID);
                    });
                    break;
            }
            if (_type != FriendType.ADD_BLACK)
            {
                Add("ui_menu_blacklist", () =>
                {
                    Helper.MainRole.Friends.FriendPullBlackNtf(_roleID);
                });
            }
        }

        private void RemoveFriend(ulong roleID)
        {
            string playerName = SocialInfoHash.Get(roleID).name;
            // The role's name is formatted into the confirmation text; only accept sends the
            // removal, which uses the menu's category.
            MessageBox.Open(string.Format(DataWrapper.GetStr("ui_friend_ifremovefriend"), playerName),
                (bool accept) =>
                {
                    if (accept)
                        Helper.MainRole.Friends.FriendRemoveNtf(_type, roleID);
                }, DataWrapper.GetStr("ui_menu_erase"));
        }

        private void RemoveBlack(ulong roleID)
        {
            string playerName = SocialInfoHash.Get(roleID).name;
            MessageBox.Open(string.Format(DataWrapper.GetStr("ui_friend_ifremoveblack"), playerName),
                (bool accept) =>
                {
                    // Always removes from the blacklist category, whatever category the menu was
                    // opened with.
                    if (accept)
                        Helper.MainRole.Friends.FriendRemoveNtf(FriendType.ADD_BLACK, roleID);
                }, DataWrapper.GetStr("ui_menu_erase"));
        }
    }
}
