using EvtType = Lannono.Logic.EvtType;

namespace Lannono.UI.Trade
{
    /// <summary>
    /// Event ids of the market sale and search widgets, taken from EvtType.
    /// </summary>
    public enum GameEvt
    {
        MarketGetSelfSales = (int)EvtType.MarketGoodsRefresh,
        MarketPutOn = (int)EvtType.MarketPutOn,
        MarketPullOff = (int)EvtType.MarketPullOff,
        MarketGetIncom = (int)EvtType.MarketGetIncome,
        SearchConfirm = (int)EvtType.MarketSearch,
    }
}
