using EvtType = Lannono.Logic.EvtType;

namespace Lannono.UI.Welfare
{
    /// <summary>
    /// Raised with the gift row when a welfare gift is claimed; the welfare tabs then set that
    /// row's state (EvtType.WelfareSetItemState).
    /// </summary>
    public enum EventCmdID
    {
        EVT_SDK_WELFAREEND = (int)EvtType.WelfareSetItemState,
    }
}
