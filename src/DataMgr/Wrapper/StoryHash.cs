using System.Collections.Generic;
using Lannono.Base;
using Lannono.Proto.FM;

namespace Lannono.DataMgr.Wrapper
{
    /// <summary>
    /// The stories by id, each with the conditions that start it.
    /// </summary>
    public static class StoryHash
    {
        private static DataHash<StoryData> _hash = new DataHash<StoryData>("StoryHash");

        internal static void Load()
        {
            _hash = new DataHash<StoryData>("StoryHash");
            foreach (var unit in WrapperMgr.Read<StoryData>("StoryHash"))
            {
                _hash.Add(unit.id, unit);
            }
        }

        public static List<StoryData> GetUnits()
        {
            return _hash.GetUnits();
        }
    }
}
