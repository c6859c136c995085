/*
 * Holds the main role's team state on the client and speaks the team protocol over
 * RoleHash.Channel. The constructor registers the reply and trap handlers, so a Team is live once
 * built. TeamInfo is null while the role is in no team, and TeamMembers is set from team replies
 * and edited in place by joins, kicks and leaves. Many local actions update state right after
 * sending and dispatch MAN_TEAM_CHANGE for the screens. Handlers needing other roles' social info
 * go through SocialInfoHash and act only once it is cached. Nearby teams and per-playing-id
 * recruit pages live in NearTeamList and RecruitTeam objects.
 */
using Lannono.Base;
using Lannono.Logic.Culture;
using Lannono.Net;
using Lannono.Proto.Com;
using Lannono.Proto.CS;
using Herm;
using System.Collections.Generic;
using UnityEngine;

namespace Lannono.Logic.Social.Team
{
    public class Team
    {
        public TeamInfo TeamInfo { get; private set; }

		public List<ulong> _nearPlayers;
		private NearTeamList _nearTeams;
        /// <summary>
        /// Null until the first team reply is applied; it then holds the reply's own member list.
        /// </summary>
        public List<ulong> TeamMembers { get; private set; }
        public TeamConfig TeamConfig { get; private set; }
        private List<ulong> _applyList;
        private int _nearTeamListCountPerPage = 10;
        private int _recruitTeamListCountPerPage = 10;
        /// <summary>
        /// One RecruitTeam per playing id, created on its first request and dropped by ClearTeams.
        /// </summary>
        private Dictionary<int, RecruitTeam> _recruitTeams;
        private Channel _channel;
        public Team()
        {
			_recruitTeams = new Dictionary<int, RecruitTeam>();
			_nearTeams = new NearTeamList();
			_nearTeams.Init();
			_nearPlayers = new List<ulong>();
            _applyList = new List<ulong>();
			_channel = RoleHash.Channel;
            TeamConfig = new TeamConfig();
            _channel.Register(MsgCmd.TeamGetRes, OnTeamGetRes);

            _channel.Register(MsgCmd.TeamApplyRes, OnTeamApplyRes);
            _channel.Register(MsgCmd.TeamApplyTrap, OnTeamApplyTrap);

            _channel.Register(MsgCmd.TeamInviteTrap, OnTeamInviteTrap);
            _channel.Register(MsgCmd.TeamMusterTrap, OnTeamMusterTrap);
            _channel.Register(MsgCmd.TeamTransferCaptainTrap, OnTeamTransferCaptainTrap);

            _channel.Register(MsgCmd.TeamJoinTrap, OnTeamJoinTrap);
            _channel.Register(MsgCmd.TeamLeaveTrap, OnTeamLeaveTrap);

            _channel.Register(MsgCmd.TeamMemberOnlineInfoTrap, OnTeamMemberOnlineInfoTrap);
        }

        public bool SelfCaptain()
        {
            if (TeamInfo == null)
            {
                return false;
            }
            return (TeamInfo.captain_id == Helper.MainRole.Id);
        }

        /// <summary>
        /// TeamConfig is stored before the server answers, and the team is fetched right after the
        /// notice is sent.
        /// </summary>
        public void TeamCreateNtf(TeamConfig tc)
        {
            TeamCreateNtf ntf = new TeamCreateNtf();
            ntf.team_config = tc;
            TeamConfig = tc;
            _channel.Send(MsgCmd.PlayerTeamCreateNtf, ntf);
            TeamGetReq();
			Debug.Log(tc.require_level);
        }
        public void TeamGetReq()
        {
            _channel.Send(MsgCmd.PlayerTeamGetReq);
        }
        private void OnTeamGetRes(MsgBody mb, int extId)
        {
            TeamGetRes rsp = mb.GetValue<TeamGetRes>(extId);
            // Nothing is applied until every member's social info is cached; in that case
            // PeekSocialInfos has sent a lookup with this reply.
            if (SocialInfoHash.PeekSocialInfos(rsp.member_ids, MsgCmd.TeamGetRes, mb))
            {

                TeamInfo = rsp.team_info;
                TeamMembers = rsp.member_ids;
                // A leave trap sets TeamConfig to null; when null, it is rebuilt here from
                // TeamInfo with playing_id 0, and otherwise the local config is kept.
                if (TeamConfig == null)
                {
                    TeamConfig = new TeamConfig();
                    TeamConfig.is_auto_agree = TeamInfo.is_auto_agree;
                    TeamConfig.require_level = TeamInfo.require_level;
                    TeamConfig.name = TeamInfo.name;
                    TeamConfig.playing_id = 0;
                }
                EvtDispatcher.Dispatch(EventCmd.MAN_TEAM_CHANGE, null);
            }
        }
		public bool TeamNearbyListGetReq()
        {

			bool need = _nearTeams.GetReq();
           	// A cached list means no request, so the change event is raised here. After a request,
           	// NearTeamList's reply handler stores the list without raising it.
           	if(!need) {
				EvtDispatcher.Dispatch(EventCmd.MAN_TEAM_CHANGE, null);
			}
			return need;
        }
		public List<TeamInfo> GetNearTeams()
        {
			return _nearTeams.GetList();
        }



