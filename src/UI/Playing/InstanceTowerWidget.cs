/*
 * Sky-tower target panel built on PlayingTargetWidget, with a leave button and a "next floor"
 * button. The next-floor button stays disabled until the tower-next event arrives. Clicking it
 * notifies the playing logic and destroys the panel. The countdown length comes from a misc
 * duration in seconds, and the finish event is ignored.
 */
using UnityEngine;
using Lannono.Base;
using Lannono.DataMgr.Wrapper;
using Lannono.Proto;
using Lannono.Proto.FM;
using Lannono.UI.Common;
using System;
using UnityEngine.UI;
using Lannono.UI.Base;

namespace Lannono.UI.Playing
{
    class InstanceTowerWidget : PlayingTargetWidget
    {
        private Button _button;
        private Text _text;
        private Button _toNext;
        /// <summary>
        /// Current floor number, derived in TowerNext.
        /// </summary>
        int skytower = 1;
        public override void Awake()
        {
            base.Awake();
            _toNext = Lannono.UI.Base.Utils.FindComponent<Button>(transform, "bg/toNext");
            _text = _toNext.transform.Find("text").GetComponent<Text>();
            _text.text = Language.GetStr("ui_playing_toNextFloor");
            _toNext.interactable = false;
            _button = Lannono.UI.Base.Utils.FindComponent<Button>(transform, "bg/leave");
            _button.transform.Find("text").GetComponent<Text>().text = Language.GetStr("ui_playing_leaveTower");
            Lannono.Base.EvtDispatcher.Register(EventDefine.ePlayingStartLoadTime, OnPlayingBegin);
            Lannono.Base.EvtDispatcher.Register(EventDefine.ePlayingTowerNext, OnPlayingTowerNext);
        }

        protected override DateTime GetTime()
        {
            int time = MiscHash.GetUnit("SkyTowerDuration").value;
            // SkyTowerDuration is in seconds: 120 gives an end time two minutes from now and a
            // countdown of 120.
            _overTime = DateTime.Now.AddMilliseconds(time * 1000);
            _countDown = time;
            return _overTime;
        }

        public void TowerNext(int num, PlayingData playingData)
        {
            int id = MiscHash.GetUnit("SkyTowerStartPlayingDataId").value;
            // Floors are counted from the configured first tower playing id: start id 5001 and
            // current id 5003 give floor 3.
            skytower = 1 + playingData.id - id;
        }

        private void OnPlayingTowerNext(object obj)
        {
            int time = MiscHash.GetUnit("SkyTowerWaitNextTime").value;
            _text.text = Language.GetStr("ui_playing_toNextFloor");
            _toNext.interactable = true;
            // The click sends the next-floor notification and removes this panel through the
            // hot-fix manager.
            _toNext.onClick.AddListener(() => {
                Helper.MainRole.Playing.OnPlayingTowerNextFloorNtf();
                WidgetHotFixMgr.Instance.Destroy(this.gameObject);
            });
        }

        /// <summary>
        /// Left empty so the base finish handling does not run on the tower panel.
        /// </summary>
        public override void OnPlayingFinish(object obj)
        {

        }

        public override void OnPlayingBegin(object obj)
        {
            base.OnPlayingBegin(obj);
        }

        /// <summary>
        /// Sends the next-floor request only on a positive answer.
        /// </summary>
        private void OnOk(bool isOk)
        {
            if (isOk)
            {
                Channel.Send((int)Game.PlayingTowerNextFloorReq);
            }
        }

        /// <summary>
        /// Removes the two subscriptions added in Awake, after the base cleanup.
        /// </summary>
        public override void OnDestroy()
        {
            base.OnDestroy();
            Lannono.Base.EvtDispatcher.Remove(EventDefine.ePlayingTowerNext, OnPlayingTowerNext);
            Lannono.Base.EvtDispatcher.Remove(EventDefine.ePlayingStartLoadTime, OnPlayingBegin);
        }
    }
}
