/*
 * Looks up tradable items and equipment by localized name and keeps a short list of recent picks
 * in PlayerPrefs. Start wires the search button and fills the list from saved history; a search
 * replaces those rows with at most Max_Logs_Count matches. Each row is a copy of a hidden template
 * Text named after its data id. Clicking a row reads that name back, saves it to history,
 * dispatches SearchConfirm with the id and closes the widget. SearchLogs holds the history in
 * memory, most recent first, between loading and saving.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lannono.Base;
using Lannono.Proto.FM;
using UnityEngine;
using UnityEngine.UI;

namespace Lannono.UI.Trade
{


    public class SearchWidget : Base.Widget<SearchWidget>
    {
        private Transform _tfContent;
        private Button _search;
        private Button _close;
        private InputField _input;
        private Text _templateText;
        /// <summary>
        /// Caps both the stored history and the number of search results shown.
        /// </summary>
        private const int Max_Logs_Count = 10;
        private List<string> SearchLogs = new List<string>();

        public override void Awake()
        {
            _close = Base.Utils.FindComponent<Button>(transform, "btClose");
            _tfContent = Base.Utils.FindComponent<Transform>(transform, "ScrollView/Viewport/Content");
            _input = Base.Utils.FindComponent<InputField>(transform, "InputField");
            _search = Base.Utils.FindComponent<Button>(transform, "btnFind");
            _templateText = Base.Utils.FindComponent<Text>(transform, "ScrollView/Viewport/txtTemplate");
            var mask = Base.Utils.FindComponent<Image>(transform, "Mask").gameObject;
            // A Button is added to the mask at runtime, so clicking the mask closes the widget
            // just as the close button does.
            mask.AddComponent<Button>().onClick.AddListener(delegate () { OnClose(mask); });
            _close.onClick.AddListener(delegate () { DestroyMyself(); });
        }

        protected override void OnRefresh()
        {

        }

        private void GetSearchHistory()
        {
            Base.Utils.DestroyChilds(_tfContent);
            // History is one string of data ids joined by '|'. When no key is stored, GetString
            // returns an empty string, which splits into a single empty entry that the loop skips.
            var logsStr = PlayerPrefs.GetString("SearchHistory");
            var logs = logsStr.Split('|');

            foreach (var log in logs)
            {
                if (string.IsNullOrEmpty(log))
                    continue;
                int dataId = 0;
                // Entries that don't parse as an id, or whose id has no ItemHash row, are left out
                // of both the rows and SearchLogs, so the next save drops them.
                if (!int.TryParse(log, out dataId))
                    continue;
                ItemData data = DataMgr.Wrapper.ItemHash.GetUnit(dataId, false);
                if( data == null )
                {
                    continue;
                }
                SearchLogs.Add(log);

                // The copy is named with the data id so OnClickSearchItem can recover the id from
                // the name alone.
                var item = Instantiate(_templateText) as Text;
                item.name = log;
                item.text = DataMgr.Wrapper.Language.GetStr(data.name);
                Base.Utils.SetParent(_tfContent, item.transform);
                item.gameObject.SetActive(true);
                item.enabled = true;
                Base.Utils.GetGoButton(item.gameObject).onClick.AddListener(
                    () => { OnClickSearchItem(item.gameObject); });
            }
        }

        private void OnClose(GameObject go)
        {
            DestroyMyself();
        }

        private void OnClickSearchItem(GameObject go)
        {
            if (go == null)
                return;

            // The row is looked up again by path under Content using its name. If it isn't found,
            // the widget just closes.
            var txt = Base.Utils.FindComponent<Text>(transform, "ScrollView/Viewport/Content/" + go.name);
            
            if (txt != null)
            {
                int dataId = 0;
                if (int.TryParse(txt.name, out dataId))
                {
                    // History is saved before the event is dispatched, and DestroyMyself runs
                    // after either branch.
                    SetSearchHistory(txt.name);
                    EvtDispatcher.Dispatch((int)GameEvt.SearchConfirm, dataId);
                }
                else
                {
                    UI.Common.PromptBoxMgr.Open(DataMgr.Wrapper.Language.GetStr("ui_buy_text_nofounditem"));
                }
            }

            DestroyMyself();
        }

        private void SetSearchHistory(string szValue)
        {
            if (string.IsNullOrEmpty(szValue))
                return;

            // Removing the value first keeps each id only once and moves a repeated pick to the
            // front; for [5, 7, 9], a click on 7 gives [7, 5, 9]. Only the first Max_Logs_Count
            // entries are written to PlayerPrefs.
            SearchLogs.Remove(szValue);
            SearchLogs.Insert(0, szValue);
            var logs = SearchLogs.Take(Max_Logs_Count).ToArray();
            PlayerPrefs.SetString("SearchHistory", string.Join("|", logs));
        }

        public override void Start()
        {
            base.Start();
            // History is loaded here, after Awake has found the template and the content root it
            // uses.
            _search.onClick.AddListener(OnClickSearch);
            GetSearchHistory();
        }

        private void OnClickSearch()
        {
            // Rows are cleared before the empty-input check, so an empty search leaves the list
            // blank as well as showing the prompt.
            Base.Utils.DestroyChilds(_tfContent);
            string szSearch = _input.text;
            if (string.IsNullOrEmpty(szSearch))
            {
                UI.Common.PromptBoxMgr.Open(DataMgr.Wrapper.Language.GetStr("ui_buy_text_inputsearchname"));
                return;
            }

            // Matching is a case-sensitive ordinal substring test on the localized name, and only
            // entries with can_trade set are kept.
            var searchList =
                DataMgr.Wrapper.ItemHash.GetUnits()
                    .Where(i => i.can_trade && DataMgr.Wrapper.Language.GetStr(i.name).Contains(szSearch))
                    .Select(i => new SearchRes {name = DataMgr.Wrapper.Language.GetStr(i.name), data_id = i.id});
            // Union drops duplicates using SearchRes field equality, so an item and an equipment
            // entry merge only when both name and id match. Items keep their place ahead of
            // equipment.
            searchList= searchList.Union(
                DataMgr.Wrapper.EquipHash.GetUnits()
                    .Where(i => i.can_trade && DataMgr.Wrapper.Language.GetStr(i.name).Contains(szSearch))
                    .Select(i => new SearchRes {name = DataMgr.Wrapper.Language.GetStr(i.name), data_id = i.id}));
            // The deferred query runs here and stops after Max_Logs_Count hits.
            foreach (var A in searchList.Take(Max_Logs_Count))
            {
                var item = Instantiate(_templateText) as Text;
                item.name = A.data_id.ToString();
                item.text = A.name;
                Base.Utils.SetParent(_tfContent, item.transform);
                item.gameObject.SetActive(true);
                item.enabled = true;
                Base.Utils.GetGoButton(item.gameObject).onClick.AddListener(() => { OnClickSearchItem(item.gameObject); });
            }
           
            if (_tfContent.childCount == 0)
            {
                UI.Common.PromptBoxMgr.Open(DataMgr.Wrapper.Language.GetStr("ui_buy_text_nofounditem"));
            }
        }

        /// <summary>
        /// As a struct, its default equality compares name and data_id, which is what Union relies
        /// on.
        /// </summary>
        private struct SearchRes
        {
            public string name;
            public int data_id;
        }
    }
}
