/*
 * Pages the teams recruiting for one playing id, requesting through PageList's GetReq and storing
 * replies with its Insert.
 */
using Lannono.Net;
using Lannono.Proto.CS;
using Herm;
using Lannono.Base;
namespace Lannono.Logic.Social.Team
{
    public class RecruitTeam : PageList<TeamInfo>
    {
        public int PlayingID { get; set; }
        protected override void Register()
        {
			_channel.Register(MsgCmd.TeamListGetRes, ListGetRes);
        }
        protected override void ListGetReq()
        {
			TeamListGetByRecruitReq ntf = new TeamListGetByRecruitReq();
            ntf.playing_id = PlayingID;
			ntf.beg_pos = _begin;
			// Twice the page size is asked for, so one reply can fill both the current page and
			// the next.
			ntf.count = _count*2;
			_channel.NeedWaitSend(MsgCmd.TeamListGetByRecruitReq, ntf, MsgCmd.TeamListGetRes);
        }

        protected override void ListGetRes(MsgBody mb, int extId)
        {
            TeamListGetRes rsp = mb.GetValue<TeamListGetRes>(extId);
            // Replies for another playing id are dropped.
            if (rsp.playing_id == PlayingID)
            {
                Insert(rsp.team_infos);
			}
        }
    }
}
