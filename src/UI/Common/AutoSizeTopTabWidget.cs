/*
 * Turns the tab strip's "element/ScrollView/Content" into a horizontal layout that controls and
 * force-expands child width and height, so tabs stretch to fill it, and adds a ToggleGroup there;
 * base.Awake is not called.
 */
using UnityEngine;
using UnityEngine.UI;
using Lannono.UI.Base;

namespace Lannono.UI.Common
{
    public class AutoSizeTopTabWidget<T> : TabWidget<T> where T : AutoSizeTopTabWidget<T> ,new ()
    {
        public override void Awake()
        {
            Transform content = transform.Find("element/ScrollView/Content");
            HorizontalLayoutGroup layout = content.gameObject.AddComponent<HorizontalLayoutGroup>();
            layout.childControlHeight = true;
            layout.childControlWidth = true;
            layout.childForceExpandHeight = true;
            layout.childForceExpandWidth = true;
            content.gameObject.AddComponent<ToggleGroup>();
        }
    }
}
