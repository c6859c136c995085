/*
 * Extends the dungeon widget for the Active playing tag with an extra tab that shows a 3D tower
 * panel. InitTab adds the tab. The first time its toggle fires, it builds the Towers prefab and
 * binds each tower-tagged PlayingData to a child slot through InstanceTower; later toggles only
 * swap the tower panel and the normal model panel. Turning the tab on, or picking a tower, sets
 * _curPlay and calls ShowTower, which redraws the base title, description, awards, open time and
 * background.
 */
using System.Collections.Generic;
using Lannono.Base;
using Lannono.Proto.FM;
using Lannono.UI.Base;
using UnityEngine;
using UnityEngine.UI;
using Lannono.DataMgr.Wrapper;

namespace Lannono.UI.Playing.Instance
{
    public class ActivityTowerWidget : DungeonWidget<ActivityTowerWidget>
    {
        private Transform _tower;
        private GameObject _lights;

        private List<InstanceTower> _instanceTower = new List<InstanceTower>();

        public override void Awake()
        {
            // This is assigned before base.Awake, so anything base.Awake reads from _playingType
            // already sees Active.
            _playingType = DataMgr.PlayingTag.Active;
            base.Awake();
        }

        protected override void InitTab()
        {
            base.InitTab();
            //防止用channgePlaying里面的方法引起死循环
            int playingId = DataMgr.Wrapper.MiscHash.GetUnit("SkyTowerStartPlayingDataId").value;
            // The start PlayingData is read once here and captured by the toggle handler, so each
            // time the tab turns on it reselects this playing.
            PlayingData playingData = DataMgr.Wrapper.PlayingHash.GetUnit(playingId);

            Transform tf = transform.Find("bg/element/ScrollView/Content");
            ToggleGroup toggleGroup = tf.GetComponent<ToggleGroup>();
            GameObject go = ResourceMgr.Instantiate("Prefabs/UI/Playing/Instance/DungeonWidgetTab");
            Utils.FindComponent<Text>(go.transform, "Text").text = Language.GetStr("ui_playing_skyTower");
            Utils.SetParent(tf, go.transform);
            Toggle toggle = go.GetComponent<Toggle>();
            toggle.group = toggleGroup;
            // On the first call the tower prefab is created and the model panel is hidden whatever
            // isOn is; later calls show the tower and lights and hide the model panel, or the
            // reverse.
            toggle.onValueChanged.AddListener(isOn =>
            {
                _model.Find("modelpanel").gameObject.SetActive(false);
                if (_tower == null)
                {
                    GameObject gameObject = ResourceMgr.Instantiate("Prefabs/UI/Playing/Instance/Towers");
                    _tower = gameObject.transform.Find("modelPanel");
                    _lights = gameObject.transform.Find("Lights").gameObject;
                    Utils.SetParent(_model.transform, gameObject.transform);
                    List<PlayingData> playingDataTag =
                        DataMgr.Wrapper.PlayingHash.GetTagPlayings(DataMgr.PlayingTag.Tower);
                    for (int index = 0; index < playingDataTag.Count; index++)
                    {
                        // Index 0 fills child 0 and indexes 1 to 9 get no slot. From index 10 on,
                        // index n uses child n-9; for example, index 12 fills child 3.
                        if (index == 0)
                        {
                            SetTower(playingDataTag, index, index);
                        }
                        else if(index>9)
                        {
                            SetTower(playingDataTag, index, index-9);
                        }
                    }
                }
                else
                {
                    _tower.gameObject.SetActive(isOn);
                    _model.Find("modelpanel").gameObject.SetActive(!isOn);
                    _lights.SetActive(isOn);
                }

                if (isOn)
                {
                    _curPlay = playingData;
                    ShowTower();
                }

                toggle.transform.Find("choice").gameObject.SetActive(isOn);
            });
        }

        private void SetTower(List<PlayingData> towers,int index1,int index2)
        {
            InstanceTower instanceTower = new InstanceTower();
            // InitTowerDesc is handed to InstanceTower as the callback that makes the given
            // PlayingData current and redraws the panel.
            instanceTower.InitTower(towers[index1], _tower.GetChild(index2).gameObject, InitTowerDesc);
            _tower.GetChild(index2).transform.Find("Text").GetComponent<Text>().text =
                towers[index1].name.ToString();
            _instanceTower.Add(instanceTower);
        }

        private void InitTowerDesc(PlayingData playingData)
        {
            _curPlay = playingData;
            ShowTower();
        }

        private void ShowTower()
        {
            ShowTitle();
            ShowDesc();
            ShowAwardList();
            SetOpenTime();
            _modelbg.sprite = ResourceMgr.LoadSprite("Playing/Background/" + _curPlay.bg);
        }
    }
}
