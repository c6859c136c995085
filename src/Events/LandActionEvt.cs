namespace Lannono.Logic.Playing
{
    /// <summary>
    /// Raised whenever the in-playing flag changes; nothing hears it, so it has an own value.
    /// </summary>
    public static class LandActionEvt
    {
        public const int LandChoseEnableEvt = 22800;
    }
}
