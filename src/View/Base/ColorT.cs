namespace Lannono.View.Base
{
    /// <summary>
    /// Quality colours, numbered as the items' color field (Proto.CS.ItemColorType / ItemColor).
    /// </summary>
    public enum ColorT
    {
        ColorWrite = 1,
        ColorGreen = 2,
        ColorBlue = 3,
        ColorPurple = 5,
        ColorOrange = 6,
        ColorRed = 7,
    }
}
