/*
 * Builds a scrollable two-level accordion list at runtime. The constructor turns a given object
 * into a masked vertical ScrollRect with generated content. AddBigTab adds header toggles, and
 * AddSmallTab puts entries into a per-header list placed right after its header. Headers share one
 * toggle group, and each header's entries share another. Heights are set by hand, because the
 * layout groups do not size children: each added tab grows its container, and each header click
 * recomputes the content height from the open list. Headers must be added before their entries.
 */
using Lannono.UI.Base;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Lannono.UI.Common
{
    public class DropDownList
    {
        /// <summary>
        /// Maps each header object to its state. Indexing it with a header not passed to AddBigTab
        /// throws KeyNotFoundException.
        /// </summary>
        private Dictionary<GameObject, BigTab> _list;
        /// <summary>
        /// Headers in the order they were added. GetBigTab(int) indexes this list, and its count
        /// drives the height in OnBigTabClick.
        /// </summary>
        private List<GameObject> _bigTab;

        private GameObject _dropDownListWidget;
        /// <summary>
        /// Generated scroll content that holds the headers and their entry lists.
        /// </summary>
        public GameObject _content;

        public DropDownList(GameObject dropDownListWidget,float bigTabSpacing = 0)
        {
            _dropDownListWidget = dropDownListWidget;
            // Existing components are reused and only missing ones are added, so the object may
            // come prepared or bare.
            var scrollRect = _dropDownListWidget.GetComponent<ScrollRect>();
            if (scrollRect == null) { scrollRect = _dropDownListWidget.AddComponent<ScrollRect>(); }
            scrollRect.horizontal = false;
            scrollRect.vertical = true;
            // A Mask needs a Graphic on the same object to clip with, so an Image is added if
            // missing. Setting showMaskGraphic to false keeps that Image invisible.
            if (_dropDownListWidget.GetComponent<Image>() == null)
            {
                _dropDownListWidget.AddComponent<Image>();
            }
            var mask = _dropDownListWidget.GetComponent<Mask>();
            if (mask == null) { mask = _dropDownListWidget.AddComponent<Mask>(); }
            mask.showMaskGraphic = false;

            _content = new GameObject("content");
            // This group makes the header toggles mutually exclusive; each BigTab links its header
            // toggle to it.
            _content.AddComponent<ToggleGroup>();
            // Adding a RectTransform to a new GameObject replaces its plain Transform, which gives
            // the content UI layout data.
            var contentRect = _content.AddComponent<RectTransform>();
            scrollRect.content = contentRect;
            Lannono.UI.Base.Utils.SetParent(_dropDownListWidget.transform, _content.transform);
            // Top-left anchors and pivot keep the top edge fixed, so a larger height extends the
            // list downward. The height starts at zero and grows as tabs are added.
            contentRect.anchorMax = Vector2.up;
            contentRect.anchorMin = Vector2.up;
            contentRect.pivot = Vector2.up;
            contentRect.anchoredPosition = Vector3.zero;
            contentRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 0);

            InitContent(_content, bigTabSpacing);

            _list = new Dictionary<GameObject, BigTab>();
            _bigTab = new List<GameObject>();
        }

        public void AddBigTab(GameObject bigTab,float smallTabspacing = 0)
        {
            // Adding the same header twice makes Dictionary.Add throw.
            _bigTab.Add(bigTab);
            var bigTabObj = new BigTab(bigTab, _content, OnBigTabClick,smallTabspacing);
            _list.Add(bigTab, bigTabObj);
        }
    
        /// <summary>
        /// Works like the other overload but names the child objects used as the closed, open and
        /// selected markers.
        /// </summary>
        public void AddBigTab(GameObject bigTab,string close,string open, string select = "", float smallTabspacing = 0)
        {
            _bigTab.Add(bigTab);
            var bigTabObj = new BigTab(bigTab, _content, OnBigTabClick,smallTabspacing,close, open, select);
            _list.Add(bigTab, bigTabObj);
        }

        /// <summary>
        /// The layout only stacks children top to bottom with the given spacing and never sizes
        /// them, so each add and each click sets heights explicitly.
        /// </summary>
        private static VerticalLayoutGroup InitContent(GameObject Content,float spacing = 0f)
        {
            var verticalLayoutGroup = Content.AddComponent<VerticalLayoutGroup>();
            verticalLayoutGroup.childAlignment = TextAnchor.UpperLeft;
            verticalLayoutGroup.spacing = spacing;
            verticalLayoutGroup.childControlHeight = false;
            verticalLayoutGroup.childControlWidth = false;
            verticalLayoutGroup.childForceExpandHeight = false;
            verticalLayoutGroup.childForceExpandWidth = false;
            return verticalLayoutGroup;
        }

        /// <summary>
        /// Returns headers by insertion order; an index out of range throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public GameObject GetBigTab(int index)
        {
            return _bigTab[index];
        }

        /// <summary>
        /// Searches all headers in turn for the one whose entry list holds smallTab, and returns
        /// null if none does.
        /// </summary>
        public GameObject GetBigTab(GameObject smallTab)
        {
            foreach (var obj in _list)
            {
                if(obj.Value.Contains(smallTab))
                {
                    return obj.Key;
                }
            }
            return null;
        }
  
        /// <summary>
        /// Destroys the header's entries and collapses its list to zero height. It also forgets the
        /// remembered selection, so a later header click does not re-notify a destroyed toggle.
        /// </summary>
        public void DestorySmallTab(GameObject bigTab)
        {
            Lannono.UI.Base.Utils.DestroyChilds(_list[bigTab].GetContent().transform);
            (_list[bigTab].GetContent().transform as RectTransform).SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 0);
            _list[bigTab].ResetCurSelectSmallTab();
        }

        /// <summary>
        /// The header must already be added, or the lookup throws.
        /// </summary>
        public void AddSmallTab(GameObject bigTab, GameObject smallTab)
        {
            _list[bigTab].AddSmallTab(smallTab);
        }

        /// <summary>
        /// Sets the content height to the open list's height plus the header height times the
        /// header count; spacing is not counted. For example, three headers 60 high with an open
        /// list 200 high give 380, and with the list collapsed they give 180.
        /// </summary>
        private void OnBigTabClick(GameObject big ,bool bigTabContentActive)
        {
            RectTransform content = _content.transform as RectTransform;
            float totalHeight = 0;

            //_list中某大tab下小tab的高度
            float subOpenHeight = (_list[big].GetContent().transform as RectTransform).rect.height;
            // A closing header adds no list height, even though its list RectTransform keeps its
            // size.
            if(!bigTabContentActive)
            {
                subOpenHeight = 0;
            }
            //所有大tab的高度，大tab高度需一致否则会出错
            float bigHeight = (big.transform as RectTransform).rect.height * _bigTab.Count;

            totalHeight = subOpenHeight + bigHeight;
            content.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, totalHeight);
        }

        /// <summary>
        /// Public entry to the same height recalculation, for callers that changed entries outside
        /// a header click.
        /// </summary>
        public void Renew(GameObject bigTab,bool bigTabContentActive = true)
        {
            OnBigTabClick(bigTab,bigTabContentActive);
        }

        /// <summary>
        /// State for one header: its toggle, its entry list object, its entries and the last entry
        /// selected.
        /// </summary>
        private class BigTab
        {
            private GameObject _bigTab;
            /// <summary>
            /// Holds the toggle state from the previous change event, to tell a repeated on-event
            /// from the first one.
            /// </summary>
            private bool _bigTabIsOn;
            private Transform _content;
            private List<GameObject> _smallTabs;
            private GameObject _smallTabContent;
            /// <summary>
            /// The last entry switched on. It is re-notified when the header turns on again, so its
            /// choice marker shows again.
            /// </summary>
            private Toggle _curSelectSmallTab;

            public void ResetCurSelectSmallTab()
            {
                _curSelectSmallTab = null;
            }

            /// <summary>
            /// Parents the header into the content, then creates its entry list as the next
            /// sibling, so the vertical layout places the list directly under the header.
            /// </summary>
            public BigTab(GameObject bigTab, GameObject content, Action<GameObject,bool> callBack, float smallTabspacing = 0,
                string close = "close",string open = "open",string select = "select")
            {
                _bigTab = bigTab;
                _content = content.transform;
                _smallTabs = new List<GameObject>();
                Lannono.UI.Base.Utils.SetParent(_content, bigTab.transform);

                _smallTabContent = new GameObject("bigTabList");
                // With allowSwitchOff false, clicking the selected entry again does not switch it
                // off.
                _smallTabContent.AddComponent<ToggleGroup>().allowSwitchOff = false;
                Lannono.UI.Base.Utils.SetParent(_content, _smallTabContent.transform);
                var contentRect = _smallTabContent.AddComponent<RectTransform>();
                // Bottom-left anchors with a top pivot; the height starts at zero and grows in
                // AddSmallTab.
                contentRect.anchorMax = Vector2.zero;
                contentRect.anchorMin = Vector2.zero;
                contentRect.pivot = Vector2.up;
                contentRect.anchoredPosition = Vector3.zero;
                contentRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 0);
                InitContent(_smallTabContent,smallTabspacing);

                var btn = bigTab.GetComponent<Toggle>();
                // The header joins the content's group, so turning one header on turns the
                // previous one off.
                btn.group = _content.GetComponent<ToggleGroup>();
                btn.onValueChanged.AddListener((isOn) =>
                {
                    // Markers are looked up on each change, and SetActive skips missing ones, so
                    // headers without them still work.
                    var closeObj = btn.transform.Find(close);
                    var openObj = btn.transform.Find(open);
                    var selectObj = btn.transform.Find(select);

                    // This reads the list state before it is flipped below, so the open marker
                    // shows only when this event opens the list.
                    SetActive(openObj, isOn && !_smallTabContent.activeSelf);

                    if (isOn)
                    {
                        SetActive(closeObj, !isOn);
                        bool isActive = _smallTabContent.activeSelf;
                        _smallTabContent.SetActive(!isActive);
                        callBack(bigTab, !isActive);
                        // Sends on to the remembered entry again, which restores its choice
                        // marker.
                        _curSelectSmallTab?.onValueChanged.Invoke(true);
                    }
                    else
                    {
                        // Switching a header off always hides its list.
                        SetActive(closeObj, !isOn);
                        _smallTabContent.SetActive(isOn);
                    }

                    // Shows only when the header was already on before this event, using the
                    // previous value stored on the next line.
                    SetActive(selectObj, isOn && _bigTabIsOn);

                    _bigTabIsOn = isOn;

                });

                // Lists start hidden, and the first on-event opens them.
                _smallTabContent.SetActive(false);

                // Grows the shared content by the header height plus the layout spacing; for
                // example, 60 + 10 adds 70 per header.
                RectTransform pContentRect = _content as RectTransform;
                RectTransform bigTabRect = bigTab.transform as RectTransform;
                float spacing = _content.GetComponent<VerticalLayoutGroup>().spacing;
                pContentRect.SetSizeWithCurrentAnchors(
                    RectTransform.Axis.Vertical,
                    pContentRect.rect.height + bigTabRect.rect.height + spacing);
            }

            /// <summary>
            /// The entry joins this header's toggle group. Its listener shows the child named
            /// choice while the entry is on and remembers the entry as current.
            /// </summary>
            public void AddSmallTab(GameObject smallTab)
            {
                _smallTabs.Add(smallTab);
                Lannono.UI.Base.Utils.SetParent(_smallTabContent.transform, smallTab.transform);
                var smallToggle = smallTab.GetComponent<Toggle>();
                smallToggle.group = _smallTabContent.GetComponent<ToggleGroup>();
                smallToggle.onValueChanged.AddListener((isOn) =>
                {
                    var choice = smallToggle.transform.Find("choice");
                    SetActive(choice, isOn);
                    if(isOn) { _curSelectSmallTab = smallToggle; }
                });

                // Grows the entry list by the entry height plus spacing; OnBigTabClick later reads
                // this height.
                RectTransform cContentRect = _smallTabContent.transform as RectTransform;
                float spacing = _smallTabContent.GetComponent<VerticalLayoutGroup>().spacing;
                RectTransform smallTabRect = smallTab.transform as RectTransform;
                cContentRect.SetSizeWithCurrentAnchors(
                    RectTransform.Axis.Vertical,
                    cContentRect.rect.height + smallTabRect.rect.height + spacing);
            }

            /// <summary>
            /// Tolerates null, because Transform.Find returns null for a missing marker name.
            /// </summary>
            private void SetActive(Transform obj, bool isActive)
            {
                if (obj != null)
                {
                    obj.gameObject.SetActive(isActive);
                }
            }

            public GameObject GetBigTab()
            {
                return _bigTab;
            }

            public GameObject GetContent()
            {
                return _smallTabContent;
            }

            public bool Contains(GameObject smallTab)
            {
                return _smallTabs.Contains(smallTab);
            }
        }
    }
}
