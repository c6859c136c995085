namespace Lannono.Proto.CS
{
    /// <summary>
    /// Refine screen events (EvtDispatcher ids, not message ids), equal to the EvtType ids the refine
    /// widgets dispatch and register.
    /// </summary>
    public enum ClientCmd
    {
        CLIENT_REFINE_INFO = (int)Lannono.Logic.EvtType.RefineGridClick,
        CLIENT_SELECT_REFINE = (int)Lannono.Logic.EvtType.RefineSetID,
        CLIENT_REFINE_DELETE = (int)Lannono.Logic.EvtType.RefineDelete,
        CLIENT_SET_REFINE_ID = (int)Lannono.Logic.EvtType.RefineInitSetID,
        CLIENT_REFINE_TABREFRESH = (int)Lannono.Logic.EvtType.RefineTabRefresh,
        CLIENT_REFINE_DELETE_OK = (int)Lannono.Logic.EvtType.RefineDestroy,
        CLIENT_REFINE_ERROR = (int)Lannono.UI.UIEventType.UI_ErrorTips_Str,
    }
}
