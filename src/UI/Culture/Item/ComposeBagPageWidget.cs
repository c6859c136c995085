/*
 * Lists compose recipes in a grid. Three concrete pages filter the recipe table by what each
 * recipe produces: equipment, optionally limited to the main role's class, or items of classify 2
 * or of classify 7. The generic base builds grid cells in a shared toggle group and passes the
 * selected recipe id to an active compose panel. It clears the selection when a ChangeComposeType
 * event arrives. A toggle on the info widget flips the class filter and rebuilds the grid.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DataMgr = Lannono.DataMgr.Wrapper;
using UIRoot = Lannono.UI.UIRoot;
using EvtDispatcher = Lannono.Base.EvtDispatcher;
using Utils = Lannono.UI.Base.Utils;
using Lannono.Base;
using Lannono.UI.Base;
using Lannono.Proto.FM;
using Lannono.Logic.Culture;
using Lannono.Proto.Com;
using Lannono.DataMgr.Wrapper;
using Lannono.Proto;
using Lannono.View;

namespace Lannono.UI.Culture.Item
{
    public class ComposeBagPageWidget<T> : MookPageWidget<T> where T : MookPageWidget<T>, new()
    {
        /// <summary>
        /// When true, the equipment page keeps only recipes whose produced equipment has
        /// classes_limit -1 or the main role's class.
        /// </summary>
        protected bool _bMyJob = true;
        private ComposeBagInfoWidget _pageInfo;

        public override void Start()
        {
            base.Start();
            // Registered in Start and removed in OnDestroy with the same arguments, so the handler
            // no longer fires once the page is destroyed.
            EvtDispatcher.Register(EventID.ChangeComposeType, OnChangeComposeType, 0);
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            EvtDispatcher.Remove(EventID.ChangeComposeType, OnChangeComposeType, 0);
        }

        /// <summary>
        /// Clears the selection: SelectId becomes 0 and every toggle under the content that is on
        /// is switched off.
        /// </summary>
        private void OnChangeComposeType(object param)
        {
            SelectId = 0;
            var list = new List<Toggle>();
            Utils.GetComponentsInChildren<Toggle>(_tfContent, list);
            foreach (var tog in list)
            {
                if (tog != null && tog.isOn)
                    tog.isOn = false;
            }
        }

        protected override void SetPageInfo()
        {
            // The info widget is created once and reused; its toggle callback drives the class
            // filter.
            if (_pageInfo == null)
            {
                _pageInfo = Widget<ComposeBagInfoWidget>.Create("Culture/Item/BagInfoWidget");
                _pageInfo.OnClickTog = OnClickTog;
                Utils.SetParent(_tfPageInfo, _pageInfo.transform);
            }
        }

        /// <summary>
        /// Stores the filter state and rebuilds the grid so GetItems is evaluated again.
        /// </summary>
        private void OnClickTog(bool bOn)
        {
            _bMyJob = bOn;
            ShowGrid();
        }

        protected override HotFixBase CreateMookGridWidget(ulong id)
        {
            var widget = Widget<ComposeBagGridWidget>.Create(BagGridPath);
            widget.Id = id;
            widget.Tog.group = _togg;
            // A cell starts selected only when a selection exists and matches its id, so empty
            // cells built with id 0 never start selected.
            widget.Tog.isOn = SelectId != 0 && SelectId == id;
            widget.OnClickGrid = OnClickGrid;
            return widget;
        }

        /// <summary>
        /// Forwards the selected recipe id, cast to int, only when a compose panel exists and its
        /// object is active.
        /// </summary>
        protected override void OnSelectId()
        {
            Equip.ComposePanelWidget panelUI = Widget<Equip.ComposePanelWidget>.GetWidget();
            if (panelUI != null && panelUI.gameObject.activeSelf)
            {
                panelUI.Init((int)SelectId, 1);
            }
        }
    }

    public class EquipComposeBagPageWidget : ComposeBagPageWidget<EquipComposeBagPageWidget>
    {
        /// <summary>
        /// Returns recipe ids, not produced item ids. For example, a recipe producing equipment
        /// with classes_limit 3 is kept if the role's class is 3, or for any class when _bMyJob is
        /// false.
        /// </summary>
        protected override IEnumerable<ulong> GetItems()
        {
            return DataMgr.Wrapper.ItemComposeHash.GetUnits()
                .Where(e => DataMgr.Wrapper.EquipHash.GetUnit(e.dataid) != null && (!_bMyJob || DataMgr.Wrapper.EquipHash.GetUnit(e.dataid).classes_limit == -1 || DataMgr.Wrapper.EquipHash.GetUnit(e.dataid).classes_limit == Helper.MainRole.RoleInfo.classes))
                .Select(e => (ulong)e.id)
                .ToList();
        }
    }

    public class MaterialComposeBagPageWidget : ComposeBagPageWidget<MaterialComposeBagPageWidget>
    {
        protected override IEnumerable<ulong> GetItems()
        {
            // Keeps recipes whose produced item exists in ItemHash with classify 2.
            return DataMgr.Wrapper.ItemComposeHash.GetUnits()
                .Where(e => DataMgr.Wrapper.ItemHash.GetUnit(e.dataid) != null && DataMgr.Wrapper.ItemHash.GetUnit(e.dataid).classify == 2)
                .Select(e => (ulong)e.id)
                .ToList();
        }
    }

    public class ConsumableComposeBagPageWidget : ComposeBagPageWidget<ConsumableComposeBagPageWidget>
    {
        protected override IEnumerable<ulong> GetItems()
        {
            // Keeps recipes whose produced item exists in ItemHash with classify 7.
            return DataMgr.Wrapper.ItemComposeHash.GetUnits()
                .Where(e => DataMgr.Wrapper.ItemHash.GetUnit(e.dataid) != null && DataMgr.Wrapper.ItemHash.GetUnit(e.dataid).classify == 7)
                .Select(e => (ulong)e.id)
                .ToList();
        }
    }
}
