using System;
using System.Collections.Generic;
using Herm;
using Lannono.Base;
using Lannono.Net;
using Lannono.View;
using UnityEngine;

namespace Lannono.UI.Base
{
    /// <summary>
    /// A UI panel or part made from a prefab. Create instantiates it and runs Awake and OnEnable;
    /// PushLayout, SinkWidget and the other layout calls place it in WidgetMgr's layout stack.
    /// GetWidget returns the live widget of the type that was created last.
    /// OnRefresh runs when the widget is newly sunk into a layout and when a message listed by
    /// GetRegisterMsg arrives while it is active; a widget that refreshes on OnEnable says so itself.
    /// </summary>
    public class Widget<T> : UIMonoBehaviour where T : Widget<T>, new()
    {
        private static T _widget;

        private Channel _registerChannel;
        private List<int> _registerCmds;

        #region create
        /// <summary>
        /// An empty path builds the prefab path from the namespace without the root name, e.g.
        /// Lannono.UI.Common.Foo gives Prefabs/UI/Common/Foo; any other path is under Prefabs/UI/.
        /// </summary>
        public static T Create(string path = "")
        {
            return CreateDerived<T>(path);
        }

        /// <summary>
        /// Creates a subclass of T that then stands as T's widget for GetWidget.
        /// </summary>
        public static D CreateDerived<D>(string path = "") where D : T, new()
        {
            D widget = new D();
            _widget = widget;
            widget.SetGameObject(ResourceMgr.Instantiate(GetPrefabPath(typeof(D), path)));
            widget.OnEnable();
            return widget;
        }

        public static W Create<W>(string path) where W : Widget<W>, new()
        {
            return Widget<W>.Create(path);
        }

        /// <summary>
        /// The live widget, or null once it is destroyed.
        /// </summary>
        public static T GetWidget()
        {
            if (_widget != null && _widget.gameObject == null)
            {
                _widget = null;
            }
            return _widget;
        }

        /// <summary>
        /// The live widget if it was made by CreateDerived&lt;D&gt;, else null.
        /// </summary>
        public static D GetDerivedWidget<D>() where D : T
        {
            return GetWidget() as D;
        }

        private static string GetPrefabPath(Type type, string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                string str = type.Namespace.Replace("Lannono", "");
                str = str.Replace(".", "/");
                return "Prefabs" + str + "/" + type.Name;
            }
            return "Prefabs/UI/" + path;
        }

        /// <summary>
        /// Also listens, on the current channel, for the messages GetRegisterMsg lists.
        /// </summary>
        public override void SetGameObject(GameObject go)
        {
            base.SetGameObject(go);
            List<int> cmds = new List<int>();
            GetRegisterMsg(cmds);
            if (cmds.Count > 0)
            {
                _registerChannel = Channel;
                _registerCmds = cmds;
                for (int i = 0; i < cmds.Count; i++)
                {
                    _registerChannel.RegisterRefresh(cmds[i], OnRegisterMsg);
                }
            }
        }
        #endregion

        #region layout
        /// <summary>
        /// Hides the current layout and shows this widget in a new one, centred in the design-size
        /// box. sink puts a widget beneath the others of its layout (first sibling).
        /// </summary>
        public void PushLayout(bool sink = false)
        {
            WidgetMgr.PushLayout(this, sink, false);
            OnShown(true);
        }

        /// <summary>
        /// As PushLayout, stretched over the whole canvas.
        /// </summary>
        public void PushLayoutEX(bool sink = false)
        {
            WidgetMgr.PushLayout(this, sink, true);
            OnShown(true);
        }

        public T SinkWidget(bool sink = false)
        {
            OnShown(WidgetMgr.SinkWidget(this, sink, false));
            return (T)this;
        }

        /// <summary>
        /// As SinkWidget, stretched over the whole canvas.
        /// </summary>
        public T SinkWidgetEX(bool sink = false)
        {
            OnShown(WidgetMgr.SinkWidget(this, sink, true));
            return (T)this;
        }

        /// <summary>
        /// Hides the widget; it stays in its layout and a later SinkWidget shows it again.
        /// </summary>
        public void RiseWidget()
        {
            WidgetMgr.RiseWidget(this);
            OnRiseWidget();
        }

        public override void Sink()
        {
            SinkWidget(false);
        }

        public override void Rise()
        {
            RiseWidget();
        }

        /// <summary>
        /// Pops the top layout, which need not be the one holding this widget.
        /// </summary>
        public void PopLayout()
        {
            WidgetMgr.PopLayout();
        }

        /// <summary>
        /// Pops the layout holding this widget.
        /// </summary>
        public void PopLayoutMyself()
        {
            WidgetMgr.PopLayoutMyself(this);
        }

        public void DestroyWidget(bool immediate = false)
        {
            WidgetMgr.DestroyWidget(this, immediate);
        }

        public void DestroyMyself()
        {
            DestroyWidget(false);
        }

        public override void Destroy()
        {
            DestroyWidget(false);
        }

        /// <summary>
        /// A widget already in its layout was shown again through SetActive, which ran OnEnable.
        /// </summary>
        private void OnShown(bool added)
        {
            OnSinkWidget();
            if (added)
            {
                OnRefresh();
            }
        }
        #endregion

        #region overridables
        /// <summary>
        /// Fills the ids of the messages that refresh this widget.
        /// </summary>
        protected virtual void GetRegisterMsg(List<int> registerCmds)
        {
        }

        protected virtual void OnRefresh()
        {
        }

        /// <summary>
        /// Runs after the widget is sunk into a layout.
        /// </summary>
        protected virtual void OnSinkWidget()
        {
        }

        /// <summary>
        /// Runs after the widget is hidden by RiseWidget.
        /// </summary>
        protected virtual void OnRiseWidget()
        {
        }

        public override void Destroying()
        {
            base.Destroying();
            if (_widget == this)
            {
                _widget = null;
            }
            WidgetMgr.Forget(this);
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            if (_registerCmds != null)
            {
                for (int i = 0; i < _registerCmds.Count; i++)
                {
                    _registerChannel.RemoveRefresh(_registerCmds[i], OnRegisterMsg);
                }
                _registerCmds = null;
            }
            if (_widget == this)
            {
                _widget = null;
            }
        }
        #endregion

        private void OnRegisterMsg(MsgBody mb, int extId)
        {
            if (IsActive)
            {
                OnRefresh();
            }
        }
    }
}
