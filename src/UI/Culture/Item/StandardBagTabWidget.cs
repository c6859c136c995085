/*
 * Base tab widget for bag views. It supplies four localized titles and the tab item prefab, and
 * creates one page per tab. Each page's GridClick is set to OnGridClick. Subclasses override
 * OnTabWidgets to create other page types.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DataMgr = Lannono.DataMgr.Wrapper;
using Utils = Lannono.UI.Base.Utils;
using DataWrap = Lannono.DataMgr.Wrapper;
using Lannono.Proto.FM;
using Lannono.View;

namespace Lannono.UI.Culture.Item
{
    public class StandardBagTabWidget<T> : UI.Base.TabWidget<T> where T : StandardBagTabWidget<T>, new()
    {
        /// <summary>
        /// Copied into each page's GridClick when the page is created, so a handler assigned after
        /// the pages exist does not reach them.
        /// </summary>
        public Action<ulong> OnGridClick;

        /// <summary>
        /// The title order decides each tab's index, which OnTabWidgets maps to BagTabCategory;
        /// reordering titles without the enum puts pages under the wrong titles.
        /// </summary>
        protected override void OnGetTitles(List<string> titles)
        {
            titles.Add(DataMgr.Wrapper.Language.GetStr("ui_itemtype_all"));
            titles.Add(DataMgr.Wrapper.Language.GetStr("ui_itemtype_itequip"));
            titles.Add(DataMgr.Wrapper.Language.GetStr("ui_itemtype_itmaterial"));
            titles.Add(DataMgr.Wrapper.Language.GetStr("ui_itemtype_other"));
        }

        protected override string GetItemPath()
        {
            return "Prefabs/UI/Common/DefaultRight4Tab";
        }

        protected override void OnTabWidgets(UI.Base.TabIdx tabIdx, List<MonoBehaviourEx> widgets)
        {
            // The tab index is cast to BagTabCategory; an index with no matching case adds no
            // page.
            var tabCategory = (BagTabCategory)(int)tabIdx;

            switch (tabCategory)
            {
                case BagTabCategory.All:
                    var allBagPageWidget = Base.Widget<AllBagPageWidget>.Create("Culture/Item/NewBagPageWidget");
                    allBagPageWidget.GridClick = this.OnGridClick;
                    widgets.Add(allBagPageWidget);
                    break;
                case BagTabCategory.Equip:
                    var equipBagPageWidget = Base.Widget<EquipBagPageWidget>.Create("Culture/Item/NewBagPageWidget");
                    equipBagPageWidget.GridClick = this.OnGridClick;
                    widgets.Add(equipBagPageWidget);
                    break;
                case BagTabCategory.Material:
                    var materialBagPageWidget = Base.Widget<MaterialBagPageWidget>.Create("Culture/Item/NewBagPageWidget");
                    materialBagPageWidget.GridClick = this.OnGridClick;
                    widgets.Add(materialBagPageWidget);
                    break;
                case BagTabCategory.Other:
                    var otherBagPageWidget = Base.Widget<OtherBagPageWidget>.Create("Culture/Item/NewBagPageWidget");
                    otherBagPageWidget.GridClick = this.OnGridClick;
                    widgets.Add(otherBagPageWidget);
                    break;
            }
        }
    }
}
