using EvtType = Lannono.Logic.EvtType;

namespace Lannono.UI.Trade
{
    /// <summary>
    /// Event ids of the market buy widget, taken from EvtType.
    /// </summary>
    public enum EVENT
    {
        BUY_SEARCH = (int)EvtType.MarketSearch,
        BUY_RES = (int)EvtType.MarketBuyRes,
        MARKET_ALLINFO = (int)EvtType.MarketGoodsRefresh,
    }
}
