/*
 * Holds the mystery shop goods read from the "WelfareShop" data file, keyed by each row's id, for
 * lookups of one item.
 */
using Lannono.Base;
using Lannono.Proto.FM;

namespace Lannono.DataMgr.Wrapper
{
    /// <summary>
    /// The goods of the mystery shop by id.
    /// </summary>
    public static class WelfareShop
    {
        private static DataHash<DailyMysteryShopData> _hash = new DataHash<DailyMysteryShopData>("WelfareShop");

        internal static void Load()
        {
            _hash = new DataHash<DailyMysteryShopData>("WelfareShop");
            foreach (var unit in WrapperMgr.Read<DailyMysteryShopData>("WelfareShop"))
            {
                _hash.Add(unit.id, unit);
            }
        }

        public static DailyMysteryShopData GetUnit(int id, bool notice = true)
        {
            // What a missing id returns, and whether it is logged, is decided by DataHash through
            // notice.
            return _hash.GetUnit(id, notice);
        }
    }
}
