/*
 * Turns team events into pop-up prompts. A muster call offers to walk to the captain, and an
 * invitation or a join request asks the player to accept or refuse and sends the answer. Leaving
 * the team shows a notice and closes the team panel. The constructor registers the four handlers
 * and Destroy removes them, so an instance keeps handling events until it is destroyed. One
 * _messageBoxOpen flag allows only one of these prompts at a time; an event that arrives while a
 * prompt is open is dropped, not queued.
 */
using Lannono.DataMgr.Wrapper;
using Lannono.Logic.Culture;
using Lannono.Logic.Social;
using Lannono.UI.Base;
using Lannono.UI.Common;

namespace Lannono.UI.Social.Team
{
    public class TeamMessageMrg
    {
        public TeamMessageMrg()
        {
            Lannono.Base.EvtDispatcher.Register((int)Logic.EvtType.TeamMuster, Gather);
            Lannono.Base.EvtDispatcher.Register((int)Logic.EvtType.TeamOnInvite, OnTeamOnInvite);
            Lannono.Base.EvtDispatcher.Register((int)Logic.EvtType.TeamOnApplyTrap, OnTeamOnApplyTrap);
            Lannono.Base.EvtDispatcher.Register((int)Logic.EvtType.TeamLeave, TeamLeave);
        }

        public void Destroy()
        {
            Lannono.Base.EvtDispatcher.Remove((int)Logic.EvtType.TeamMuster, Gather);
            Lannono.Base.EvtDispatcher.Remove((int)Logic.EvtType.TeamOnInvite, OnTeamOnInvite);
            Lannono.Base.EvtDispatcher.Remove((int)Logic.EvtType.TeamOnApplyTrap, OnTeamOnApplyTrap);
            Lannono.Base.EvtDispatcher.Remove((int)Logic.EvtType.TeamLeave, TeamLeave);
        }

        /// <summary>
        /// Set when a prompt opens and cleared in its callback; while it is true, every handler
        /// here returns without showing anything.
        /// </summary>
        private bool _messageBoxOpen;
        
        private void Gather(object obj)
        {
            var trap = obj as Hades.Proto.CS.TeamMusterTrap;
            if (!_messageBoxOpen)
            {
                _messageBoxOpen = true;
                // The name shown comes from the current team's captain in the team data, not from
                // the trap payload.
                var captain = SocialInfoHash.Get(Helper.MainRole.Team.TeamInfo.captain_id);
                var name = captain.name;
                MessageBox.Open(string.Format(Language.GetStr("ui_team_gathertips"), name), (accept) =>
                {
                    if(accept)
                    {
                        // The captain's scene id is narrowed to int for the auto-move.
                        FindCaptain((int)trap.captain_scene_id, trap.captain_pos);
                    }
                    _messageBoxOpen = false;
                }, "确认", false);
            }
        }
        
        public void FindCaptain(int sceneID, Hades.Proto.Com.Vec3 pos)
        {
            // The Vec3 message is copied field by field into a Unity vector for the move.
            Lannono.Base.Singleton<MoveToTarget>.Instance.AutoMove(sceneID, new UnityEngine.Vector3(pos.x, pos.y , pos.z));
        }
        
        private void OnTeamOnInvite(object obj)
        {
            // The payload is a pair: the key is passed back with the reply, and the value is the
            // inviting role's id, used for the name.
            var teaminfo = (System.Collections.Generic.KeyValuePair<int, ulong>)obj;
            if (_messageBoxOpen)
            {
                return;
            }
            _messageBoxOpen = true;
            
            var sender = "";
            sender = Lannono.Logic.Social.SocialInfoHash.Get(teaminfo.Value).name;
            MessageBox.Open(string.Format(Language.GetStr("ui_team_invitetips"), sender), (accept) =>
            {
                _messageBoxOpen = false;
                // The reply is sent for either answer, with accept false on refusal.
                RoleHash.MainRole.Team.TeamBeInvitedReq(teaminfo.Key, accept);
            }, "确认", false);
        }
        
        private void TeamLeave(object obj)
        {
            if (_messageBoxOpen)
            {
                return;
            }
            _messageBoxOpen = true;
            MessageBox.Open(Language.GetStr("ui_team_kickouttips"), (ok) =>
            {
                _messageBoxOpen = false;
            }, "确认", false);
            
            // The team panel is closed at once, while the notice is still open.
            var widget = WidgetMgr.GetPanelControl<MainTeamWidget>("MainTeamWidget");
            if (widget != null)
                widget.PopLayoutMyself();
        }
        
        private void OnTeamOnApplyTrap(object obj)
        {
            if (_messageBoxOpen)
            {
                return;
            }
            _messageBoxOpen = true;
            var sender = "";
            // The payload is the applicant's role id, used for the name and passed back with the
            // player's choice.
            var info = SocialInfoHash.Get((ulong)obj);
            sender = info.name;
            MessageBox.Open(string.Format(Language.GetStr("ui_team_applyips"), sender), (accept) =>
            {
                _messageBoxOpen = false;
                RoleHash.MainRole.Team.TeamApprovalNtf((ulong)obj, accept);
            }, "确认", false);
        }
        
        public void GetNearTeam()
        {
            MainTopWidget.CreateTopAndWidget<MainTeamWidget>("ui_text_team", "Common/LeftTabWidget");
        }

        public void GetNearPlayers()
        {
        }
        
        public void GetApplyList()
        {
        }
    }
}
