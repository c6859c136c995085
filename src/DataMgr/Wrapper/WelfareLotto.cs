/*
 * Holds the welfare lottery prize table read from the "WelfareLotto" data file and keyed by row
 * id. It serves one prize by id or the full list.
 */
using System.Collections.Generic;
using Lannono.Base;
using Lannono.Proto.FM;

namespace Lannono.DataMgr.Wrapper
{
    /// <summary>
    /// The prizes of the welfare lottery by id.
    /// </summary>
    public static class WelfareLotto
    {
        private static DataHash<LottoData> _hash = new DataHash<LottoData>("WelfareLotto");

        internal static void Load()
        {
            _hash = new DataHash<LottoData>("WelfareLotto");
            foreach (var unit in WrapperMgr.Read<LottoData>("WelfareLotto"))
            {
                _hash.Add(unit.id, unit);
            }
        }

        /// <summary>
        /// notice goes to DataHash, which handles a missing id; pass false where a miss is
        /// expected, so the miss is not reported.
        /// </summary>
        public static LottoData GetUnit(int id, bool notice = true)
        {
            return _hash.GetUnit(id, notice);
        }

        public static List<LottoData> GetUnits()
        {
            return _hash.GetUnits();
        }
    }
}
