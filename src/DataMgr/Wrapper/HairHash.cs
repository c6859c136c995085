using System.Collections.Generic;
using Lannono.Base;
using Lannono.Proto.FM;
using Lannono.Proto.CS;

namespace Lannono.DataMgr.Wrapper
{
    /// <summary>
    /// Hair styles by id.
    /// </summary>
    public static class HairHash
    {
        private static DataHash<HairData> _hash = new DataHash<HairData>("HairHash");

        internal static void Load()
        {
            _hash = new DataHash<HairData>("HairHash");
            foreach (var unit in WrapperMgr.Read<HairData>("HairHash"))
            {
                _hash.Add(unit.id, unit);
            }
        }

        public static HairData GetUnit(int id, bool notice = true)
        {
            return _hash.GetUnit(id, notice);
        }

        /// <summary>
        /// The hair styles of a race and gender, in file order.
        /// </summary>
        public static List<HairData> GetHairs(RoleRace race, RoleGender gender)
        {
            return _hash.GetUnits().FindAll(e => e.race == (int)race && e.gender == (int)gender);
        }
    }
}
