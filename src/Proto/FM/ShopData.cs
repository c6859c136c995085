using System.Collections.Generic;
using Lannono.Proto.Com;

namespace Lannono.Proto.FM
{
    /// <summary>
    /// A good of a shop (id) on one of its tabs.
    /// </summary>
    public class GeneralShopData
    {
        public int id;
        public string tab = "";
        public int goods_idx;
        public int item;
        public bool is_bind;
        public TypeVal price = new TypeVal();
        public int max_day_num;
        public List<TypeVal> limits = new List<TypeVal>();
    }

    /// <summary>
    /// A shop tab (tab) that opens a page of its own.
    /// </summary>
    public class SpecialShopData
    {
        public string tab = "";
        public int tab_type;
    }

    /// <summary>
    /// A good (id) of the bag shop of a type.
    /// </summary>
    public class ShopData
    {
        public int id;
        public int type;
        public int item_id;
    }

    /// <summary>
    /// A good of the mystery shop (id).
    /// </summary>
    public class DailyMysteryShopData
    {
        public int id;
        public TypeParamVal item = new TypeParamVal();
        public bool is_bind;
        public TypeVal price = new TypeVal();
        public TypeVal price_trade = new TypeVal();
    }
}
