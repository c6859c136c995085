using System.Collections.Generic;
using Lannono.Proto.FM;
using UnityEngine;

namespace Lannono.DataMgr.Wrapper
{
    /// <summary>
    /// The shop tabs that open a page of their own, by tab.
    /// </summary>
    public static class SpecialShopHash
    {
        private static Dictionary<string, SpecialShopData> _units = new Dictionary<string, SpecialShopData>();

        internal static void Load()
        {
            _units = new Dictionary<string, SpecialShopData>();
            foreach (var unit in WrapperMgr.Read<SpecialShopData>("SpecialShopHash"))
            {
                _units[unit.tab] = unit;
            }
        }

        /// <summary>
        /// Returns null when no row has the key; with notice the miss is logged.
        /// </summary>
        public static SpecialShopData GetUnit(string key, bool notice = true)
        {
            SpecialShopData unit;
            if (!_units.TryGetValue(key, out unit) && notice)
            {
                Debug.LogError("SpecialShopHash key[" + key + "] invalid!");
            }
            return unit;
        }
    }
}
