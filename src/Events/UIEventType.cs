using EvtType = Lannono.Logic.EvtType;

namespace Lannono.UI
{
    /// <summary>
    /// The two prompt events PreDispatcher shows: an ErrorCode payload (EvtType.Error) and a
    /// language-key or text payload (EvtType.ErrorTips).
    /// </summary>
    public enum UIEventType
    {
        UI_ErrorTips = (int)EvtType.Error,
        UI_ErrorTips_Str = (int)EvtType.ErrorTips,
    }
}
