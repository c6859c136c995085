namespace Lannono.Proto.FM
{
    /// <summary>
    /// Values of WelfareData.prizes[i].type, in the numbering of GenralType.
    /// </summary>
    public enum WelfarePrizeType
    {
        Currency = (int)Lannono.Proto.CS.GenralType.Money,
    }
}
