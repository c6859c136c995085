using EvtType = Lannono.Logic.EvtType;

namespace Lannono.UI.Culture.Equip
{
    /// <summary>
    /// Event id of the compose panel, taken from EvtType.
    /// </summary>
    public enum UIEventID
    {
        ChangeComposeType = (int)EvtType.ChangeComposeType,
    }
}
