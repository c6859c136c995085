/*
 * Sets up a horizontal tab strip at runtime. The layout keeps each tab's own size, the toggle
 * group makes tabs exclusive, and the size fitter widens the content to fit the tabs so the scroll
 * view can scroll them.
 */
using UnityEngine.UI;
using UnityEngine;
using Lannono.UI.Base;

namespace Lannono.UI.Common
{
    public class LimitSizeTopTabWidget<T> : TabWidget<T> where T : LimitSizeTopTabWidget<T>, new()
    {
        public override void Awake()
        {
            Transform content = this.transform.Find("element/ScrollView/Content");
            var contentLayout = content.gameObject.AddComponent<HorizontalLayoutGroup>();
            contentLayout.childControlHeight = false;        //使用默认width大小
            contentLayout.childControlWidth = false;
            contentLayout.childForceExpandHeight = false;
            contentLayout.childForceExpandWidth = false;

            content.gameObject.AddComponent<ToggleGroup>();
            content.gameObject.AddComponent<ContentSizeFitter>().horizontalFit = ContentSizeFitter.FitMode.PreferredSize;
        }
    }
}
