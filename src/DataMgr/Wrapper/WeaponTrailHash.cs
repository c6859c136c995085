/*
 * Holds the weapon trail table read from the "WeaponTrailHash" data file, keyed by each row's id,
 * and looks up one row by that id.
 */
using Lannono.Base;
using Lannono.Proto.FM;

namespace Lannono.DataMgr.Wrapper
{
    /// <summary>
    /// Weapon trails by equipment id.
    /// </summary>
    public static class WeaponTrailHash
    {
        private static DataHash<WeaponTrailData> _hash = new DataHash<WeaponTrailData>("WeaponTrailHash");

        internal static void Load()
        {
            _hash = new DataHash<WeaponTrailData>("WeaponTrailHash");
            foreach (var unit in WrapperMgr.Read<WeaponTrailData>("WeaponTrailHash"))
            {
                // The key is the row's own id field, so a row is found only under the id written
                // in the file.
                _hash.Add(unit.id, unit);
            }
        }

        public static WeaponTrailData GetUnit(int id, bool notice = true)
        {
            return _hash.GetUnit(id, notice);
        }
    }
}
