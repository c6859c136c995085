namespace Lannono.Proto.S_GS
{
    /// <summary>
    /// Refine answers the refine-gems widget refreshes on; RC_ERROR_NOTIFY is an event id (EvtDispatcher):
    /// show an ErrorCode. Message ids come from MsgNo, the one numbering.
    /// </summary>
    public enum Command
    {
        GS_REFINE_NEW_RESULT = Lannono.Proto.CS.MsgNo.EquipRefineNewRes,
        GS_REFINE_UPGRADE_RESULT = Lannono.Proto.CS.MsgNo.EquipRefineUpgradeRes,
        GS_REFINE_RANDOM_RESULT = Lannono.Proto.CS.MsgNo.EquipRefineRandomRes,
        RC_ERROR_NOTIFY = (int)Lannono.UI.UIEventType.UI_ErrorTips,
    }
}
