/*
 * Fills a page of guilds in two round trips. A guild rank fetch returns ids in rank order, and
 * those ids are then sent in a guild list request. The reply to that request is inserted into the
 * PageList base.
 */
using System.Collections.Generic;
using Lannono.Base;
using Lannono.DataMgr;
using Lannono.DataMgr.Wrapper;
using Lannono.Logic.Culture;
using Lannono.Net;
using Lannono.Proto;
using Lannono.Proto.Com;
using Lannono.Proto.CS;
using Lannono.UI;
using ProtoBuf;
using Herm;

namespace Lannono.Logic.Social.Guild
{
    public class Guilds : PageList<GuildExInfo>
    {
        protected override void Register()
        {
            _channel.Register((uint)MsgId.GuildListGetRes, ListGetRes);
            //排行榜
            _channel.Register((uint)MsgId.RankFetchRes, OnRankFetchRes);
        }

        protected override void ListGetReq()
        {
            //排行榜
            RankFetchReq req = new RankFetchReq();
            req.type = RankType.Guild;
            req.beg_pos = (uint)_begin;
            // Asks for twice the page size starting at _begin. For example, _begin 0 and _count 10
            // request 20 rank items.
            req.count = (uint)_count * 2;
            _channel.Send((uint)MsgId.RankFetchReq, req);
        }

        void OnRankFetchRes(MsgBody mb, int extId)
        {
            RankFetchRes res = mb.GetValue<RankFetchRes>(extId);
            // Rank replies of other types also arrive on this message id and are ignored here.
            if (res.type == RankType.Guild)
            {
                List<ulong> guildIds = new List<ulong>();
                foreach (RankItem item in res.rank_items)
                {
                    guildIds.Add(item.id);
                }

                GuildListGetReq req = new GuildListGetReq();
                // The ids are sent in the order the rank reply gave them.
                req.guild_ids.AddRange(guildIds);
                _channel.Send((uint)MsgId.GuildListGetReq, req);
            }
        }

        protected override void ListGetRes(MsgBody mb, int extId)
        {
            GuildListGetRes res = mb.GetValue<GuildListGetRes>(extId);
            // The base list receives the guild infos only after this second round trip completes.
            Insert(res.guild_ex_infos);
        }
    }
}
