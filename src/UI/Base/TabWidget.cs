/*
 * Builds a row of toggle tabs from titles supplied by a subclass and shows a per-tab set of
 * widgets. Start instantiates one tab prefab per title under a ToggleGroup and hooks each toggle
 * so that selecting it swaps its "nochoice"/"choice" visuals and calls OnTabChange. OnTabChange
 * asks the subclass for a tab's widgets only the first time that index is selected, caches them in
 * _tabWidgets, then calls Sink on the selected tab's widgets and Rise on every other cached tab's
 * widgets. SetTabIdx must run before Start to pick the initially selected tab. MajorTabWidget
 * repeats OnTabChange for the current tab whenever the layout-focus event arrives while it is
 * active.
 */
using Lannono;
using Lannono.Base;
using Lannono.View;
using System;
using System.Collections.Generic;
using Lannono.DataMgr;
using Lannono.DataMgr.Wrapper;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Lannono.UI.Base
{
    public class TabWidget<T> : Widget<T> where T : TabWidget<T>, new()
    {
        #region tab
        /// <summary>
        /// Widgets per tab index, filled lazily by OnTabChange; the shown code never removes an
        /// entry, so each tab's list is built at most once.
        /// </summary>
        private Dictionary<int, List<MonoBehaviourEx>> _tabWidgets = new Dictionary<int, List<MonoBehaviourEx>>();

        /// <summary>
        /// Selected tab index; read by Start to choose the initial toggle, then overwritten by
        /// OnTabChange on each selection.
        /// </summary>
        protected int _tabIdx;
        protected List<GameObject> _tabs = new List<GameObject>();
        public Transform _content;
        protected string _itemPath;
        /// <summary>
        /// A non-empty return is a language key whose localized string is used as a format pattern
        /// with the title as argument {0}; an empty string leaves the plain title.
        /// </summary>
        protected virtual string SetItemNochoiceTextColor()
        {
            return string.Empty;
        }

        protected virtual string SetItemChoiceTextColor()
        {
            return string.Empty;
        }

        protected virtual string GetItemPath()
        {
            return "Prefabs/UI/Common/DefaultTab";
        }

        protected virtual Transform GetContent()
        {
            return transform.Find("element/ScrollView/Content");
        }

        /// <summary>
        /// Font size applied to every title label that Start finds in a tab prefab.
        /// </summary>
        protected int _itemTitleSize = 22;

        public override void Start()
        {
            base.Start();
            _itemPath = this.GetItemPath();
            _content = this.GetContent();
            List<string> titles = new List<string>();
            OnGetTitles(titles);
            // Titles keep their list order, so title i becomes tab index i and the toggle at
            // _tabs[i].
            for (int i = 0; i < titles.Count; ++i)
            {
                var itemObj = ResourceMgr.Instantiate(_itemPath);
                Utils.SetParent(_content, itemObj.transform);
                var titleNode = itemObj.transform.Find("Text");
                // Each label node is optional; a prefab may have any mix of "Text",
                // "nochoice/Text" and "choice/Text", and missing ones are skipped.
                if (titleNode != null)
                {
                    var text = titleNode.GetComponent<Text>();
                    text.text = titles[i];
                    text.fontSize = _itemTitleSize;
                }
                titleNode = itemObj.transform.Find("nochoice/Text");
                if (titleNode != null)
                {
                    var text = titleNode.GetComponent<Text>();
                    text.text = titles[i];
                    text.fontSize = _itemTitleSize;
                    if (!String.IsNullOrEmpty(SetItemNochoiceTextColor()))
                    {
                        text.text = string.Format(DataMgr.Wrapper.Language.GetStr(this.SetItemNochoiceTextColor()),
                            text.text);
                    }
                }

                titleNode = itemObj.transform.Find("choice/Text");
                if (titleNode != null)
                {
                    var text = titleNode.GetComponent<Text>();
                    text.text = titles[i];
                    text.fontSize = _itemTitleSize;
                    if (!String.IsNullOrEmpty(SetItemChoiceTextColor()))
                    {
                        text.text = string.Format(DataMgr.Wrapper.Language.GetStr(this.SetItemChoiceTextColor()),
                            text.text);
                    }
                }

                var toggle = itemObj.GetComponent<Toggle>();
                toggle.group = _content.GetComponent<ToggleGroup>();
                // Copied per iteration because the lambda would otherwise capture the single
                // shared loop variable and see its final value.
                int cacheIdx = i;
                _tabs.Add(itemObj);
                // isOn is set before the listener is attached, so this initial selection fires no
                // callback; that is why OnTabChange is called explicitly after the loop.
                toggle.isOn = (_tabIdx == i);
                toggle.onValueChanged.AddListener(delegate (bool isOn)
                {
                    var noChoice = toggle.transform.Find("nochoice");
                    if (noChoice != null)
                    {
                        noChoice.gameObject.SetActive(!isOn);
                    }
                    var choice = toggle.transform.Find("choice");
                    if (choice != null)
                    {
                        choice.gameObject.SetActive(isOn);
                    }
                    this.OnTabChange(isOn, cacheIdx);
                });
            }
            // Runs even when OnGetTitles supplied no titles, so the subclass is still asked for
            // widgets of _tabIdx.
            OnTabChange(true, _tabIdx);
        }

        /// <summary>
        /// Out-of-range indexes are ignored; turning a toggle on goes through its listener, so
        /// OnTabChange runs only if that toggle was not already on.
        /// </summary>
        public void ChangeTabToggle(int idx)
        {
            if(idx >= 0 && idx < _tabs.Count)
            {
                Toggle tg = _tabs[idx].GetComponent<Toggle>();
                tg.isOn = true;
            }
        }

        /// <summary>
        /// Called after Start, this changes the index used by OnSinkWidget, OnRiseWidget and the
        /// refocus handler without moving any toggle.
        /// </summary>
        public void SetTabIdx(TabIdx idx)
        {
            _tabIdx = (int)idx;
        }

        protected virtual void OnGetTitles(List<String> titles)
        {
            return;
        }

        /// <summary>
        /// Receives the index cast to TabIdx and should add that tab's widgets to the list; the
        /// result is cached, so this runs once per index.
        /// </summary>
        protected virtual void OnTabWidgets(TabIdx tabIdx, List<MonoBehaviourEx> widgets)
        {
            return;
        }

        /// <summary>
        /// Only the currently selected tab's widgets are forwarded the sink; other tabs are left as
        /// they are.
        /// </summary>
        protected override void OnSinkWidget()
        {
            foreach (var tabPair in _tabWidgets)
            {
                if (tabPair.Key == _tabIdx)
                {
                    foreach (var tabWidget in tabPair.Value)
                    {
                        tabWidget.Sink();
                    }
                }
            }
        }

        protected override void OnRiseWidget()
        {
            foreach (var tabPair in _tabWidgets)
            {
                if (tabPair.Key == _tabIdx)
                {
                    foreach (var tabWidget in tabPair.Value)
                    {
                        tabWidget.Rise();
                    }
                }
            }
        }

        private void SetGroundSprite(Toggle toggle, string nodeName, string imagePath)
        {
            var groundImg = toggle.transform.Find(nodeName).GetComponent<Image>();
            groundImg.sprite = ResourceMgr.LoadSprite(imagePath);
            groundImg.SetNativeSize();
        }

        protected virtual void OnTabChange(bool isOn, int tabIdx)
        {
            // A ToggleGroup switch fires false on the old toggle and true on the new one; only the
            // true call does any work.
            if (!isOn)
            {
                return;
            }

            _tabIdx = tabIdx;
            if (!_tabWidgets.ContainsKey(tabIdx))
            {
                var widgets = new List<MonoBehaviourEx>();
                OnTabWidgets((TabIdx)tabIdx, widgets);
                _tabWidgets.Add(tabIdx, widgets);
            }
            // Example: tabs 0 and 2 cached and 2 selected gives Sink on tab 2's widgets and Rise
            // on tab 0's.
            foreach (var tabPair in _tabWidgets)
            {
                if (tabPair.Key == tabIdx)
                {
                    foreach (var tabWidget in tabPair.Value)
                    {
                        tabWidget.Sink();
                    }
                }
                else
                {
                    foreach (var tabWidget in tabPair.Value)
                    {
                        tabWidget.Rise();
                    }
                }
            }
        }

        private void InvokeWidgetMethod(HotFixBase widget, string name, object[] args)
        {
            System.Reflection.MethodInfo method_ = widget.GetType().GetMethod(name);
            method_.Invoke(widget, args);
        }
        #endregion
    }

    public class MajorTabWidget<T> : TabWidget<T> where T : TabWidget<T>, new()
    {
        public override void Start()
        {
            base.Start();
            // Registered here and removed in OnDestroy, so the handler lives only as long as this
            // widget.
            EvtDispatcher.Register((int)EEvtID.LayOutGetFocus, OnLayOutGetFocus);
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            EvtDispatcher.Remove((int)EEvtID.LayOutGetFocus, OnLayOutGetFocus);
        }

        private void OnLayOutGetFocus(object param)
        {
            // Inactive widgets ignore the event; an active one reapplies Sink/Rise for its current
            // tab.
            if(IsActive)
            {
                OnTabChange(true, _tabIdx);
            }
        }
    }
}
