using EvtType = Lannono.Logic.EvtType;

namespace Lannono.UI.Culture.Item
{
    /// <summary>
    /// Event ids of the item tips and the market bag (always cast to uint), taken from EvtType.
    /// </summary>
    public enum EClientEvent
    {
        eClientEvent_MainSystemPromt = (int)EvtType.ErrorTips,
        eClientEvent_MarketGoodsRefresh = (int)EvtType.MarketGoodsRefresh,
    }
}
