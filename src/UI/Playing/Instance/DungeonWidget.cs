/*
 * Generic base for dungeon tab pages. A subclass sets _playingType, and InitTab lists the playings
 * with that tag: when there are none only the unopen marker shows, otherwise the model and start
 * button show. One toggle per playing is created in the content's ToggleGroup, and turning one on
 * sets _curPlay and calls ShowPlaying. The first toggle is switched on so the first playing is
 * selected when the page opens.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Lannono.Base;
using Lannono.DataMgr;
using Lannono.DataMgr.Wrapper;
using Lannono.Logic.Culture;
using Lannono.Logic.Playing;
using Lannono.Logic.Target;
using Lannono.Net;
using Lannono.Proto;
using Lannono.Proto.CS;
using Lannono.Proto.Com;
using Lannono.Proto.FM;
using Lannono.UI.Base;
using Lannono.UI.Common;
using Lannono.UI.Culture.Item;
using Lannono.UI.Fight;
using Lannono.UI.Playing.Instance;
using Lannono.UI.Login;
using Lannono.UI.Scene;
using Lannono.View.Fight;
using Lannono.UI.Playing;

namespace Lannono.UI.Playing.Instance
{
    public class DungeonWidget<T> : PlayingTabWidget<T> where T : DungeonWidget<T>, new()
    {
        /// <summary>
        /// Tag used to pick this page's playings; set by subclasses, for example in Awake before
        /// base.Awake.
        /// </summary>
        protected PlayingTag _playingType;

        protected override void InitTab()
        {
            List<PlayingData> playings = PlayingHash.GetTagPlayings(_playingType);

            _unopen.gameObject.SetActive(playings.Count == 0);
            _model.gameObject.SetActive(playings.Count != 0);
            _start.gameObject.SetActive(playings.Count != 0);

            Transform content = transform.Find("bg/element/ScrollView/Content");
            // Sharing one ToggleGroup keeps at most one tab on at a time.
            ToggleGroup group = content.GetComponent<ToggleGroup>();
            var isFirst = true;
            foreach (PlayingData item in playings)
            {
                GameObject dropdownInstance = ResourceMgr.Instantiate("Prefabs/UI/Playing/Instance/DungeonWidgetTab");
                Utils.SetParent(content, dropdownInstance.transform);

                Toggle tab = dropdownInstance.GetComponent<Toggle>();
                tab.group = group;
                // Each tab's listener captures its own item from this foreach, so every tab
                // selects its own playing.
                tab.onValueChanged.AddListener(delegate (bool isOn)
                {
                    if (isOn)
                    {
                        _curPlay = item;
                        ShowPlaying();
                    }
                    // The choice marker follows the toggle both ways; when the group turns a tab
                    // off, its listener runs with false and hides the marker.
                    tab.transform.Find("choice").gameObject.SetActive(isOn);
                });
                Utils.FindComponent<Text>(dropdownInstance.transform, "Text").text = Language.GetStr(item.name);

                if (isFirst)
                {
                    isFirst = false;
                    // Setting isOn after the listener is attached fires it, so the first playing
                    // becomes _curPlay and is shown.
                    tab.isOn = true;
                }
            }
        }

    }
}
