namespace Lannono.Proto.CS
{
    // Status codes travel in MsgBody.err_code; 0 is success in every one of them. Their values do
    // not overlap, so an err_code names one status whichever enum the handler compares it with.

    /// <summary>
    /// Error codes. A member's name is also the language key of its prompt (PreDispatcher).
    /// </summary>
    public enum ErrorCode
    {
        ERR_SUCCESS = 0,
        ERR_SYSTEM = 1,
        CONNECT_FAIL = 2,                   // the client could not reach the server
        RoleNameExist = 101,                // role name already taken
        CdUnOver = 401,                     // skill still cooling down
        SpUnenough = 402,                   // not enough SP for a combo skill
        MuUnenough = 403,                   // not enough mana for a skill
        Ban = 501,                          // the sender may not chat
        MoneyUnenough = 502,                // not enough money for a purchase
        ItemUnenough = 503,                 // too few of the item a deed costs (a revive in place)
        OpenBox_Id_Invalid = 601,           // activity award box unknown
        OpenBox_HaveGot = 602,              // activity award box already taken
        PRIORITY_NOT_REACHED = 701,         // playing not unlocked yet
        CROSS_BATTLE_NO_PASS = 702,         // previous level of the playing not passed
        PLAYING_TRIES_USED_UP = 703,        // no tries of the playing left
        PLAYING_TEAM_NOT_READY = 704,       // a team member refused the playing's ready round
        RechargeUnpaid = 801,               // no top-up paid: the first top-up gift cannot be claimed
        EE_CE_GUILD_APPLYED_FLOW = 1820,    // guild application sent
        EE_CE_GUILD_APPLY_SUESS = 1821,     // guild application accepted
        GuildNameExist = 1822,              // guild name already taken
        GuildLevelLimit = 1823,             // the role's level is below the guild creation's
        TeamMemberFull = 1831,              // the team applied to is full
        TeamLevelLimit = 1832,              // the team applied to asks for a higher level
        FRIEND_OUT_NUM = 1901,              // friend or block list full
        FRIEND_ALREADY_FRIEND = 1902,       // already a friend
        FRIEND_ALREADY_APPLY = 1903,        // friend request already sent
        FRIEND_HAD_DENINED = 1904,          // friend request refused
        FRIEND_NOT_FRIEND = 1905,           // not a friend
    }

    /// <summary>
    /// Status of fight answers.
    /// </summary>
    public enum MSG_STATUS_CODE
    {
        SUCCESS = 0,
        SAFETY_ZONE_ERROR = 301,            // no attack inside a safety zone
    }

    /// <summary>
    /// Status of guild answers. 1802 answers GuildGetReq for a role in no guild: GuildWidget compares
    /// the number and opens the guild list, Guild.GetGuildRes keeps no guild data for it.
    /// </summary>
    public enum CSErr
    {
        Success = 0,
        ErrAlreadyInGuild = 1802,
    }
}
