/*
 * Caches the nearby team list: GetReq asks the server only while the list is empty, the reply
 * replaces the list, and Clear makes the next GetReq ask again.
 */
using Lannono.Logic.Culture;
using Lannono.Net;
using Lannono.Proto.CS;
using Herm;
using System.Collections.Generic;

namespace Lannono.Logic.Social.Team
{
	public class NearTeamList
	{
		private List<TeamInfo> TeaminfoList;
		protected Channel _channel;
		public void Init()
		{
			TeaminfoList = new List<TeamInfo>();
			_channel = RoleHash.Channel;
			Register();
		}
        protected void Register()
        {
			_channel.Register(MsgCmd.NearByTeamListGetRes,ListGetRes);
        }
		public bool GetReq()
        {
			if (TeaminfoList.Count == 0) {
				ListGetReq ();
				return true;
			}
			return false;
        }
        protected void ListGetReq()
        {
			_channel.Send(MsgCmd.NearByTeamListGetReq);
        }
        protected void ListGetRes(MsgBody mb, int extId)
		{
			TeamListGetRes rsp = mb.GetValue<TeamListGetRes>(extId);
			// The reply's list is kept as it is, so an empty reply also lets the next GetReq ask
			// again.
			TeaminfoList = rsp.team_infos;
		}
		public void Clear()
		{
			
			TeaminfoList.Clear();
		}
        public List<TeamInfo> GetList()
        {
			return TeaminfoList;
        }
	}
}
