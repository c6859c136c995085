using Lannono.Base;
using Lannono.Proto.FM;

namespace Lannono.DataMgr.Wrapper
{
    /// <summary>
    /// The tips shown while a scene loads.
    /// </summary>
    public static class LoadingTipsHash
    {
        private static DataHash<LoadingtipsData> _hash = new DataHash<LoadingtipsData>("LoadingTipsHash");
        private static readonly System.Random _random = new System.Random();

        internal static void Load()
        {
            _hash = new DataHash<LoadingtipsData>("LoadingTipsHash");
            foreach (var unit in WrapperMgr.Read<LoadingtipsData>("LoadingTipsHash"))
            {
                _hash.Add(unit.id, unit);
            }
        }

        /// <summary>
        /// A tip picked at random, or null when the table is empty.
        /// </summary>
        public static LoadingtipsData GetTips()
        {
            var tips = _hash.GetUnits();
            if (tips.Count == 0)
            {
                return null;
            }
            return tips[_random.Next(tips.Count)];
        }
    }
}
