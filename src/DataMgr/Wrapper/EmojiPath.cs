/*
 * Loads the EmojiPath rows into a DataHash by id, and the only public read is GetUnits, so callers
 * get the emojis as one list.
 */
using System.Collections.Generic;
using Lannono.Base;
using Lannono.Proto.FM;

namespace Lannono.DataMgr.Wrapper
{
    /// <summary>
    /// The chat emojis.
    /// </summary>
    public static class EmojiPath
    {
        private static DataHash<EmojiData> _hash = new DataHash<EmojiData>("EmojiPath");

        internal static void Load()
        {
            // Each load begins from a new table, so a reload keeps no old emoji.
            _hash = new DataHash<EmojiData>("EmojiPath");
            foreach (var unit in WrapperMgr.Read<EmojiData>("EmojiPath"))
            {
                _hash.Add(unit.id, unit);
            }
        }

        public static List<EmojiData> GetUnits()
        {
            return _hash.GetUnits();
        }
    }
}
