using System.Collections.Generic;
using Lannono.Proto.FM;

namespace Lannono.DataMgr.Wrapper
{
    /// <summary>
    /// The welfare lottery's board: the prizes of WelfareLotto and which of them are rare.
    /// </summary>
    public static class LottoHash
    {
        private const int RareType = 2;

        /// <summary>
        /// Every prize of the lottery, in the order of its cells.
        /// </summary>
        public static ICollection<LottoData> GetLottoCommon()
        {
            return WelfareLotto.GetUnits();
        }

        public static bool GetLottoRare(LottoData lottoData)
        {
            return lottoData.type == RareType;
        }
    }
}
