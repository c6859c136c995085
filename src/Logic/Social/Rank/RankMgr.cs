/*
 * Holds one paged RankList per leaderboard type plus the player's own rank. Requests and page
 * reads are routed by rank type to the matching list. The player's rank is asked for separately
 * and stored when its reply arrives.
 */
using Lannono.Proto.CS;
using Lannono.Proto.Com;
using Lannono.Net;
using Herm;
using Lannono.DataMgr.Wrapper;

using System.Collections.Generic;


namespace Lannono.Logic.Social.Rank
{
    public class RankMgr
    {
        private Channel _channel;
        private int _myRank;
        public int MyRank
        {
            get { return _myRank; }
        }
        private int _countPrePage = 7;
        private Dictionary<RankType, RankList> _rankItemByType = new Dictionary<RankType, RankList>();

        public RankMgr()
        {
            // Walks the enum from CsRankSilver through approvalNum inclusive, creating a
            // seven-per-page list for each type except approvalNum and contributionNum.
            for(RankType rankType= RankType.CsRankSilver;rankType<RankType.approvalNum+1;rankType++)
            {
                if (rankType != RankType.approvalNum && rankType != RankType.contributionNum)
                {
                    RankList rankList = new RankList();
                    rankList.SetType(rankType);
                    rankList.Init(_countPrePage);
                    _rankItemByType.Add(rankType, rankList);
                }
            }
            _channel=Helper.Channel ;
            _channel.Register((int)CSAction.CmdCsRankFetchSelfRes, OnGetRankFetSelf);
        }

        public bool GetRankFetReq(RankType rankType,int page)
        {
            // A skipped or out-of-range type has no entry, so the dictionary indexer throws
            // KeyNotFoundException here and in GetRankItems.
            return _rankItemByType[rankType].GetReq(page);
        }

        public List< RankItem> GetRankItems(RankType rankType,int page)
        {
          return _rankItemByType[rankType].GetList(page);
        }
        public void GetRankFetSelfReq(RankType type)
        {
            RankFetchSelfReq rm=new RankFetchSelfReq ();
            rm.type = type;
            _channel.Send ((int)CSAction.CmdCsRankFetchSelfReq,rm);
        }
        private void OnGetRankFetSelf(MsgBody mb,int extId)
        {
            RankFetchSelfRes rm = mb.GetValue<RankFetchSelfRes> (extId);
            // Stays 0 until the first self-rank reply arrives.
            _myRank = (int)rm.rank;
        }
        public void ClearList()
        {
            foreach (KeyValuePair<RankType, RankList> pair in _rankItemByType)
            {
                // Clears every list's pages without removing any list from the dictionary.
                pair.Value.Clear();
            }
        }
    }
}
