/*
 * Builds a two-level drop-down of team targets and reports the chosen playing id through a
 * callback. Init stores the prefab paths and the callback, then creates a no-target tab that
 * reports 0. It also adds one group per dungeon category whose playings are not bosses, with one
 * small tab per playing that reports its id. Small tabs are kept by playing id so SelectTab can
 * later open the matching group and select the entry.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Lannono.Base;
using Lannono.DataMgr;
using Lannono.Logic.Social;
using Lannono.UI.Base;
using Lannono.Proto.CS;
using Lannono.Proto.FM;
using UnityEngine;
using UnityEngine.UI;
using Wrapper = Lannono.DataMgr.Wrapper;
using Lannono.UI.Common;

namespace Lannono.UI.Social.Team
{
    public class PlayingTabs
    {
        private Action<int> _tabClick;
        private DropDownList _dropDownList;
        /// <summary>
        /// Maps a playing id to its small tab; filled by InitTab and read by SelectTab.
        /// </summary>
        private Dictionary<int, GameObject> _playings;
        private string _bigTabPath;
        private string _smallTabPath;

        public PlayingTabs()
        {
            _playings = new Dictionary<int, GameObject>();
        }

        /// <summary>
        /// Must be called before SelectTab, as it creates the drop-down and every tab.
        /// </summary>
        public void Init(GameObject content, Action<int> tabClick, string bigTabPath,string smallTabPath, float bigTabSpacing = 0)
        {
            _bigTabPath = bigTabPath;
            _smallTabPath = smallTabPath;
            _tabClick = tabClick;
            _dropDownList = new DropDownList(content, bigTabSpacing);
            InitTab();
        }

        private void InitTab()
        {
            GameObject bigTab1 = InitBigTab(Wrapper.Language.GetStr("ui_team_notarget"));
            bigTab1.GetComponent<Toggle>().onValueChanged.AddListener((bool isOn) => 
            {
                if (isOn)
                    _tabClick?.Invoke(0);
            });
            // Reads every public static field of PlayingCategory, which for an enum are its
            // members, and keeps only the two dungeon categories.
            FieldInfo[] playingCategorys = typeof(PlayingCategory).GetFields(BindingFlags.Public | BindingFlags.Static);
            foreach (var playingCategoryItem in playingCategorys)
            {
                PlayingCategory category = (PlayingCategory)playingCategoryItem.GetValue(null);
                if (category == PlayingCategory.DungeonNormal || category == PlayingCategory.DungeonSpecial)
                {
                    List<PlayingData> playings = Wrapper.PlayingHash.GetPlayings(category);
                    // A category is skipped when it has no playings or its first playing is a
                    // boss; only the first entry is checked.
                    if (playings.Count == 0 || playings[0].type == (int)PlayingType.Boss)
                        continue;
                    // Example: DungeonNormal looks up ui_playing_dungeonnormal.
                    GameObject bigtab = InitBigTab(Wrapper.Language.GetStr("ui_playing_" + category.ToString().ToLower()));
                    foreach (PlayingData item in playings)
                    {
                        // Dictionary.Add throws if the same playing id appears twice.
                        _playings.Add(item.id, InitSmallTab(Wrapper.Language.GetStr(item.name), bigtab, item.id));
                    }
                }
            }
        }

        private GameObject InitBigTab(string name)
        {
            GameObject tab = ResourceMgr.Instantiate(_bigTabPath);
            Utils.FindComponent<Text>(tab.transform, "Text").text = name;
            _dropDownList.AddBigTab(tab);
            return tab;
        }

        private GameObject InitSmallTab(string name, GameObject bigTab, int playingID)
        {
            GameObject tab = ResourceMgr.Instantiate(_smallTabPath);
            _dropDownList.AddSmallTab(bigTab, tab);
            tab.GetComponent<Toggle>().onValueChanged.AddListener((bool isOn) =>
            {
                if (isOn)
                    _tabClick?.Invoke(playingID);
            });
            Utils.FindComponent<Text>(tab.transform, "Text").text = name;
            return tab;
        }

        public void SelectTab(int playingID)
        {
            if (_playings.ContainsKey(playingID))
            {
                GameObject smallTab = _playings[playingID];
                GameObject bigTab = _dropDownList.GetBigTab(smallTab);
                // The group tab is turned on before the entry; an id with no small tab, such as 0,
                // changes nothing.
                bigTab.GetComponent<Toggle>().isOn = true;
                smallTab.GetComponent<Toggle>().isOn = true;
            }
        }
    }
}
