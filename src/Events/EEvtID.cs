namespace Lannono.UI.Base
{
    /// <summary>
    /// Event id heard by tab widgets; nothing raises it, so it has an own value.
    /// </summary>
    public enum EEvtID
    {
        LayOutGetFocus = 22900,
    }
}
