/*
 * Bag tabs on the market sale page. It has four titles (equipment, material, consumable, other),
 * and each tab gets a bag page widget of the matching class, all built from the same BagPageWidget
 * prefab. Tab content comes only from OnTabWidgets, keyed by tab index.
 */
namespace Lannono.UI.Trade
{
    public class MarketBagTabWidget : Base.TabWidget<MarketBagTabWidget>
    {
        /// <summary>
        /// Values must follow the title order in OnGetTitles, because OnTabWidgets casts the tab
        /// index straight to this enum.
        /// </summary>
        private enum MarketBagTabIdx
        {
            Equip = 0,
            Material,
            Consumable,
            Other
        }

        protected override void OnGetTitles(System.Collections.Generic.List<string> titles)
        {
            // Titles are added in enum order: Equip, Material, Consumable, Other.
            titles.Add(DataMgr.Wrapper.Language.GetStr("ui_itemtype_itequip"));
            titles.Add(DataMgr.Wrapper.Language.GetStr("ui_itemtype_itmaterial"));
            titles.Add(DataMgr.Wrapper.Language.GetStr("ui_itemtype_itconsumable"));
            titles.Add(DataMgr.Wrapper.Language.GetStr("ui_itemtype_other"));
        }

        protected override string GetItemPath()
        {
            return "Prefabs/UI/Common/DefaultRight4Tab";
        }

        protected override void OnTabWidgets(Base.TabIdx tabIdx, System.Collections.Generic.List<View.MonoBehaviourEx> widgets)
        {
            // An index outside 0–3 matches no case, so no widget is added for that tab.
            MarketBagTabIdx idx = (MarketBagTabIdx)tabIdx;
            switch (idx)
            {
                case MarketBagTabIdx.Equip:
                    // All four pages share one prefab path; only the page class differs.
                    Culture.Item.EquipMarketBagPageWidget equipBagWidget =
                        Base.Widget<Culture.Item.EquipMarketBagPageWidget>.Create("Culture/Item/BagPageWidget");
                    widgets.Add(equipBagWidget);
                    break;
                case MarketBagTabIdx.Material:
                    Culture.Item.MaterialMarketBagPageWidget matBagWidget =
                        Base.Widget<Culture.Item.MaterialMarketBagPageWidget>.Create("Culture/Item/BagPageWidget");
                    widgets.Add(matBagWidget);
                    break;
                case MarketBagTabIdx.Consumable:
                    Culture.Item.ConsumableMarketBagPageWidget resBagWidget =
                        Base.Widget<Culture.Item.ConsumableMarketBagPageWidget>.Create("Culture/Item/BagPageWidget");
                    widgets.Add(resBagWidget);
                    break;
                case MarketBagTabIdx.Other:
                    Culture.Item.OtherMarketBagPageWidget otherBagWidget =
                        Base.Widget<Culture.Item.OtherMarketBagPageWidget>.Create("Culture/Item/BagPageWidget");
                    widgets.Add(otherBagWidget);
                    break;
            }
        }
    }
}
