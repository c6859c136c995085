namespace Lannono.Proto.CS
{
    /// <summary>
    /// Friend, guild-list, guild-member and rank message ids (cast to uint). Message ids come from MsgNo,
    /// the one numbering.
    /// </summary>
    public enum MsgId
    {
        FriendListReq = MsgNo.FriendListReq,
        FriendListRes = MsgNo.FriendListRes,
        FriendAddNtf = MsgNo.FriendAddNtf,
        FriendAddTrap = MsgNo.FriendAddTrap,
        FriendBeAddNtf = MsgNo.FriendBeAddNtf,
        FriendBeAddTrap = MsgNo.FriendBeAddTrap,
        FriendApplyNewTrap = MsgNo.FriendApplyNewTrap,
        FriendRemoveNtf = MsgNo.FriendRemoveNtf,
        FriendPullBlackNtf = MsgNo.FriendPullBlackNtf,
        SocialMappingIdReq = MsgNo.SocialMappingIdReq,
        GuildListGetReq = MsgNo.GuildListGetReq,
        GuildListGetRes = MsgNo.GuildListGetRes,
        GuildMemberGetReq = MsgNo.GuildMemberGetReq,
        GuildMemberGetRes = MsgNo.GuildMemberGetRes,
        RankFetchReq = MsgNo.RankFetchReq,
        RankFetchRes = MsgNo.RankFetchRes,
    }
}
