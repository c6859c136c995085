using System.Collections.Generic;
using Lannono.Proto.FM;

namespace Lannono.DataMgr.Wrapper
{
    /// <summary>
    /// The texts shown to the player, by key.
    /// </summary>
    public static class Language
    {
        private static Dictionary<string, string> _strs = new Dictionary<string, string>();

        internal static void Load()
        {
            _strs = new Dictionary<string, string>();
            foreach (var unit in WrapperMgr.Read<LanguageData>("Language"))
            {
                _strs[unit.key] = unit.value;
            }
        }

        /// <summary>
        /// The text under the key; a key that no row holds is given back as it is.
        /// </summary>
        public static string GetStr(string key)
        {
            string str;
            if (key != null && _strs.TryGetValue(key, out str))
            {
                return str;
            }
            return key;
        }
    }
}
