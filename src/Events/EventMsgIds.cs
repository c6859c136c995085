using EvtType = Lannono.Logic.EvtType;

namespace Lannono
{
    /// <summary>
    /// Equipment-show event ids of the equip bar (written Hades.EventMsgIds), taken from EvtType;
    /// ids nobody hears take own values from 23400.
    /// </summary>
    public static class EventMsgIds
    {
        public const int COMMON_EQUIP_UPGRADE = (int)EvtType.EquipUpgrade;
        public const int EQUIP_SHOW_UPDATE = (int)EvtType.EquipShowEquipEffect;
        public const int EQUIP_SHOW_ADD = (int)EvtType.EquipWearEquip;
        public const int EQUIP_SHOW_REMOVE = (int)EvtType.EquipTackOffEquip;
        public const int EQUIP_CLOTHES_UPDATE = (int)EvtType.EquipRefreshAvatar;
        public const int ROLE_EQUIP_UNWEAR = (int)EvtType.BagItemAdd;         // taken off: back in the bag
        public const int ROLE_EQUIP_WEAR = (int)EvtType.BagItemDelete;        // worn: out of the bag
    }
}
