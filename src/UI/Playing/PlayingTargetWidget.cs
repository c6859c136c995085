/*
 * Shows the current playing's title, its kill target, a remaining-time countdown and a leave
 * button. Awake wires the texts and may reparent the widget under ButtonWidget. It also starts a
 * 1000 ms timer that calls Update, and registers for the playing finish, leave and begin events,
 * which OnDestroy removes again. Init fills the texts and, through GetTime, sets both the deadline
 * _overTime and the tick budget _countDown; Update then formats the time left on each tick while
 * budget remains. Subclasses override Init, GetTime and the event handlers.
 */
using System;
using System.Collections.Generic;
using Lannono.Base;
using Lannono.Proto.FM;
using Lannono.UI.Base;
using Lannono.UI.Scene;
using UnityEngine;
using UnityEngine.UI;
using Lannono.DataMgr.Wrapper;

namespace Lannono.UI.Playing
{
    public class PlayingTargetWidget : Widget<PlayingTargetWidget>
    {
        private Image _bg;
        private Text _title;
        private Text _content;
        private Text _time;
        public DateTime _overTime;
        private Button _button;
        private Timer _timer;
        /// <summary>
        /// Number of ticks still to display. GetTime sets it from the action delay, and Update
        /// decrements it, writing no more time once it falls below zero.
        /// </summary>
        public int _countDown;

        public override void Awake()
        {
            _bg = Utils.FindComponent<Image>(transform, "bg");
            _title = Utils.FindComponent<Text>(transform, "bg/title");
            Text content = Utils.FindComponent<Text>(transform, "bg/content");
            content.text = Language.GetStr("ui_playing_passtarget") + "：";
            _content = Utils.FindComponent<Text>(content.transform, "text");
            Text time = Utils.FindComponent<Text>(transform, "bg/time");
            time.text = Language.GetStr("ui_playing_remainingtime") + "：";
            _time = Utils.FindComponent<Text>(time.transform, "text");
            _button = Utils.FindComponent<Button>(transform, "bg/leave");
            Utils.FindComponent<Text>(_button.transform, "text").text = Language.GetStr("ui_playing_leave");
            ButtonWidget buttonWidget = ButtonWidget.GetWidget();
            if (buttonWidget != null)
            {
                // Utils.SetParent takes the parent first, so this widget becomes a child of the
                // ButtonWidget, and its rect is then reset.
                Utils.SetParent(buttonWidget.transform, transform);
                Utils.ResetRectTransform(this);
            }

            _timer = Helper.TimerHeap.CreateTimer(1000, Update, null, true);
            Lannono.Base.EvtDispatcher.Register((int)Logic.EvtType.PlayingFinish, OnPlayingFinish);
            Lannono.Base.EvtDispatcher.Register((int)Logic.EvtType.PlayingLeave, OnPlayingLeave);
            Lannono.Base.EvtDispatcher.Register((int)Logic.EvtType.PlayingBegin, OnPlayingBegin);
        }

        public override void Start()
        {
            base.Start();
            _button.onClick.AddListener(() =>
            {
                // Leaving is allowed only while the main role's IsBattle is 0; otherwise an error
                // tip is dispatched and the panel stays open.
                if (Lannono.Base.SingletonBehaviour<Lannono.View.Fight.Scene>.Instance.MainRole.IsBattle == 0)
                {
                    MainRole.Playing.OnPlayingLeaveReq();
                    _button.interactable = false;
                    _timer.DeleteTag = true;
                    Destroy(gameObject);
                    Lannono.Base.EvtDispatcher.Dispatch((int)Logic.EvtType.PlayingAutoExit);
                }
                else
                {
                    Lannono.Base.EvtDispatcher.Dispatch((int)Logic.EvtType.ErrorTips, Language.GetStr("ui_playing_fighting_no_leave"));
                }
            });
        }

