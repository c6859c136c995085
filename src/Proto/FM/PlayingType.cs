namespace Lannono.Proto.FM
{
    /// <summary>
    /// Kinds of playing that screens single out. Boss is a PlayingData.type value; the others are
    /// PlayingData.category values: SkyTower is PlayingCategory.SkyTower, the rest are categories
    /// that no row of PlayingHash uses yet, so they follow PlayingCategory's last value.
    /// </summary>
    public enum PlayingType
    {
        Boss = 2,
        SkyTower = 6,
        KingdomOfGod = 23,
        Brave = 24,
        Hell = 25,
        Broken = 26,
        Multi = 27,
        OpenCompete = 28,
        BattleField = 29,
        AtrialTrain = 30,
    }
}
