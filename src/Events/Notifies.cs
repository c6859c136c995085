using EvtType = Lannono.Logic.EvtType;

namespace Lannono.UI
{
    /// <summary>
    /// Event ids of the login and auto-fight widgets (always cast to uint), taken from EvtType;
    /// ids with no partner take own values from 21100.
    /// </summary>
    public enum Notifies
    {
        MONSTER_VIEW_DIED = (int)EvtType.FightMonsterKilled,
        MONSTER_CAN_NOT_ATTACK = 21100,
        AUTOPLAYING_FIGHT_TARGET = (int)EvtType.PlayingAutoFightTraget,
        FIGHT_DROP_ITEM = (int)EvtType.FightDropItem,
        FIGHT_DROP_ITEM_PICK = (int)EvtType.FightDropItemPick,
        SERVERLIST_SELECTED = (int)EvtType.LoginServerGetRes,
        SHOW_DOWNLOAD_PROGRESS = 21101,
        SHOW_APPLICATION_ID = 21102,
    }
}
