using System.Collections.Generic;
using Lannono.Base;
using Lannono.Proto.FM;

namespace Lannono.DataMgr.Wrapper
{
    /// <summary>
    /// The goods of each shop.
    /// </summary>
    public static class GeneralShopHash
    {
        private static DataMultiHash<GeneralShopData> _hash = new DataMultiHash<GeneralShopData>("GeneralShopHash");

        internal static void Load()
        {
            _hash = new DataMultiHash<GeneralShopData>("GeneralShopHash");
            foreach (var unit in WrapperMgr.Read<GeneralShopData>("GeneralShopHash"))
            {
                _hash.Add(unit.id, unit);
            }
        }

        /// <summary>
        /// Every row under the id, or an empty list.
        /// </summary>
        public static List<GeneralShopData> GetUnit(int id, bool notice = true)
        {
            return _hash.GetUnit(id, notice);
        }

        /// <summary>
        /// The tabs of a shop, in the order their first good appears.
        /// </summary>
        public static List<string> GetTabs(int shopId)
        {
            var tabs = new List<string>();
            foreach (var unit in _hash.GetUnit(shopId, false))
            {
                if (!tabs.Contains(unit.tab))
                {
                    tabs.Add(unit.tab);
                }
            }
            return tabs;
        }

        public static List<GeneralShopData> GetItems(int shopId, string tab)
        {
            return _hash.GetUnit(shopId, false).FindAll(e => e.tab == tab);
        }

        /// <summary>
        /// The good of a shop with the index, or null.
        /// </summary>
        public static GeneralShopData GetItemByGoodsIdx(int shopId, int goodsIdx)
        {
            return _hash.GetUnit(shopId, false).Find(e => e.goods_idx == goodsIdx);
        }
    }
}
