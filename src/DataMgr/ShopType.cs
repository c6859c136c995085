namespace Lannono.DataMgr
{
    /// <summary>
    /// Values of SpecialShopData.tab_type: the page a shop tab opens. A tab of type 1 is not shown.
    /// </summary>
    public enum ShopType
    {
        Shop_Type_Recharge = 2,
        Shop_Type_Weekly = 3,
    }
}
