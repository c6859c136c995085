using Lannono.Base;
using Lannono.Proto.FM;

namespace Lannono.DataMgr.Wrapper
{
    /// <summary>
    /// The look of distorted roles, by class and sex.
    /// </summary>
    public static class DistortHash
    {
        private static DataHash<DistortData> _hash = new DataHash<DistortData>("DistortHash");

        internal static void Load()
        {
            _hash = new DataHash<DistortData>("DistortHash");
            foreach (var unit in WrapperMgr.Read<DistortData>("DistortHash"))
            {
                _hash.Add(DataHash<DistortData>.Key(unit.classes, unit.sex), unit);
            }
        }

        /// <summary>
        /// Returns null, and logs the miss, when no row has the class and sex.
        /// </summary>
        public static DistortData GetData(int classes, int sex)
        {
            return _hash.GetUnit(classes, sex);
        }
    }
}
