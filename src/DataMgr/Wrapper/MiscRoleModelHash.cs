using Lannono.Base;
using Lannono.Proto.FM;

namespace Lannono.DataMgr.Wrapper
{
    /// <summary>
    /// How role models are shown on the role screens, by class and gender.
    /// </summary>
    public static class MiscRoleModelHash
    {
        private static DataHash<MiscRoleModelData> _hash = new DataHash<MiscRoleModelData>("MiscRoleModelHash");

        internal static void Load()
        {
            _hash = new DataHash<MiscRoleModelData>("MiscRoleModelHash");
            foreach (var unit in WrapperMgr.Read<MiscRoleModelData>("MiscRoleModelHash"))
            {
                _hash.Add(DataHash<MiscRoleModelData>.Key(unit.classes, unit.gender), unit);
            }
        }

        /// <summary>
        /// Returns null, and logs the miss, when no row has the class and gender.
        /// </summary>
        public static MiscRoleModelData GetData(int classes, int gender)
        {
            return _hash.GetUnit(classes, gender);
        }
    }
}
