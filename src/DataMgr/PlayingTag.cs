namespace Lannono.DataMgr
{
    /// <summary>
    /// Values of PlayingData.tag_name: the list a playing is shown in and its in-playing screen.
    /// Names that the screens use for the same list share a value.
    /// </summary>
    public enum PlayingTag
    {
        Standard = 1,
        Summon = 2,
        Elite = 3,
        Dungeon = 4,
        Instance = 5,
        Materials = 6,
        Multi = 7,
        Gold = 8,
        GOLDCH = Gold,
        WildBoss = 9,
        PlayingBoss = WildBoss,
        SkyTower = 10,
        Tower = SkyTower,
        Active = 11,
    }
}
