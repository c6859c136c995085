/*
 * Base for grid pages that list a fixed set of ids instead of bag contents. Start makes the toggle
 * group refuse to switch off and builds the grid. ShowGrid clears the scroll view and content
 * children, then adds one lazily built cell per id from GetItems plus empty id-0 filler cells.
 * Subclasses supply the cells by overriding CreateMookGridWidget.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DataMgr = Lannono.DataMgr.Wrapper;
using UIRoot = Lannono.UI.UIRoot;
using EvtDispatcher = Lannono.Base.EvtDispatcher;
using Utils = Lannono.UI.Base.Utils;
using Lannono.Base;
using Lannono.Proto.FM;
using Lannono.Logic.Culture;
using Lannono.Proto.Com;
using Lannono.DataMgr.Wrapper;
using Lannono.Proto;
using Lannono.View;

namespace Lannono.UI.Culture.Item
{
    public class MookPageWidget<T> : TabBagPageWidget<T> where T : TabBagPageWidget<T>, new()
    {
        public override void Start()
        {
            base.Start();
           _togg.allowSwitchOff = false;
            this.ShowGrid();
        }

        protected override BaseBagPageWidget<T>.ScrollInfo GetScrollViewExInfo()
        {
            // Five rows by five columns with a row height of 96.
            return new BaseBagPageWidget<T>.ScrollInfo { row = 5, col = 5, hei = 96 };
        }

        protected virtual HotFixBase CreateMookGridWidget(ulong id)
        {
            return null;
        }

        private void CreateGrids()
        {
            var items = this.GetItems();

            var freeGridsCount = this.GetFreeGridsNum(items.Count());

            foreach (var id in items)
            {
                // C# gives each foreach iteration its own id variable, so every deferred cell
                // factory builds the cell for its own id.
                this.AddToContent(() => { return CreateMookGridWidget(id); });
            }

            for (int i = 0; i < freeGridsCount; i++)
            {
                this.AddToContent(() => { return CreateMookGridWidget(0); });
            }
        }

        protected void ShowGrid()
        {
            // Does nothing while the page is inactive.
            if (IsActive == false)
                return;

            _scrollViewEX.Clear();

            Utils.DestroyChilds(_tfContent);

            CreateGrids();
        }

        /// <summary>
        /// Left empty, so a bag refresh does not rebuild this page; only ShowGrid does.
        /// </summary>
        protected override void OnRefresh()
        {
        }
    }
}
