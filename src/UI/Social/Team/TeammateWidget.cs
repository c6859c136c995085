/*
 * Shows the team members in fixed slots under "plane", with the captain always in the first slot.
 * Awake wraps each slot child in a TeamRole numbered from 1 and requests details for every member
 * already in the role cache. Each refresh, whether from a registered message or the
 * TeamListRefresh event, fills slots from the team data and closes the rest, or closes every slot
 * when there is no team.
 */
using Lannono.Logic.Culture;
using System.Collections.Generic;
using Lannono.UI.Base;
using UnityEngine;

namespace Lannono.UI.Social.Team
{
    public class TeammateWidget : Widget<TeammateWidget>
    {
        private Transform _plane;
        private List<TeamRole> _teamRoles;
        
        public override void Awake()
        {
            _plane = transform.Find("plane");
            _teamRoles = new List<TeamRole>();
            for(int i=0;i<_plane.childCount;i++)
            {
                TeamRole tr = TeamRole.Creat(_plane.GetChild(i).gameObject);
                // Slot ids are 1-based: the first child gets ID 1.
                tr.ID = i+1;
                _teamRoles.Add(tr);
            }
            
            if(Helper.MainRole.Team.TeamMembers != null)
            {
                foreach(var roleID in Helper.MainRole.Team.TeamMembers)
                {
                    if(RoleHash.Roles.Get(roleID, false) != null)
                    {
                        // Details are only requested for members already in the role cache.
                        Helper.MainRole.EquipBar.ReqViewOtherRole(roleID);
                    }
                }
            }
            Lannono.Base.EvtDispatcher.Register((int)Logic.EvtType.TeamListRefresh, EventOnRefresh);
        }
        
        protected override void GetRegisterMsg(List<int> registerCmds)
        {
            registerCmds.AddRange(new List<int>()
            {
                5104,
                5115,
                5152,
                5155,
                5158
            });
        }
        
        public override void OnDestroy()
        {
            base.OnDestroy();
            
            Lannono.Base.EvtDispatcher.Remove((int)Logic.EvtType.TeamListRefresh, EventOnRefresh);
            foreach (var teamRole in _teamRoles)
            {
                // Each TeamRole is destroyed through WidgetHotFixMgr together with this widget.
                WidgetHotFixMgr.Instance.Destroy(teamRole);
            }
            _teamRoles.Clear();
        }

        private void EventOnRefresh(object obj)
        {
            OnRefresh();
        }
        
        protected override void OnRefresh()
        {
            if(Helper.MainRole.Team.TeamInfo == null)
            {
                for(int i=0; i< _plane.childCount; i++)
                {
                    _teamRoles[i].Close();
                }
            }
            else
            {
                var members = Helper.MainRole.Team.TeamMembers;
                // The captain goes in slot 0 whatever its place in the member list. j starts at 1
                // and only advances for other members: with members [A, C, B] and captain C, slot
                // 0 gets C, slot 1 gets A and slot 2 gets B.
                _teamRoles[0].Init(Helper.MainRole.Team.TeamInfo.captain_id);
                
                for(int i=0, j=1; i<members.Count; i++)
                {
                    if(members[i] != Helper.MainRole.Team.TeamInfo.captain_id)
                    {
                        _teamRoles[j].Init(members[i]);
                        j++;
                    }
                    
                }
                
                // Slots from the member count onward are closed: three members with five slots
                // closes slots 3 and 4.
                for (int i = members.Count; i < _plane.childCount; ++i)
                {
                    _teamRoles[i].Close();
                }
            }
        }
    }
}
