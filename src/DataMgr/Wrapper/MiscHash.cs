using System.Collections.Generic;
using Lannono.Proto.FM;
using UnityEngine;

namespace Lannono.DataMgr.Wrapper
{
    /// <summary>
    /// Tuning values by key.
    /// </summary>
    public static class MiscHash
    {
        private static Dictionary<string, MiscData> _units = new Dictionary<string, MiscData>();

        internal static void Load()
        {
            _units = new Dictionary<string, MiscData>();
            foreach (var unit in WrapperMgr.Read<MiscData>("MiscHash"))
            {
                _units[unit.key] = unit;
            }
        }

        /// <summary>
        /// Returns null when no row has the key; with notice the miss is logged.
        /// </summary>
        public static MiscData GetUnit(string key, bool notice = true)
        {
            MiscData unit;
            if (!_units.TryGetValue(key, out unit) && notice)
            {
                Debug.LogError("MiscHash key[" + key + "] invalid!");
            }
            return unit;
        }
    }
}
