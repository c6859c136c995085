using System.Collections.Generic;
using Lannono.Proto.FM;
using UnityEngine;

namespace Lannono.DataMgr.Wrapper
{
    /// <summary>
    /// UI effects by key.
    /// </summary>
    public static class UiEffectHash
    {
        private static Dictionary<string, UiEffectData> _units = new Dictionary<string, UiEffectData>();

        internal static void Load()
        {
            _units = new Dictionary<string, UiEffectData>();
            foreach (var unit in WrapperMgr.Read<UiEffectData>("UiEffectHash"))
            {
                _units[unit.key] = unit;
            }
        }

        /// <summary>
        /// Returns null when no row has the key; with notice the miss is logged.
        /// </summary>
        public static UiEffectData GetUnit(string key, bool notice = true)
        {
            UiEffectData unit;
            if (!_units.TryGetValue(key, out unit) && notice)
            {
                Debug.LogError("UiEffectHash key[" + key + "] invalid!");
            }
            return unit;
        }
    }
}
