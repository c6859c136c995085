/*
 * Pages one leaderboard type. Each request asks the server for rank entries, a response of another
 * type is ignored, and the listed roles' social info is requested before new entries are appended.
 * Paging state and Insert come from PageList; SetType must run before use because it sets the type
 * and creates the id list.
 */
using Lannono.Proto.CS;
using Lannono.Proto.Com;
using Lannono.Net;
using Herm;

using System;
using System.Collections.Generic;
namespace Lannono.Logic.Social.Rank
{
    public class RankList : PageList<RankItem>
    {
        private RankType _rankType;
        private List<ulong> _rankItemIDs;


        public void SetType(RankType rankType)
        {
            _rankType = rankType;
            _rankItemIDs = new List<ulong>();
        }

        protected override void Register ()
        {
            _channel.Register((int)CSAction.CmdCsRankFetchRes, ListGetRes);
        }

        protected override void ListGetReq ()
        {
            RankFetchReq rm = new RankFetchReq (); 
            rm.type = _rankType;
            rm.beg_pos = (uint)_begin;
            // Requests twice the page size from _begin, e.g. a page size of 7 fetches 14 entries.
            rm.count = (uint)(_count * 2);
            _channel.Send ((int)CSAction.CmdCsRankFetchReq, rm);
        }

        protected override void ListGetRes (MsgBody mb,int extId)
        {
            RankFetchRes rm = mb.GetValue<RankFetchRes> (extId);
            // 布尔判断相等
            if (rm.type==_rankType)
            {
                List<ulong> ids = new List<ulong>();
                for (int i = 0; i < rm.rank_items.Count; i++)
                {
                    ids.Add(rm.rank_items[i].id);
                }
                // The role ids are handed to SocialInfoHash together with this action and message
                // before the entries are inserted.
                SocialInfoHash.PeekSocialInfos(ids, (int)CSAction.CmdCsRankFetchRes, mb);
                InsertItems(rm.rank_items);
            }
        }
        // 增加数据，处理去重问题
        private void InsertItems(List<RankItem> items)
        {
            // Keeps only entries whose id is not in _rankItemIDs, and calls Insert only when at
            // least one remains.
            List<RankItem> insertItems = new List<RankItem>();
            for (int i = 0; i < items.Count; i++)
            {
                RankItem item = items[i];
                if (_rankItemIDs.Contains(item.id)==false)
                {
                    insertItems.Add(item);
                }
            }
            if (insertItems.Count>0)
            {
                Insert(insertItems);
            }
        }
    }
}
