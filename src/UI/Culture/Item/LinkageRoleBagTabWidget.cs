/*
 * Bag tabs that keep their selected tab in step with another tab widget through events. Turning a
 * tab on dispatches ChangeExBagIdx, and a ChangeTabIdx event from elsewhere switches this widget's
 * tab. WarehouseTabWidget does the mirror image. Pages are the usual bag pages from the
 * BagPageWidget prefab with IsLinkage set.
 */
using System.Collections.Generic;
using UnityEngine;
using Utils = Lannono.UI.Base.Utils;
using DataWrap = Lannono.DataMgr.Wrapper;
using Lannono.Proto.FM;
using Lannono.UI.Culture.Role;
using Lannono.Base;
using Lannono.View;

namespace Lannono.UI.Culture.Item
{
    public class LinkageRoleBagTabWidget : StandardBagTabWidget<LinkageRoleBagTabWidget>
    {
        public override void Start()
        {
            base.Start();
            // Registered in Start and removed in OnDestroy with the same arguments, so no event
            // reaches a destroyed widget.
            EvtDispatcher.Register(EventID.ChangeTabIdx, OnChangeTabIdx, 0);
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            EvtDispatcher.Remove(EventID.ChangeTabIdx, OnChangeTabIdx, 0);
        }

        private void OnChangeTabIdx(object param)
        {
            // The event payload must be a boxed int tab index, or the unboxing cast throws.
            int exBagIdx = (int)param;
            // Switching only when the index differs ends the exchange once both widgets agree, so
            // the two handlers don't keep dispatching to each other.
            if (_tabIdx != exBagIdx)
                this.ChangeTabToggle(exBagIdx);
        }

        protected override void OnTabChange(bool isOn, int tabIdx)
        {
            base.OnTabChange(isOn, tabIdx);
            // Dispatches only on turn-on, because the tab being switched off also reports a change
            // with isOn false.
            if (isOn)
                EvtDispatcher.Dispatch(EventID.ChangeExBagIdx, tabIdx);
        }

        protected override void OnTabWidgets(UI.Base.TabIdx tabIdx, List<MonoBehaviourEx> widgets)
        {
            var tabCategory = (BagTabCategory)(int)tabIdx;

            switch (tabCategory)
            {
                case BagTabCategory.All:
                    var allBagPageWidget = Base.Widget<AllBagPageWidget>.Create("Culture/Item/BagPageWidget");
                    // IsLinkage is set on every page this widget creates.
                    allBagPageWidget.IsLinkage = true;
                    widgets.Add(allBagPageWidget);
                    break;
                case BagTabCategory.Equip:
                    var equipBagPageWidget = Base.Widget<EquipBagPageWidget>.Create("Culture/Item/BagPageWidget");
                    equipBagPageWidget.IsLinkage = true;
                    widgets.Add(equipBagPageWidget);
                    break;
                case BagTabCategory.Material:
                    var materialBagPageWidget = Base.Widget<MaterialBagPageWidget>.Create("Culture/Item/BagPageWidget");
                    materialBagPageWidget.IsLinkage = true;
                    widgets.Add(materialBagPageWidget);
                    break;
                case BagTabCategory.Other:
                    var otherBagPageWidget = Base.Widget<OtherBagPageWidget>.Create("Culture/Item/BagPageWidget");
                    otherBagPageWidget.IsLinkage = true;
                    widgets.Add(otherBagPageWidget);
                    break;
            }
        }
    }
}
