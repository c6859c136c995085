namespace Lannono.UI.Culture.Item
{
    /// <summary>
    /// Values of EquipData.classify, in the numbering of Proto.CS.ItemType. Helmets, weapons,
    /// clothes and the rest of the ordinary gear share EQUIP_TYPE_HELMET.
    /// </summary>
    public static class EquipType
    {
        public const int EQUIP_TYPE_HELMET = (int)Lannono.Proto.CS.ItemType.EQUIP;
        public const int EQUIP_TYPE_AMULET = (int)Lannono.Proto.CS.ItemType.AMULET;
    }
}