        public void ClearTeams()
        {
			_nearTeams.Clear();
			_recruitTeams.Clear();
        }
		/// <summary>
		/// E.g. the first call for playing id 5 builds a RecruitTeam of 10 per page and requests
		/// the page. A later call for an earlier page returns false and raises the change event.
		/// </summary>
		public bool TeamRecruitListGetReq(int playingID,int page)
        {
			if (!_recruitTeams.ContainsKey(playingID)) {
				RecruitTeam team = new RecruitTeam();
				team.Init(_recruitTeamListCountPerPage);
				team.PlayingID = playingID;
				_recruitTeams.Add(playingID,team);
			}
			bool need = _recruitTeams[playingID].GetReq(page);
			if(!need) {
				EvtDispatcher.Dispatch(EventCmd.MAN_TEAM_CHANGE, null);
			}
			return need;
        }
		public List<TeamInfo> GetRecruitTeams(int playingID,int page)
        {
			if (_recruitTeams.ContainsKey(playingID))
            {
				return _recruitTeams[playingID].GetList(page);
            }
			// A playing id never requested yields a new empty list.
			return new List<TeamInfo>();
        }


        /// <summary>
        /// MAN_TEAM_CONFIG is raised as soon as the notice is sent, not on any reply.
        /// </summary>
        public void TeamConfigNtf(TeamConfig tc)
        {
            TeamConfigNtf ntf = new TeamConfigNtf();
            ntf.team_config = tc;
            TeamConfig = tc;
			Debug.Log(tc.require_level);
            _channel.Send(MsgCmd.PlayerTeamConfigNtf, ntf);

            EvtDispatcher.Dispatch(EventCmd.MAN_TEAM_CONFIG, null);
        }


        public void TeamApplyReq(int teamID)
        {
            // Sent only while the role is in no team; otherwise nothing happens.
            if (TeamInfo == null)
			{
				List<int> ids = new List<int>();
				ids.Add(teamID);
                TeamApplyReq req = new TeamApplyReq();
				req.team_ids.AddRange(ids);
                _channel.Send(MsgCmd.TeamApplyReq, req);
            }
        }

		public List<int> TeamApplyReq(List<TeamInfo> teamInfos)
        {
            // Returns the ids applied to, or an empty list with nothing sent when the role already
            // has a team.
            if (TeamInfo != null)
			{
				return new List<int>();
            }
			List<int> ids = new List<int>();
			foreach(TeamInfo info in teamInfos) {
				ids.Add(info.id);
			}
			TeamApplyReq req = new TeamApplyReq();
			req.team_ids.AddRange(ids);
			_channel.Send(MsgCmd.TeamApplyReq, req);
			return ids;
        }

        public void TeamApplyByRoleIdReq(ulong roleID)
        {
            if (TeamInfo == null)
			{
                TeamApplyByRoleIdReq req = new TeamApplyByRoleIdReq();
                req.role_id = roleID;
                _channel.Send(MsgCmd.TeamApplyByRoleIdReq, req);
            }
        }

        private void OnTeamApplyRes(MsgBody mb, int extId)
        {
            TeamApplyRes rsp = mb.GetValue<TeamApplyRes>(extId);
            // One MAN_TEAM_APPLY_FAIL event per failed team, with its ret cast to ErrorCode.
            foreach (ApplyFailRet rets in rsp.fail_rets)
            {
                EvtDispatcher.Dispatch(EventCmd.MAN_TEAM_APPLY_FAIL, (ErrorCode)rets.ret);
            }
        }

