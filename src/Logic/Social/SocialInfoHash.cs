/*
 * Caches social info per role id and fetches missing entries from the server. Init must run first:
 * it keeps the channel and registers the reply handlers on it. Handlers elsewhere call
 * PeekSocialInfos or SocialInfo with their own command and message. When every id is cached they
 * go on; otherwise a lookup goes through SendRepeat carrying that command and message, and they do
 * nothing this time. Replies fill the cache and each role's RoleHash entry, then dispatch
 * ROLE_UPDATE_INFO.
 */
using Lannono.Base;
using Lannono.Logic.Culture;
using Lannono.Net;
using Lannono.Proto.Com;
using Lannono.Proto.CS;
using Herm;
using System;
using System.Collections.Generic;

namespace Lannono.Logic.Social {
	public static class SocialInfoHash {
		private static IObjHash<ulong,SocialInfo> _socialInfos;
		public static Channel Channel { get; private set; }
		public static void Init(Channel channel) {
			Channel = channel;
			_socialInfos = new IObjHash<ulong, SocialInfo>();
			Channel.Register(MsgCmd.SocialInfoGetRes, OnSocialInfoGetRes);
			Channel.Register(MsgCmd.RoleIdMappingRes, OnSocialMappingIdRes);
		}

		private static void OnSocialInfoGetRes(MsgBody mb, int extId) {
			SocialInfoGetRes rsp = mb.GetValue<SocialInfoGetRes>(extId);
            foreach (SocialInfo info in rsp.social_infos)
            {
                // last_time is read as seconds back from now and stored as the ticks of that
                // moment: one second is 10,000,000 ticks, so 60 becomes Now.Ticks minus
                // 600,000,000.
                DateTime login = new DateTime(DateTime.Now.Ticks - (long)info.last_time * 10000000);
                info.last_time = (ulong)login.Ticks;
                _socialInfos.Insert(info.id, info);
				RoleHash.Create(info.id).SocialInfo = info;
                EvtDispatcher.Dispatch(EventCmd.ROLE_UPDATE_INFO, info, info.id);
            }
		}

		public static SocialInfo Get(ulong roleID) {
			return _socialInfos.Get(roleID, false);
		}

		private static void OnSocialMappingIdRes(MsgBody mb, int extId) {
			SocialMappingIdRes rsp = mb.GetValue<SocialMappingIdRes>(extId);
			SocialInfoGetReq(new List<ulong> {rsp.id});
			// Dispatched right after the request is sent, without waiting for its reply.
			EvtDispatcher.Dispatch(EventCmd.RoleIdMappingFinished, rsp.id);
		}

		public static SocialInfo SocialInfo(ulong id)
		{
			return _socialInfos.Get(id, false);
		}
		public static SocialInfo SocialInfo(ulong id, int repeatCmd, MsgBody repeatMb) {
			if (PeekSocialInfos(new List<ulong> { id }, repeatCmd, repeatMb)) {
				return Get(id);
			}
			return null;
		}
		public static bool PeekSocialInfos(List<ulong> ids, int repeatCmd, MsgBody repeatMb) {
			SocialInfoGetReq request = new SocialInfoGetReq();
			foreach(ulong id in ids) {
				if (_socialInfos.Get(id, false) == null) {
					request.role_ids.Add(id);
				}
			}
			int c = request.role_ids.Count;
			if (c > 0) {
				Channel.SendRepeat(MsgCmd.SocialInfoGetReq, request, repeatCmd, repeatMb);
			}
			// True means nothing was missing and nothing was sent.
			return c == 0;
		}

        public static void SocialInfoGetReq(ulong roleID)
        {
            SocialInfoGetReq(new List<ulong>(){roleID});
        }
        public static void SocialInfoGetReq(List<ulong> roles)
        {
			List<ulong> deleteRoleids = new List<ulong>();
            for (int i = 0; i < roles.Count; ++i)
            {
                if(Get(roles[i])== null)
				deleteRoleids.Add(roles[i]);
            }
			// When any role is missing, the request lists every given role, cached or not. When
			// none is missing, SocialInfoUPdateFinished is dispatched with null instead.
			if(deleteRoleids.Count>0){
            	SocialInfoGetReq req = new SocialInfoGetReq();
            	req.role_ids.AddRange(roles);
				Channel.Send(MsgCmd.SocialInfoGetReq, req);
			}
			else{
				EvtDispatcher.Dispatch(EventCmd.SocialInfoUPdateFinished,null);
			}
        }
	}
}
