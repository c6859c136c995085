/*
 * Context menu for another team member. Opening it on the main role itself closes it at once.
 * Otherwise it shows entries to view the role (only when its entity is in the scene), to add a
 * friend and, for the captain, to kick the member out or hand over captaincy. Kick and transfer
 * each ask for confirmation in a message box before the notice is sent.
 */
using Lannono.Logic.Culture;
using Lannono.UI.Base;
using Lannono.UI.Common;
using UnityEngine.Events;

namespace Lannono.UI.Social.Team
{
    public class TeamMenuListWidget : MenuListWidget<TeamMenuListWidget>
    {
        private ulong _clickRoleID;
        
        public void SetMenu(ulong clickRoleID)
        {
            // _clickRoleID is stored before ShowMenu, because AddButton and the button actions
            // read it.
            if(clickRoleID == RoleHash.MainRole.Id)
            {
                DestroyMyself();
                return;
            }
            
            _clickRoleID = clickRoleID;
            ShowMenu();
        }
        
        protected override void AddButton()
        {
            // The view-status entry only appears when the fight scene holds an entity for that
            // role.
            if (Lannono.Base.SingletonBehaviour<View.Fight.Scene>.Instance.GetEntity(_clickRoleID) != null)
                Add("ui_menu_charactor", () => { Utils.ShowOtherRoleStatus(_clickRoleID); });
            Add("ui_menu_addfriend", () => { Helper.MainRole.Friends.AddFriendNtf(_clickRoleID); });
            if(RoleHash.MainRole.Team.SelfCaptain())
            {
                Add("ui_team_kickout", ForcedLeaveTeam);
                Add("ui_team_transfercaptain", TransferCaptain);
            }
        }
        
        private void LeaveTeam()
        {
            MessageBox.Open(DataMgr.Wrapper.Language.GetStr("ui_team_is_leave"), (accept) =>
            {
                if (accept)
                    RoleHash.MainRole.Team.TeamLeaveNtf();
            }, "确认", false);
        }
        
        private void ForcedLeaveTeam()
        {
            // The prompt text places the target's social name between two language strings; the
            // kick notice is sent only on accept.
            MessageBox.Open(DataMgr.Wrapper.Language.GetStr("ui_team_is_forced_leave")+ Logic.Social.SocialInfoHash.Get(_clickRoleID).name+DataMgr.Wrapper.Language.GetStr("ui_team_player"), (accept) =>
            {
                if (accept)
                    RoleHash.MainRole.Team.TeamKickoffNtf(_clickRoleID);
            }, "确认", false);
        }
        
        private void TransferCaptain()
        {
            MessageBox.Open(DataMgr.Wrapper.Language.GetStr("ui_team_is_transfer_captain") + Logic.Social.SocialInfoHash.Get(_clickRoleID).name+DataMgr.Wrapper.Language.GetStr("ui_team_player"), (accept) =>
            {
                if (accept)
                    RoleHash.MainRole.Team.TeamTransferCaptainNtf(_clickRoleID);
            }, "确认", false);
        }
    }
}
