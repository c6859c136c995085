using EvtType = Lannono.Logic.EvtType;

namespace Lannono.Base
{
    /// <summary>
    /// Event ids raised by equipment logic and dropped items, taken from EvtType; ids nobody hears
    /// take own values from 22000.
    /// </summary>
    public enum Evts
    {
        EquipTrap = (int)EvtType.EquipUpgrade,
        VEquipUpdate = 22000,
        VEquipStrengthUpdate = 22001,
        NewEquip = (int)EvtType.AddEquip,
        DropItemEnter = (int)EvtType.FightDropItem,
        DropItemLeave = (int)EvtType.FightDropItemPick,
    }
}
