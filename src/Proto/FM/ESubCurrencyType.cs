namespace Lannono.Proto.FM
{
    /// <summary>
    /// The currencies shown in the top bar; a value is a money type (MoneyInfo.m_type) and the data
    /// id of the currency's item. Friendship and WS have no MoneyType name and take values of their
    /// own.
    /// </summary>
    public enum ESubCurrencyType
    {
        eSCT_GOLD = (int)Lannono.Proto.CS.MoneyType.MtGold,
        eSCT_DIAMOND = (int)Lannono.Proto.Com.MatType.MT_DIAMOND,
        eSCT_FRIENDSHIP = 10,
        eSCT_WS = 11,
    }
}