        public List<ulong> GetApplyList()
        {
            return _applyList;
        }
		public void GetNearPlayersReq() {
		}
		public List<ulong> GetNearPlayer()
        {
            return _nearPlayers;
        }

        public void TeamApplyListClearNtf()
        {
            // The local list is emptied before the server is told.
            _applyList.Clear();
            _channel.Send(MsgCmd.TeamApplyListClearNtf);
        }

        private void OnTeamApplyTrap(MsgBody mb, int extId)
        {
            TeamApplyTrap ntf = mb.GetValue<TeamApplyTrap>(extId);
            SocialInfo socialInfo = SocialInfoHash.SocialInfo(ntf.applyer_id, MsgCmd.TeamApplyTrap, mb);
            // Null means the applicant's social info was not cached and a lookup went out with
            // this trap, so nothing is done now.
            if (socialInfo != null)
            {
                // Repeated applications from one role are ignored while it stays in the list.
                if (!_applyList.Contains(ntf.applyer_id))
                {
                    _applyList.Add(ntf.applyer_id);
                    // With auto-agree on, the applicant is approved at once, which removes them
                    // from the list again, and no event is raised.
                    if (Helper.MainRole.AutoFight.AutoAgreeApply)
                    {
                        TeamApprovalNtf(ntf.applyer_id, true);
                        return;
                    }
                    EvtDispatcher.Dispatch(EventCmd.PlayerTeamApplyTrap, ntf.applyer_id);
                }
            }
        }

        public void TeamApprovalNtf(ulong applyerID, bool isAgree)
        {
            TeamApprovalNtf ntf = new TeamApprovalNtf();
            ntf.is_agree = isAgree;
            ntf.applyer_id = applyerID;
            // The applicant leaves the list whether accepted or refused.
            _applyList.Remove(applyerID);
            _channel.Send(MsgCmd.TeamApprovalNtf, ntf);
        }

        public void TeamInviteReq(ulong targetID)
        {
            TeamInviteReq req = new TeamInviteReq();
            req.role_id = targetID;
            _channel.Send(MsgCmd.TeamInviteReq, req);
        }

        private void OnTeamInviteTrap(MsgBody mb, int extId)
        {
            TeamInviteTrap ntf = mb.GetValue<TeamInviteTrap>(extId);
            SocialInfo socialInfo = SocialInfoHash.SocialInfo(ntf.inviter_id, MsgCmd.TeamInviteTrap, mb);
            if (socialInfo != null)
            {
                // With auto-agree on, the invite is accepted at once and no event is raised.
                if (Helper.MainRole.AutoFight.AutoAgreeTeam)
                {
                    TeamBeInvitedReq(ntf.team_id, true);
                    return;
                }
                EvtDispatcher.Dispatch(EventCmd.PlayerTeamInviteTrap, ntf);
            }

        }

        public void TeamBeInvitedReq(int teamID, bool agree)
        {
            TeamBeInvitedReq req = new TeamBeInvitedReq();
            req.is_agree = agree;
            req.team_id = teamID;
            _channel.Send(MsgCmd.TeamBeInvitedReq, req);
        }


        public void TeamMusterNtf(int sceneID, Vector3 pos)
        {
            TeamMusterNtf ntf = new TeamMusterNtf();
            // The scene id is cast to uint, and the Vector3 is copied field by field into the
            // protocol's Vec3.
            ntf.captain_scene_id = (uint)sceneID;

            Vec3 v = new Vec3();
            v.x = pos.x;
            v.y = pos.y;
            v.z = pos.z;
            ntf.captain_pos = v;
            _channel.Send(MsgCmd.TeamMusterNtf, ntf);
        }

        private void OnTeamMusterTrap(MsgBody mb, int extId)
        {
            TeamMusterTrap ntf = mb.GetValue<TeamMusterTrap>(extId);
            EvtDispatcher.Dispatch(EventCmd.PlayerTeamMusterTrap, ntf);
        }

