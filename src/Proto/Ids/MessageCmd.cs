namespace Lannono.Proto.CS
{
    /// <summary>
    /// Answers the goods-action widget refreshes on. Message ids come from MsgNo, the one numbering.
    /// </summary>
    public enum MessageCmd
    {
        SC_EXCHANGE_GET_BACK_RES = MsgNo.ExchangePullOffRes,
        SC_EXCHANGE_PULL_OFF_RES = MsgNo.ExchangePullOffRes,
        SC_EXCHANGE_PUT_ON_RES = MsgNo.ExchangePutOnRes,
        SC_USE_ITEM_RES = MsgNo.ItemUseRes,
        SC_EQUIP_RES = MsgNo.EquipGridTrap,
        SC_REFINE_RES = MsgNo.EquipRefineNewRes,
    }
}
