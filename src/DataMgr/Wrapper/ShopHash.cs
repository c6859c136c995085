using System.Collections.Generic;
using Lannono.Base;
using Lannono.Proto.FM;

namespace Lannono.DataMgr.Wrapper
{
    /// <summary>
    /// The goods of the bag shop by id.
    /// </summary>
    public static class ShopHash
    {
        private static DataHash<ShopData> _hash = new DataHash<ShopData>("ShopHash");

        internal static void Load()
        {
            _hash = new DataHash<ShopData>("ShopHash");
            foreach (var unit in WrapperMgr.Read<ShopData>("ShopHash"))
            {
                _hash.Add(unit.id, unit);
            }
        }

        public static ShopData GetUnit(int id, bool notice = true)
        {
            return _hash.GetUnit(id, notice);
        }

        /// <summary>
        /// The ids of the goods of a type of shop, in file order.
        /// </summary>
        public static List<int> GetItems(int type)
        {
            return _hash.GetUnits().FindAll(e => e.type == type).ConvertAll(e => e.id);
        }
    }
}
