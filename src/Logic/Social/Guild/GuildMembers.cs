/*
 * Pages guild members through the PageList base. ListGetReq sends a member request with no fields
 * set, and the reply handler inserts the member infos and stores the counts the server reported.
 * GetCountString formats those counts for display.
 */
using System.Collections.Generic;
using Lannono.Base;
using Lannono.DataMgr;
using Lannono.Logic.Culture;
using Lannono.Logic.Fight;
using Lannono.Net;
using Lannono.Proto;
using Lannono.Proto.Com;
using Lannono.Proto.CS;
using Lannono.UI;
using Lannono;
using ProtoBuf;
using Herm;

namespace Lannono.Logic.Social.Guild
{
    public class GuildMembers : PageList<GuildMemberInfo>
    {
        /// <summary>
        /// These counts come from the last reply that passed the check, and stay 0 before one
        /// arrives.
        /// </summary>
        int _memberCount;
        int _onlineMemberCount;
        List<ulong> _onlineMemberIds = new List<ulong>();
        public int GetMemberCount()
        {
            return _memberCount;
        }

        public int GetOnlineMemberCount()
        {
            return _onlineMemberCount;
        }

        public string GetCountString()
        {
            // For example, 12 online out of 30 members gives "12/30".
            return _onlineMemberCount + "/" + _memberCount;
        }

        protected override void Register()
        {
            _channel.Register((uint)MsgId.GuildMemberGetRes, GetGuildMemberRes);
        }

        protected override void ListGetReq()
        {
            GuildMemberGetReq req = new GuildMemberGetReq();
            _channel.Send((uint)MsgId.GuildMemberGetReq, req);
        }

        void GetGuildMemberRes(MsgBody mb, int extId)
        {
            GuildMemberGetRes res = mb.GetValue<GuildMemberGetRes>(extId);
            List<ulong> role_ids = new List<ulong>();
            // The id of every member in the reply is collected so their social infos can be
            // checked together.
            for (int i = 0; i < res.guild_member_infos.Count; i++)
            {
                role_ids.Add(res.guild_member_infos[i].id);
            }
            // When the check fails, nothing is inserted and the counts are left unchanged.
            if (SocialInfoHash.PeekSocialInfos(role_ids, (int)MsgId.GuildMemberGetRes, mb))
            {
                Insert(res.guild_member_infos);
                _onlineMemberCount = res.online_member_count;
                _memberCount = res.member_count;
                _onlineMemberIds = res.online_member_ids;
            }
        }
    }
}
