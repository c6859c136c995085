/*
 * Bag tabs for the swap view, using the same four categories and titles as StandardBagTabWidget.
 * Each page is created through CreateDerived as an FTFSwap subclass of FTFBagPageWidget from the
 * NewBagPageWidget prefab. Each page's GridClick is set to this widget's OnGridClick.
 */
using System.Collections.Generic;
using UnityEngine;
using Lannono.View;

namespace Lannono.UI.Culture.Item
{
    public class FTFSwapBagTabWidget : StandardBagTabWidget<FTFSwapBagTabWidget>
    {
        protected override void OnTabWidgets(UI.Base.TabIdx tabIdx, List<MonoBehaviourEx> widgets)
        {
            // The tab index is cast straight to BagTabCategory, so the tab order must match the
            // order of the titles supplied by the base class. Any other value adds no page.
            var tabCategory = (BagTabCategory)(int)tabIdx;

            switch (tabCategory)
            {
                case BagTabCategory.All:
                    // CreateDerived builds the page as the swap subclass while it is typed as
                    // FTFBagPageWidget, which lets it take GridClick.
                    var allBagPageWidget = Base.Widget<FTFBagPageWidget>.CreateDerived<FTFSwapAllBagPageWidget>("Culture/Item/NewBagPageWidget");
                    allBagPageWidget.GridClick = this.OnGridClick;
                    widgets.Add(allBagPageWidget);
                    break;
                case BagTabCategory.Equip:
                    var equipBagPageWidget = Base.Widget<FTFBagPageWidget>.CreateDerived<FTFSwapEquipBagPageWidget>("Culture/Item/NewBagPageWidget");
                    equipBagPageWidget.GridClick = this.OnGridClick;
                    widgets.Add(equipBagPageWidget);
                    break;
                case BagTabCategory.Material:
                    var materialBagPageWidget = Base.Widget<FTFBagPageWidget>.CreateDerived<FTFSwapMaterialBagPageWidget>("Culture/Item/NewBagPageWidget");
                    materialBagPageWidget.GridClick = this.OnGridClick;
                    widgets.Add(materialBagPageWidget);
                    break;
                case BagTabCategory.Other:
                    var otherBagPageWidget = Base.Widget<FTFBagPageWidget>.CreateDerived<FTFSwapOtherBagPageWidget>("Culture/Item/NewBagPageWidget");
                    otherBagPageWidget.GridClick = this.OnGridClick;
                    widgets.Add(otherBagPageWidget);
                    break;
            }
        }
    }
}
