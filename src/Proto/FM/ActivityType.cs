namespace Lannono.Proto.FM
{
    /// <summary>
    /// Keys of the sign-in awards in WelfareDaily.
    /// </summary>
    public enum ActivityType
    {
        ACT_WEEKSIGN = 11,
        ACT_MONTHSIGN = 12,
        ACT_ADDSIGN = 13,
    }
}
