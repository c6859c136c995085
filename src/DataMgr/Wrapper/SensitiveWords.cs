using System.Collections.Generic;
using Lannono.Proto.FM;

namespace Lannono.DataMgr.Wrapper
{
    /// <summary>
    /// The words that names and chat may not hold.
    /// </summary>
    public static class SensitiveWords
    {
        private static List<string> _words = new List<string>();

        internal static void Load()
        {
            _words = new List<string>();
            foreach (var unit in WrapperMgr.Read<SensitiveWordData>("SensitiveWords"))
            {
                if (!string.IsNullOrEmpty(unit.word))
                {
                    _words.Add(unit.word);
                }
            }
        }

        /// <summary>
        /// The text with every sensitive word in it replaced by as many '*'; a text without one
        /// comes back unchanged. The words are matched ignoring case. starMask only tells how the
        /// caller uses the result.
        /// </summary>
        public static string HaveSensitiveWords(string text, bool starMask)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }
            string lower = text.ToLowerInvariant();
            char[] result = text.ToCharArray();
            foreach (var word in _words)
            {
                string w = word.ToLowerInvariant();
                int idx = lower.IndexOf(w, System.StringComparison.Ordinal);
                while (idx >= 0)
                {
                    for (int i = idx; i < idx + w.Length; i++)
                    {
                        result[i] = '*';
                    }
                    idx = lower.IndexOf(w, idx + w.Length, System.StringComparison.Ordinal);
                }
            }
            return new string(result);
        }
    }
}
