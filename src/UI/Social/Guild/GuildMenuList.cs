/*
 * Pop-up action menu for one guild member. SetMenu keeps the member and shows the menu. AddButton
 * always adds message, profile, friend and invite entries, then adds kick and office entries only
 * when the viewer's office value is at most VICE_CHAIRMAN and below the member's. Each handler
 * acts on the stored member, and choosing an office opens a second menu for the same member.
 */
using Lannono.UI.Common;
using UnityEngine.Events;
using DataWrapper = Lannono.DataMgr.Wrapper;

namespace Lannono.UI.Social.Guild
{
    /// <summary>
    /// 公会成员菜单列表
    /// </summary>
    public class GuildMenuList : MenuListWidget<GuildMenuList>
    {
        // 保存需要菜单操作的成员
        Proto.Com.GuildMemberInfo _member;
        /// <summary>
        /// 设置菜单
        /// </summary>
        /// <param name="member"></param>
        public void SetMenu(Proto.Com.GuildMemberInfo member)
        {
            // Stored before ShowMenu because AddButton's office checks and every handler read it.
            _member = member;
            ShowMenu();
        }
        /// <summary>
        /// 添加菜单项
        /// </summary>
        protected override void AddButton()
        {
            Add("ui_menu_sendmessage", SendMessage);
            Add("ui_menu_charactor", ViewCharactor);
            Add("ui_menu_addfriend", AddFriend);
            Add("ui_menu_inviteteam", InviteTeam);

            int myoffice = MainRole.Guild.GetMyInfo().official;
            // Both office values are compared as ints: an own value of 1 against a target of 3
            // adds the entry, while equal values do not.
            if (myoffice <= (int)Proto.FM.AttrDefine.GUILD_OFFICE.VICE_CHAIRMAN && myoffice < _member.official)
            {
                Add("ui_menu_kickoff", KickOff);
            }
            //会长或者副公会长才可以设置
            if (myoffice == ((int)Proto.FM.AttrDefine.GUILD_OFFICE.CHAIRMAN) || myoffice == ((int)Proto.FM.AttrDefine.GUILD_OFFICE.VICE_CHAIRMAN))
            {
                // Only these two office values get this entry, and only against a target with a
                // higher value.
                if (myoffice < _member.official)
                {
                    Add("ui_menu_setoffice", SetOffice);
                }
            }

        }
        /// <summary>
        /// 私聊
        /// </summary>
        void SendMessage()
        {

        }
        /// <summary>
        /// 查看
        /// </summary>
        void ViewCharactor()
        {
            Base.Utils.ShowOtherRoleStatus(_member.id);
        }
        /// <summary>
        /// 添加好友
        /// </summary>
        void AddFriend()
        {
            Helper.MainRole.Friends.AddFriendNtf(_member.id);
        }
        /// <summary>
        /// 邀请组队
        /// </summary>
        void InviteTeam()
        {
            MainRole.Team.TeamInviteReq(_member.id);
        }
        /// <summary>
        /// 设置官职
        /// </summary>
        void SetOffice()
        {
            CreateMenuList<OfficeMenuList>().SetMenu(_member);
        }
        /// <summary>
        /// 踢出
        /// </summary>
        void KickOff()
        {
            // Office values are checked again at click time. The kick request goes out only when
            // the confirm box returns true, and the box text appends the member's name from the
            // social info cache.
            if (_member.official > MainRole.Guild.GetMyInfo().official)
            {
                var info = Logic.Social.SocialInfoHash.Get(_member.id);
                Common.MessageBox.Open(DataWrapper.Language.GetStr("ui_guild_kickquest") + info.name, (b) =>
                {
                    if (b)
                        MainRole.Guild.SetGuildKickoffReq(_member.id);
                });
            }
        }
    }
}
