/*
 * Warehouse tabs that mirror LinkageRoleBagTabWidget. This widget follows ChangeExBagIdx events
 * and dispatches ChangeTabIdx when a tab turns on, so the warehouse and the linked bag show the
 * same category. Pages come from the WarehousePageWidget prefab, one type per category, and are
 * given no grid click handler.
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
    public class WarehouseTabWidget : StandardBagTabWidget<WarehouseTabWidget>
    {
        public override void Start()
        {
            base.Start();
            // Registered in Start and removed in OnDestroy with matching arguments, so a destroyed
            // widget stops following the bag.
            EvtDispatcher.Register(EventID.ChangeExBagIdx, OnChangeTabIdx, 0);
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            EvtDispatcher.Remove(EventID.ChangeExBagIdx, OnChangeTabIdx, 0);
        }

        private void OnChangeTabIdx(object param)
        {
            // The payload must be a boxed int tab index; switching only on a differing index ends
            // the exchange once both widgets agree.
            int tabIdx = (int)param;
            if (_tabIdx != tabIdx)
                this.ChangeTabToggle(tabIdx);
        }

        protected override void OnTabChange(bool isOn, int tabIdx)
        {
            base.OnTabChange(isOn, tabIdx);
            // Dispatches only when a tab turns on, because the tab losing selection also reports a
            // change.
            if (isOn)
                EvtDispatcher.Dispatch(EventID.ChangeTabIdx, tabIdx);
        }

        protected override void OnTabWidgets(UI.Base.TabIdx tabIdx, List<MonoBehaviourEx> widgets)
        {
            // The tab index maps to BagTabCategory in the same order as the base titles.
            var tabCategory = (BagTabCategory)(int)tabIdx;

            switch (tabCategory)
            {
                case BagTabCategory.All:
                    var allWarehousePageWidget = Base.Widget<AllWarehousePageWidget>.Create("Culture/Item/WarehousePageWidget");
                    widgets.Add(allWarehousePageWidget);
                    break;
                case BagTabCategory.Equip:
                    var equipWarehousePageWidget = Base.Widget<EquipWarehousePageWidget>.Create("Culture/Item/WarehousePageWidget");
                    widgets.Add(equipWarehousePageWidget);
                    break;
                case BagTabCategory.Material:
                    var materialWarehousePageWidget = Base.Widget<MaterialWarehousePageWidget>.Create("Culture/Item/WarehousePageWidget");
                    widgets.Add(materialWarehousePageWidget);
                    break;
                case BagTabCategory.Other:
                    var otherWarehousePageWidget = Base.Widget<OtherWarehousePageWidget>.Create("Culture/Item/WarehousePageWidget");
                    widgets.Add(otherWarehousePageWidget);
                    break;
            }
        }
    }
}
