namespace Lannono.Proto.CS
{
    /// <summary>
    /// Equipment message ids (equip hash side). Message ids come from MsgNo, the one numbering.
    /// </summary>
    public enum Protocal
    {
        EquipsTrap = MsgNo.EquipsTrap,
        EquipTrap = MsgNo.EquipTrap,
        EquipDelTrap = MsgNo.ItemDelTrap,
        EquipDurableTrap = MsgNo.EquipDurableTrap,
        EquipDurableFixRes = MsgNo.EquipDurableFixRes,
        EquipStrengthReq = MsgNo.EquipStrengthReq,
        EquipStrengthRes = MsgNo.EquipStrengthRes,
        EquipNextStrengthenLevelAttrsReq = MsgNo.EquipNextStrengthenLevelAttrsReq,
    }
}
