/*
 * Gives the trade screens' event ids as int constants. Each one is the matching EvtType value cast
 * to int, so trade code meets any other code that raises or hears the same EvtType.
 */
using EvtType = Lannono.Logic.EvtType;

namespace Lannono.UI
{
    /// <summary>
    /// Event ids of the trade screens, taken from EvtType.
    /// </summary>
    public static class EventEnum
    {
        public const int FTFSwapLock = (int)EvtType.FTFSwapLock;
        public const int FTFSwapEnter = (int)EvtType.FTFSwapEnter;
        public const int FTFSwapEnding = (int)EvtType.FTFSwapEnding;
        public const int FTFSwapCancel = (int)EvtType.FTFSwapCancel;
        /// <summary>
        /// ErrCode and ErrorShow both equal EvtType.ErrorTips, so a listener on either name hears
        /// events raised under the other name too.
        /// </summary>
        public const int ErrCode = (int)EvtType.ErrorTips;
        public const int ErrorShow = (int)EvtType.ErrorTips;
        public const int RecallRepuy = (int)EvtType.MarketRePutOn;
    }
}
