namespace Lannono.UI.Social.Guild
{
    /// <summary>
    /// Refresh id of the guild member list; nothing raises it, so it has an own value.
    /// </summary>
    public static class EventKeyDef
    {
        public const int UIREFRESH = 24100;
    }
}
