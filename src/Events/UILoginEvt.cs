namespace Lannono.UI.Login
{
    /// <summary>
    /// Raised when the player is sent back to login; nothing hears it, so it has an own value.
    /// </summary>
    public enum UILoginEvt
    {
        EVT_SHOW_BACK_LOGIN = 23800,
    }
}