        public void TeamTransferCaptainNtf(ulong newCaptainID)
        {
            TeamTransferCaptainNtf ntf = new TeamTransferCaptainNtf();
            ntf.new_captain_id = newCaptainID;
            _channel.Send(MsgCmd.TeamTransferCaptainNtf, ntf);
            // TeamInfo must be set; the captain is changed locally without waiting for the server.
            TeamInfo.captain_id = newCaptainID;
            EvtDispatcher.Dispatch(EventCmd.MAN_TEAM_CHANGE, null);
        }

        private void OnTeamTransferCaptainTrap(MsgBody mb, int extId)
        {
            TeamTransferCaptainTrap ntf = mb.GetValue<TeamTransferCaptainTrap>(extId);
            // Changes the captain without raising MAN_TEAM_CHANGE.
            TeamInfo.captain_id = ntf.new_captain_id;
        }

        private void OnTeamJoinTrap(MsgBody mb, int extId)
        {
            TeamJoinTrap ntf = mb.GetValue<TeamJoinTrap>(extId);
            SocialInfo socialInfo = SocialInfoHash.SocialInfo(ntf.joiner_id, MsgCmd.TeamJoinTrap, mb);
            if (socialInfo != null)
            {
                // With no team known yet, the whole team is fetched instead of adding one member.
                if (TeamInfo == null)
                {
                    TeamGetReq();
                    return;
                }
                // Joins to other teams are ignored, and a member already listed is not added
                // twice.
                if (ntf.team_id == TeamInfo.id)
                {
                    if (!TeamMembers.Contains(ntf.joiner_id))
                        TeamMembers.Add(ntf.joiner_id);
                }
            }
        }

        public void TeamKickoffNtf(ulong targetID)
        {
            TeamKickoffNtf ntf = new TeamKickoffNtf();
            ntf.kickoffed_id = targetID;
            _channel.Send(MsgCmd.TeamKickoffNtf, ntf);
            // The member is removed locally right after the kick is sent.
            TeamMembers.Remove(targetID);
            EvtDispatcher.Dispatch(EventCmd.MAN_TEAM_CHANGE, null);
        }

        public void TeamLeaveNtf()
        {
            _channel.Send(MsgCmd.TeamLeaveNtf);
            TeamInfo = null;
            TeamMembers.Clear();
            // A leave trap sets TeamConfig to null so the next team reply rebuilds it, whereas
            // leaving by itself keeps a fresh empty config.
            TeamConfig = new TeamConfig();
			_nearTeams.Clear();
            EvtDispatcher.Dispatch(EventCmd.MAN_TEAM_CHANGE, null);
        }

        private void OnTeamLeaveTrap(MsgBody mb, int extId)
        {
            TeamLeaveTrap ntf = mb.GetValue<TeamLeaveTrap>(extId);
            // Only this role leaving resets the team; other leavers are just removed from the
            // members.
            if (ntf.leaver_id == Helper.MainRole.Id)
            {
                TeamInfo = null;
                TeamMembers.Clear();
                TeamConfig = null;
                // Only a kick-off tells a role that it left (leaving by itself goes by TeamLeaveNtf): the team
                // screens hear it (TeamMessageMrg's kick-off prompt) and show no team.
                EvtDispatcher.Dispatch(EvtType.TeamLeave, null);
                EvtDispatcher.Dispatch(EventCmd.MAN_TEAM_CHANGE, null);
            }
            else if (TeamMembers.Contains(ntf.leaver_id))
            {
                TeamMembers.Remove(ntf.leaver_id);
                // When the captain left, captain_id still names the leaver, so the whole team is
                // fetched again.
                if (ntf.leaver_id == TeamInfo.captain_id)
                {
                    TeamGetReq();
                }
            }
        }
        private void OnTeamMemberOnlineInfoTrap(MsgBody mb, int extId)
        {
            TeamMemberOnlineInfoTrap ntf = mb.GetValue<TeamMemberOnlineInfoTrap>(extId);
            // The online flag is set only once the role's social info is cached; otherwise a
            // lookup went out with this trap.
            if (SocialInfoHash.PeekSocialInfos(new List<ulong>() { ntf.role_id }, MsgCmd.TeamMemberOnlineInfoTrap, mb))
            {
                SocialInfoHash.Get(ntf.role_id).online = ntf.is_online;
            }
        }
    }
}
