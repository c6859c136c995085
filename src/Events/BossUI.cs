namespace Lannono.Logic.Playing
{
    /// <summary>
    /// Raised when a tower floor changes; nothing hears it, so it has an own value.
    /// </summary>
    public static class BossUI
    {
        public const int bigBoss_textDesc = 23700;
    }
}
