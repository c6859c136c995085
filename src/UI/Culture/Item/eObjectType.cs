namespace Lannono.UI.Culture.Item
{
    /// <summary>
    /// Values of ItemData.classify and EquipData.classify that the bag and market pages filter by,
    /// in the numbering of Proto.CS.ItemType and ItemClassify.
    /// </summary>
    public enum eObjectType
    {
        OBJECT_TYPE_EQUIP_WEAPON = (int)Lannono.Proto.CS.ItemType.EQUIP,     // ordinary gear
        OBJECT_TYPE_EQUIP_PAIJU = (int)Lannono.Proto.CS.ItemType.JEWEL,      // worn accessories
        OBJECT_TYPE_ITEM_OTHER = Lannono.Proto.CS.ItemClassify.ITEM_CLASSIFY_MISCELLANEOUSES, // consumables
        OBJECT_TYPE_ITEM_MATERIAL = (int)Lannono.Proto.CS.ItemType.MATERIAL,
    }
}
