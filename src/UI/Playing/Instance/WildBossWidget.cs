/*
 * Shows world-boss entries as a two-level list, with a tab per scene and its boss playings
 * beneath, and counts down the selected boss's remaining time. InitTab groups the playings by
 * scene and builds the toggles. Choosing an entry sets _curPlay, refreshes the base display and
 * requests that boss's state. The reply arrives through the PlayingBoss event in GetOverTime. It
 * stores the seconds left for each playing id and, for the current entry, starts the countdown
 * that Update lowers once a second and SetOpenTime prints.
 */
using Lannono.Base;
using Lannono.DataMgr;
using Lannono.Logic;
using Lannono.Proto.CS;
using Lannono.Proto.FM;
using Lannono.UI.Base;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Wrapper = Lannono.DataMgr.Wrapper;

namespace Lannono.UI.Playing.Instance
{
    public class WildBossWidget : DungeonWidget<WildBossWidget>
    {
        /// <summary>
        /// Seconds accumulated since the countdown last dropped.
        /// </summary>
        private float _timer = 0;
        /// <summary>
        /// Seconds left for the selected boss; at 0 or below, the no-kill text is shown instead.
        /// </summary>
        private int _over;
        private TimeSpan span;
        /// <summary>
        /// Seconds left for each playing id, taken from the latest reply for that id.
        /// </summary>
        private Dictionary<int, int> _bossDic = new Dictionary<int, int>();
        /// <summary>
        /// These fields are set before base.Awake, so they already hold this widget's values when
        /// it runs. The layout changes after it hide the description and move the award list up
        /// while making it taller.
        /// </summary>
        public override void Awake()
        {
            _over = 0;
            _playingType = PlayingTag.PlayingBoss;
            GridLayoutGroup grid = Utils.FindComponent<GridLayoutGroup>(transform, "bg/element/ScrollView/Content");
            grid.cellSize = new Vector2(260, 50);
            grid.spacing = Vector2.up * 10;
            _awardCol = 3;
            _timer = 0;
            EvtDispatcher.Register((ushort)EvtCommand.PlayingBoss, GetOverTime, 0);
            base.Awake();
            this._desc.gameObject.SetActive(false);
            this._awardList.transform.localPosition += Vector3.up * 160;
            Utils.RectTransform(this._awardList.Find("awardlist")).sizeDelta += Vector2.up * 150;
            WidgetHotFixMgr.Instance.AddToUpdate(this);
        }
        /// <summary>
        /// Groups playings by scene id and skips any whose scene is missing. _goDic holds each
        /// scene's child toggles and is captured by the tab listeners below.
        /// </summary>
        protected override void InitTab()
        {
            List<PlayingData> allPlayings = Wrapper.PlayingHash.GetTagPlayings(this._playingType);
            Dictionary<int, List<PlayingData>> tagPlayings = new Dictionary<int, List<PlayingData>>();
            Dictionary<int, List<GameObject>> _goDic = new Dictionary<int, List<GameObject>>();
            SceneData temp = null;
            foreach (PlayingData playingData in allPlayings)
            {
                temp = Wrapper.SceneHash.GetUnit(playingData.scene_id);
                if (temp == null)
                {
                    continue;
                }
                if (!tagPlayings.ContainsKey(temp.id))
                {
                    tagPlayings.Add(temp.id, new List<PlayingData>());
                    _goDic.Add(temp.id, new List<GameObject>());
                }
                tagPlayings[temp.id].Add(playingData);
            }
            // With no scenes, only the unopened marker is shown and no tabs are built.
            bool isEmpty = tagPlayings.Keys.Count == 0;
            _unopen.gameObject.SetActive(isEmpty);
            _model.gameObject.SetActive(!isEmpty);
            _start.gameObject.SetActive(!isEmpty);
            if (isEmpty)
            {
                Debug.Log("没有场景数据");
                return;
            }
            GameObject prefab = transform.Find("bg/element/ScrollView/item1").gameObject;
            GameObject prefab1 = transform.Find("bg/element/ScrollView/item2").gameObject;
            Transform tabContent = transform.Find("bg/element/ScrollView/Content");
            ToggleGroup tg = tabContent.GetComponent<ToggleGroup>();
            // allowSwitchOff lets every scene tab be closed at once.
            tg.allowSwitchOff = true;
            bool isFirst = true;
            foreach (int sceneId in tagPlayings.Keys)
            {
                string sceneName = Wrapper.SceneHash.GetUnit(sceneId).show_name;
                Toggle tab = CreateItem(prefab, tabContent, tg, sceneName);
                ToggleGroup itemGroup = tab.gameObject.GetComponent<ToggleGroup>();
                // Opening a scene tab shows its children and turns on only the first one. Closing
                // the tab hides all of them and turns them off.
                tab.onValueChanged.AddListener(delegate (bool isOn) {
                    for (int i = 0; i < _goDic[sceneId].Count; i++)
                    {
                        _goDic[sceneId][i].SetActive(isOn);
                        _goDic[sceneId][i].transform.GetComponent<Toggle>().isOn = i == 0 ? isOn : false;
                    }
                    tab.transform.Find("imgBg/imgTagUp").gameObject.SetActive(isOn);
                });
                tab.gameObject.SetActive(true);
                foreach (PlayingData data in tagPlayings[sceneId])
                {
                    PlayingData item = data;
                    sceneName = Wrapper.Language.GetStr(item.name);
                    Toggle child = CreateItem(prefab1, tabContent, itemGroup, sceneName);
                    _goDic[sceneId].Add(child.gameObject);
                    child.onValueChanged.AddListener(delegate (bool isOn) {
                        if (isOn)
                        {
                            _curPlay = item;
                            ShowPlaying();
                            MainRole.Playing.PlayingBossReq(_curPlay.id);
                        }
                        child.transform.Find("choose").gameObject.SetActive(isOn);
                    });

                    // Only the first entry of the first scene is turned on here. Its listener runs
                    // at once, selecting it and sending the request. It is then hidden, like every
                    // child, until its scene tab opens.
                    if (isFirst)
                    {
                        child.isOn = true;
                        isFirst = false;
                    }
                    child.gameObject.SetActive(false);
                }
            }
        }
        private Toggle CreateItem(GameObject prefab, Transform content, ToggleGroup tg, string name)
        {
            GameObject go = Instantiate(prefab) as GameObject;
            Utils.SetParent(content, go.transform);
            Toggle tab = go.GetComponent<Toggle>();
            tab.group = tg;
            Utils.FindComponent<Text>(go.transform, "Text").text = Wrapper.Language.GetStr(name);
            return tab;
        }
        protected override void ShowPlaying()
        {
            base.ShowPlaying();
            if (this._recommendLv != null)
            {
                this._recommendLv.text = this._recommendLv.text.Replace(Wrapper.Language.GetStr("ui_playing_minlevel"), Wrapper.Language.GetStr("ui_playing_recommendlevel"));
            }
        }
        protected override void SetOpenTime()
        {
            if (_over > 0)
            {                
                // Formats the seconds as hh:mm:ss; for example, 3725 gives 01:02:05.
                span = new TimeSpan(0,0,_over);
                var time = span.ToString();
                _openTime.text = time;
            }
            else
            {
                _openTime.text = Wrapper.Language.GetStr("ui_playing_nokill");
            }
        }
        private void GetOverTime(object obj)
        {
            PlayingBossRes bossRes = (PlayingBossRes)obj;
            // Expiry is in milliseconds, so 90000 stores 90 seconds. Every reply is stored, but
            // only one matching _curPlay updates the display.
            _bossDic[bossRes.id] = Mathf.CeilToInt(bossRes.expiry / 1000);
            int over;
            if (_bossDic.TryGetValue(_curPlay.id, out over))
            {
                _over = over;
                SetOpenTime();
            }
        }
        public override void Update()
        {
            if (_over > 0)
            {
                // Drops _over by one once a full second has built up. Resetting _timer to 0
                // discards any extra fraction.
                _timer += Time.deltaTime;
                if (_timer >= 1)
                {
                    _over--;
                    SetOpenTime();
                    _timer = 0;
                }
            }
        }
        public override void OnDestroy()
        {
            base.OnDestroy();
            // Undoes the registration made in Awake, using the same command, handler and argument.
            EvtDispatcher.Remove((ushort)EvtCommand.PlayingBoss, GetOverTime, 0);
        }
    }
}
