namespace Lannono.DataMgr
{
    /// <summary>
    /// Values of PlayingData.category: what kind of playing it is and which screen runs it.
    /// </summary>
    public enum PlayingCategory
    {
        PC_Daily = 1,
        PC_Limited = 2,
        DungeonNormal = 3,
        DungeonSpecial = 4,
        Dungeon = 5,
        SkyTower = 6,
        BigBossTown = 7,
        Danluandou = 8,
        GongChengZhan = 9,
        GhostTown = 10,
        FengMoZhan = 11,
        YinDouZhan = 12,
        PC_DSTEAMMATCH = 13,
        PC_LEAGUE_PVE_TRIAL = 14,
        PC_PARTY_EASTER_EGG = 15,
        PC_EIGHTQUEENS = 16,
        PC_THIEF = 17,
        PC_GROUP_PVE_TRIAL = 18,
        PC_INTEGRAL_PK = 19,
        PC_CROSS3V3PK = 20,
        PC_GCSURVIVAL = 21,
        PC_ICEPIT = 22,
    }
}
