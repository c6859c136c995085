namespace Lannono.View.Base
{
    /// <summary>
    /// The levels the video options save under "SignDetial", "ModelDetial" and "ParticalDetial"
    /// (toggle index 0, 1, 2).
    /// </summary>
    public enum SystemSetDetialEnum
    {
        Off = 0,
        Low = 1,
        High = 2,
    }
}
