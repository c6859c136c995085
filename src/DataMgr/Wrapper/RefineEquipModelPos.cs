/*
 * Holds the RefineEquipModelPosData rows of "RefineEquipModelPos", each stored under its id field,
 * for lookup through GetUnit once Load has filled the hash.
 */
using Lannono.Base;
using Lannono.Proto.FM;

namespace Lannono.DataMgr.Wrapper
{
    /// <summary>
    /// The refine preview's model placement, by equip data id.
    /// </summary>
    public static class RefineEquipModelPos
    {
        private static DataHash<RefineEquipModelPosData> _hash = new DataHash<RefineEquipModelPosData>("RefineEquipModelPos");

        internal static void Load()
        {
            // A fresh hash per Load means a reload drops placements from the earlier load.
            _hash = new DataHash<RefineEquipModelPosData>("RefineEquipModelPos");
            foreach (var unit in WrapperMgr.Read<RefineEquipModelPosData>("RefineEquipModelPos"))
            {
                _hash.Add(unit.id, unit);
            }
        }

        /// <summary>
        /// id is matched against each row's id field as stored by Load; notice passes through to
        /// DataHash.GetUnit.
        /// </summary>
        public static RefineEquipModelPosData GetUnit(int id, bool notice = true)
        {
            return _hash.GetUnit(id, notice);
        }
    }
}
