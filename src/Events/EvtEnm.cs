using EvtType = Lannono.Logic.EvtType;

namespace Lannono.UI.Culture.Item
{
    /// <summary>
    /// Event ids heard by the bag pages, taken from EvtType.
    /// </summary>
    public static class EvtEnm
    {
        public const int BagItemAddEvt = (int)EvtType.BagItemAdd;
        public const int BagItemDeleteEvt = (int)EvtType.BagItemDelete;
        public const int BagItemCountChangeEvt = (int)EvtType.BagItemCountChange;
    }
}