        public void Update(object obj)
        {
            if (_countDown >= 0)
            {
                // TimeSpan text looks like "00:05:30.6000000". A leading "00:" is cut, giving
                // "05:30.6000000", and the first fraction digit then decides whether to round up
                // to the next whole second.
                string overTime = (_overTime - DateTime.Now).ToString();
                if (overTime.Substring(0, 3).IndexOf("00") != -1)
                {
                    overTime = overTime.Substring(3);
                }

                int index = overTime.IndexOf(".") + 1;
                // Example: in "05:30.6…", index 6 points at "6", so 30 seconds round to 31 and the
                // text becomes "05:31". "05:59.7…" rolls over to minute 6, written as "0" + "6:00"
                // = "06:00". "05:08.7…" becomes "05:0" + 9.
                if (overTime[index] >= '5')
                {
                    int changeOne = 0;
                    string fDayTime = "";
                    changeOne = int.Parse(overTime.Substring(index - 3, 2)) + 1;
                    if (changeOne == 60)
                    {
                        int secondMinute = int.Parse(overTime.Substring(index - 6, 2)) + 1;
                        if (secondMinute < 10)
                        {
                            fDayTime = overTime.Substring(0, index - 5) + secondMinute + ":00";
                        }
                        else
                        {
                            fDayTime = overTime.Substring(0, index - 6) + secondMinute + ":00";
                        }
                    }
                    else if (changeOne < 10)
                    {
                        fDayTime = overTime.Substring(0, index - 2) + changeOne;
                    }
                    else
                    {
                        fDayTime = overTime.Substring(0, index - 3) + changeOne;
                    }

                    _time.text = fDayTime;
                }
                else
                {
                    // Below half a second the fraction is simply dropped, so "05:30.4000000" shows
                    // "05:30".
                    _time.text = overTime.Remove(overTime.LastIndexOf("."));
                }
            }

            _countDown--;
        }

        public virtual void Init(PlayingData curPlaying)
        {
            _title.text = Language.GetStr(curPlaying.name);
            MonsterData monsterData = MonsterHash.GetUnit(curPlaying.target_id);
            // The target is a monster looked up by target_id, and its name fills the localised
            // ui_playing_killmonster format.
            _content.text = String.Format(Language.GetStr("ui_playing_killmonster"), monsterData.name);
            _overTime = GetTime();
        }

        protected virtual DateTime GetTime()
        {
            List<PlayingActionChainData> playingActionChainDatas = PlayingActionChainHash.GetUnit(MainRole.Playing.GetPlayingData().id);
            for (int i = 0; i < playingActionChainDatas.Count; i++)
            {
                PlayingActionData playingActionData = PlayingActionHash.GetUnit(playingActionChainDatas[i].action_id);
                // Only the first chain action whose effect has type 99 and value 0 is used. Its
                // delay becomes the tick budget and, multiplied by 1000, is passed to GetEndTime.
                if (playingActionData.effect.type == 99 && playingActionData.effect.val == 0)
                {
                    _countDown = playingActionData.delay;
                    return MainRole.Playing.GetEndTime(playingActionData.delay * 1000);
                }
            }

            // Without such an action the deadline is DateTime(0), and _countDown keeps its
            // previous value.
            return new DateTime(0);
        }

        public virtual void OnPlayingFinish(object obj)
        {
        }

        public virtual void OnPlayingLeave(object obj)
        {
        }

        public virtual void OnPlayingBegin(object obj)
        {
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            _timer.DeleteTag = true;
            Lannono.Base.EvtDispatcher.Remove((int)Logic.EvtType.PlayingFinish, OnPlayingFinish);
            Lannono.Base.EvtDispatcher.Remove((int)Logic.EvtType.PlayingLeave, OnPlayingLeave);
            Lannono.Base.EvtDispatcher.Remove((int)Logic.EvtType.PlayingBegin, OnPlayingBegin);
        }
    }
}
