namespace Lannono.Proto.CS
{
    /// <summary>
    /// Fight message ids, registered per unit. Message ids come from MsgNo, the one numbering.
    /// </summary>
    public enum MSG_IDS_CS
    {
        FightAttackRly = MsgNo.FightAttackRly,
        FightHitTrap = MsgNo.FightHitTrap,
        FightAttrTrap = MsgNo.FightAttrTrap,
        FightBuffAddTrap = MsgNo.FightBuffAddTrap,
        FightBuffDeleteTrap = MsgNo.FightBuffDeleteTrap,
    }
}
