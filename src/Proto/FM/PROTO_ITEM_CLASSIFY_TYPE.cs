namespace Lannono.Proto.FM
{
    /// <summary>
    /// Values of ItemData.classify that the compose and decompose pages sort by, in the numbering of
    /// ItemType and ItemClassify.
    /// </summary>
    public enum PROTO_ITEM_CLASSIFY_TYPE
    {
        PROTO_ITEM_CLASSIFY_TYPE_EQUIP = (int)Lannono.Proto.CS.ItemType.EQUIP,
        PROTO_ITEM_CLASSIFY_TYPE_USE = Lannono.Proto.CS.ItemClassify.ITEM_CLASSIFY_MISCELLANEOUSES,
        PROTO_ITEM_CLASSIFY_TYPE_MATERIAL = (int)Lannono.Proto.CS.ItemType.MATERIAL,
        PROTO_ITEM_CLASSIFY_TYPE_RETURN_MATERIAL = (int)Lannono.Proto.CS.ItemType.ORE,
    }
}
