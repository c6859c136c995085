namespace Lannono.Proto.CS
{
    /// <summary>
    /// Equipment bar message ids. Message ids come from MsgNo, the one numbering.
    /// </summary>
    public enum MsgEquip
    {
        EquipWearReq = MsgNo.EquipWearReq,
        EquipGridsTrap = MsgNo.EquipGridsTrap,
        EquipGridTrap = MsgNo.EquipGridTrap,
        EquipPosLevelTrap = MsgNo.EquipPosLevelTrap,
        EquipDurableFixReq = MsgNo.EquipDurableFixReq,
        EquipViewOtherReq = MsgNo.EquipViewOtherReq,
        EquipViewOtherRes = MsgNo.EquipViewOtherRes,
    }
}
