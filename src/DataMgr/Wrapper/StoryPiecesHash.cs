using System.Collections.Generic;
using Lannono.Base;
using Lannono.Proto.FM;

namespace Lannono.DataMgr.Wrapper
{
    /// <summary>
    /// The pieces of each story.
    /// </summary>
    public static class StoryPiecesHash
    {
        private static DataMultiHash<StoryPiecesData> _hash = new DataMultiHash<StoryPiecesData>("StoryPiecesHash");

        internal static void Load()
        {
            _hash = new DataMultiHash<StoryPiecesData>("StoryPiecesHash");
            foreach (var unit in WrapperMgr.Read<StoryPiecesData>("StoryPiecesHash"))
            {
                _hash.Add(unit.id, unit);
            }
        }

        /// <summary>
        /// Every row under the id, or an empty list.
        /// </summary>
        public static List<StoryPiecesData> GetUnit(int id, bool notice = true)
        {
            return _hash.GetUnit(id, notice);
        }
    }
}
