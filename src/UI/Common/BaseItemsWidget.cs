/*
 * Base for scrollable item lists. Awake finds the scroll content and its toggle group. Start
 * clears the content and calls CreateGridWidget once per Items entry, passing type, param and val.
 * Subclasses decide what each grid is.
 */
using Lannono.UI.Base;
using System;
using System.Collections.Generic;
using Lannono.Proto;
using Lannono.Proto.Com;
using UnityEngine;
using UnityEngine.UI;
using Lannono.Proto.CS;
using Lannono.UI.Culture.Item;

namespace Lannono.UI.Common
{
    public class BaseItemsWidget<T> : Lannono.UI.Base.Widget<T> where T : Lannono.UI.Base.Widget<T>, new()
    {
        protected const string BagGridPath = "Culture/Item/BagGridWidget";

        protected Transform _itemRoot;

        protected  ToggleGroup Togg;

        public Action<bool> OnCheckClickEvent { get; set; } = null;

        public override void Awake()
        {
            // The prefab must have this path, or _itemRoot is null and Start fails.
            _itemRoot = this.transform.Find("ScrollView/Viewport/Content");
            Togg = _itemRoot.GetComponent<ToggleGroup>();
        }

        /// <summary>
        /// The caller fills this list before Start runs, because Start reads it only once.
        /// </summary>
        public List<TypeParamVal> Items = new List<TypeParamVal>();

        protected virtual void OnClickGrid(ulong id)
        {
            //所有取出数据的部分需继承该类
        }

        protected virtual void CreateGridWidget(int nType, int nParam, int nValue)
        {
            //所有实现的部分需继承该类
        }

        public override void Start()
        {
            // Old grids are cleared first, so a rebuild does not stack new grids on top of the old
            // ones.
            Lannono.UI.Base.Utils.DestroyChilds(_itemRoot);
            foreach (var val in Items)
            {
                CreateGridWidget(val.type, val.param, val.val);
            }
        }

    }
}
