namespace Lannono.Proto.CS
{
    /// <summary>
    /// Map switch message id. Message ids come from MsgNo, the one numbering.
    /// </summary>
    public enum CSProtoCode
    {
        SPACE_MAP_SWITCH_NTF = MsgNo.SpaceMapSwitchNtf,
    }
}
