namespace Lannono.Proto.CS
{
    /// <summary>
    /// Equipment strengthening answers as the upgrade panel registers them. Message ids come from MsgNo,
    /// the one numbering.
    /// </summary>
    public enum ProtoDefine
    {
        EquipStrengthRes = MsgNo.EquipStrengthRes,
        EquipNextStrengthenLevelAttrsRes = MsgNo.EquipNextStrengthenLevelAttrsRes,
    }
}
