namespace Lannono.Proto.FM
{
    /// <summary>
    /// Currencies that welfare prizes pay; a value is a money type and the data id of the
    /// currency's item.
    /// </summary>
    public enum CurrencyType
    {
        CT_GIFT = (int)Lannono.Proto.CS.MoneyType.MtCoupon,
    }
}
