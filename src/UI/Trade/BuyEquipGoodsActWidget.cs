/*
 * Equipment buy dialog whose item slot holds one market bag grid, built from the listing and
 * GetGoodsItemInfo's id.
 */
using Lannono.UI.Base;
using Lannono.UI.Culture.Item;

namespace Lannono.UI.Trade
{
    public class BuyEquipGoodsActWidget : BuyGoodsActWidget<BuyEquipGoodsActWidget>
    {
        //  创建物品格子
        protected override void CreateBagGrid()
        {
            var item = GetGoodsItemInfo();
            // Old children are cleared first, so repeated calls leave only one cell.
            Utils.DestroyChilds(_tfItem);

            TipsMarketBagGridWidget bagGridWidget = Widget<TipsMarketBagGridWidget>.Create("Culture/Item/BagGridWidget");
            bagGridWidget.GoodsInfo = GoodsInfo;
            bagGridWidget.Id = item.id;
            Utils.SetParent(_tfItem, bagGridWidget.transform);
        }
    }
}
