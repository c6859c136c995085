using EvtType = Lannono.Logic.EvtType;

namespace Lannono.UI
{
    /// <summary>
    /// Event ids heard by the friend and decompose screens, taken from EvtType; ids nothing raises
    /// take own values from 20600.
    /// </summary>
    public static class EvtID
    {
        public const int EVT_FRIEND = (int)EvtType.RoleFind;
        public const int EVT_FRIEND_REFRESH = (int)EvtType.FriendListRefresh;
        public const int EVT_ADD_FRIEND = (int)EvtType.FriendAdd;
        public const int EVT_FRIEND_EXIST = 20600;
        public const int EVT_REMOVE_FRIEND = 20601;
        public const int BAG_CHANGE_DECOMPOSETYPE = (int)EvtType.ChangeDeComposeType;
        public const int EQUIP_CHOOSENUM = (int)EvtType.ChangeDecomposeGoodCount;
        public const int EQUIP_SELECT_DECOMPOSE = (int)EvtType.DecomposeGoodFinishRefresh;
    }
}
