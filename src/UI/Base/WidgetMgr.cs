using System.Collections.Generic;
using Lannono.Base;
using UnityEngine;

namespace Lannono.UI.Base
{
    /// <summary>
    /// The layout stack. Only the top layout is shown: pushing a layout hides the one below, and
    /// popping shows it again and sends LayOutGetFocus. Sinking puts a widget into the top layout
    /// (a first one is made when the stack is empty); a layout left with no widgets is dropped.
    /// </summary>
    public static class WidgetMgr
    {
        private static readonly List<Layout> _layouts = new List<Layout>();

        private static Layout Top
        {
            get
            {
                return _layouts.Count > 0 ? _layouts[_layouts.Count - 1] : null;
            }
        }

        /// <summary>
        /// Adds the widget to a new layout on top; ex stretches it over the canvas instead of
        /// centring it in the design-size box.
        /// </summary>
        internal static void PushLayout(HotFixBase widget, bool firstSibling, bool ex)
        {
            if (Top != null)
            {
                Top.HideLayout();
            }
            _layouts.Add(new Layout());
            SinkWidget(widget, firstSibling, ex);
        }

        /// <summary>
        /// Adds the widget to the top layout, or shows it again if it is already there. Returns
        /// true when it was newly added.
        /// </summary>
        internal static bool SinkWidget(HotFixBase widget, bool firstSibling, bool ex)
        {
            if (Top == null)
            {
                _layouts.Add(new Layout());
            }
            bool added = !Top.Existed(widget);
            if (ex)
            {
                Top.SinkEX(widget, firstSibling);
            }
            else
            {
                Top.Sink(widget, firstSibling);
            }
            return added;
        }

        /// <summary>
        /// Hides the widget, keeping it in its layout.
        /// </summary>
        internal static void RiseWidget(HotFixBase widget)
        {
            Layout layout = Find(widget);
            if (layout != null)
            {
                layout.Rise(widget);
            }
        }

        /// <summary>
        /// Destroys the top layout with all its widgets and shows the one below.
        /// </summary>
        public static void PopLayout()
        {
            if (Top != null)
            {
                Drop(Top);
            }
        }

        /// <summary>
        /// Destroys the layout holding the widget, whether or not it is the top one.
        /// </summary>
        internal static void PopLayoutMyself(HotFixBase widget)
        {
            Layout layout = Find(widget);
            if (layout != null)
            {
                Drop(layout);
            }
        }

        /// <summary>
        /// Destroys the widget's object tree and takes it out of its layout. immediate also removes
        /// the object from the hierarchy at once instead of at the end of the frame.
        /// </summary>
        public static void DestroyWidget(HotFixBase widget, bool immediate = false)
        {
            if (widget == null)
            {
                return;
            }
            GameObject go = widget.gameObject;
            Layout layout = Find(widget);
            if (layout != null)
            {
                layout.RemoveWidget(widget);
                DropIfEmpty(layout);
            }
            else if (go != null)
            {
                WidgetHotFixMgr.Instance.Destroy(go);
            }
            else
            {
                WidgetHotFixMgr.Instance.Destroy(widget);
            }
            if (immediate && go != null)
            {
                Object.DestroyImmediate(go);
            }
        }

        public static void ClearAllLayout()
        {
            List<Layout> layouts = new List<Layout>(_layouts);
            _layouts.Clear();
            for (int i = layouts.Count - 1; i >= 0; i--)
            {
                layouts[i].Destroy();
            }
        }

        /// <summary>
        /// The first widget of type T in the layouts, from the top one down, or null.
        /// </summary>
        public static T GetPanelControl<T>() where T : HotFixBase
        {
            return GetPanelControl<T>(null);
        }

        /// <summary>
        /// As GetPanelControl&lt;T&gt;(), limited to widgets whose class is named name.
        /// </summary>
        public static T GetPanelControl<T>(string name) where T : HotFixBase
        {
            for (int i = _layouts.Count - 1; i >= 0; i--)
            {
                foreach (HotFixBase widget in _layouts[i]._widgets)
                {
                    T t = widget as T;
                    if (t != null && (name == null || t.GetType().Name == name))
                    {
                        return t;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Called when a widget is being destroyed by other means: it leaves its layout, which is
        /// dropped if that leaves it empty.
        /// </summary>
        internal static void Forget(HotFixBase widget)
        {
            Layout layout = Find(widget);
            if (layout != null)
            {
                layout._widgets.Remove(widget);
                DropIfEmpty(layout);
            }
        }

        private static Layout Find(HotFixBase widget)
        {
            for (int i = _layouts.Count - 1; i >= 0; i--)
            {
                if (_layouts[i].Existed(widget))
                {
                    return _layouts[i];
                }
            }
            return null;
        }

        private static void DropIfEmpty(Layout layout)
        {
            if (layout._widgets.Count == 0 && _layouts.Contains(layout))
            {
                Drop(layout);
            }
        }

        /// <summary>
        /// The layout leaves the stack before it is destroyed, so its widgets' destruction does
        /// not touch it again. When it was the top, the new top is shown and gets the focus event.
        /// </summary>
        private static void Drop(Layout layout)
        {
            bool wasTop = layout == Top;
            _layouts.Remove(layout);
            layout.HideLayout();
            layout.Destroy();
            if (wasTop && Top != null)
            {
                Top.ShowLayout();
                EvtDispatcher.Dispatch((int)EEvtID.LayOutGetFocus);
            }
        }
    }
}
