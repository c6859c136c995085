/*
 * Waiting panel for a queued match, showing the mode name, the current join count and a clock to
 * the start time, with a cancel button. A one-second repeating timer drives the clock. A cancel
 * event only raises a flag, and the confirm box opens on a later tick once the time to start is
 * within the configured cancel window. The panel closes itself when loading begins or the player
 * cancels.
 */
using Lannono.Base;
using Lannono.DataMgr.Wrapper;
using Lannono.Proto;
using Lannono.Proto.FM;
using Lannono.UI.Base;
using Lannono.UI.Common;
using Lannono.UI.Scene;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

namespace Lannono.UI.Playing
{
    public class PlayingJoinCountWidget : Widget<PlayingJoinCountWidget>
    {
        private Lannono.Base.Timer _time;
        private Text _joinCount;
        private Text _enterTime;
        private Text _title;
        private float _timer;
        private bool _showMessageBox;
        private TimeSpan _cancelTime;

        private Button _cancel;

        public override void Awake()
        {
            MiscData time = MiscHash.GetUnit("PlayingCancelTime");
            if (time != null)
            {
                // PlayingCancelTime is in seconds; if the entry is missing _cancelTime stays
                // TimeSpan.Zero, and the box can only open once the start time has passed.
                _cancelTime = new TimeSpan(0, 0, time.value);
            }
            Utils.FindComponent<Text>(transform, "bg/count").text = Language.GetStr("ui_playing_curjoincount");
            Utils.FindComponent<Text>(transform, "bg/time").text = Language.GetStr("ui_playing_entrytime");
            _joinCount = Utils.FindComponent<Text>(transform, "bg/count/Text");
            _enterTime = Utils.FindComponent<Text>(transform, "bg/time/Text");
            _title = Utils.FindComponent<Text>(transform, "bg/title");
            _cancel = Utils.FindComponent<Button>(transform, "bg/cancel");
            _cancel.onClick.AddListener(OnCancel);
            Utils.FindComponent<Text>(_cancel.transform, "Text").text = Language.GetStr("ui_playing_survive_cancel");
            _title.text = MainRole.Playing.GetPlayingData().name;
            ButtonWidget button = Widget<ButtonWidget>.GetWidget();
            // Attached to the shared ButtonWidget when it exists; the rect is reset either way.
            if (button != null)
            {
                Utils.SetParent(button.transform, transform);
            }
            Utils.ResetRectTransform(this);
            Lannono.Base.EvtDispatcher.Register(EventDefine.ePlayingStartLoadTime, OnPlayingBegin);
            Lannono.Base.EvtDispatcher.Register(EventDefine.ePlayingCancel, OnPlayingCancel);
            _joinCount.text = MainRole.Playing.CurJoinCount.ToString();
            // GetTime gives the tick budget; after it runs out Update stops changing the clock but
            // the panel stays.
            _timer = MainRole.Playing.GetTime();
            _time = TimerHeap.CreateTimer(1000, Update, null, true);
        }

        protected override void GetRegisterMsg(List<int> registerCmds)
        {
            // Message ids the panel listens for: the join-count reply and broadcast.
            registerCmds.AddRange(new List<int> { (int)Game.PlayingJoinCountRsp, (int)Game.PlayingJoinCountCast });
        }

        private void OnPlayingBegin(object obj)
        {
            WidgetHotFixMgr.Instance.Destroy(gameObject);
        }

        private void OnPlayingCancel(object obj)
        {
            // Only flags the request; Update opens the box once inside the cancel window.
            _showMessageBox = true;
        }

        private void PlayingCancelCallBack(bool b)
        {
            // A false answer cancels the queue.
            if (!b)
            {
                OnCancel();
            }
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            _time.DeleteTag = true;
            Lannono.Base.EvtDispatcher.Remove(EventDefine.ePlayingStartLoadTime, OnPlayingBegin);
            Lannono.Base.EvtDispatcher.Remove(EventDefine.ePlayingCancel, OnPlayingCancel);
        }

        protected override void OnRefresh()
        {
            base.OnRefresh();
            _joinCount.text = MainRole.Playing.CurJoinCount.ToString();
        }

        private void OnCancel()
        {
            Helper.MainRole.Playing.OnPlayingCancelNtf();
            // The tick is stopped before the object is destroyed.
            _time.DeleteTag = true;
            WidgetHotFixMgr.Instance.Destroy(this);
            Destroy(gameObject);
        }

        public void Update(object obj)
        {
            _timer--;
            if (_timer >= 0)
            {
                string str = (MainRole.Playing.GetStartTime() - DateTime.Now).ToString();
                // With a 30 s window the box opens on the first tick at which at most 30 s remain,
                // and clearing the flag keeps it to one box per cancel event.
                if ((MainRole.Playing.GetStartTime() - DateTime.Now) <= _cancelTime)
                {
                    if (_showMessageBox)
                    {
                        _showMessageBox = false;
                        // The box counts down 10 s and passes the answer to PlayingCancelCallBack.
                        MessageBox.OpenWithCountDown(Language.GetStr("ui_playing_cancel_enter"), 10, PlayingCancelCallBack);
                    }
                }
                // Same clock formatting as the fight panel: a zero hour part is cut and the
                // seconds are rounded to the nearest whole second, so "00:01:29.6" shows "01:30".
                if (str.StartsWith("00:"))
                {
                    str = str.Substring(3);
                }
                int pos = str.IndexOf(".") + 1;
                if (str[pos] >= '5')
                {
                    int second = 0;
                    string strP = "";
                    second = int.Parse(str.Substring(pos - 3, 2)) + 1;
                    if (second == 60)
                    {
                        // 59 rounded up carries into the minutes: "02:59.8" becomes "0" + "3" +
                        // ":00", that is "03:00".
                        int minutes = int.Parse(str.Substring(pos - 6, 2)) + 1;
                        if (minutes < 10)
                        {
                            strP = str.Substring(0, pos - 5) + minutes + ":00";
                        }
                        else
                        {
                            strP = str.Substring(0, pos - 6) + minutes + ":00";
                        }
                    }
                    else
                    {
                        if (second < 10)
                        {
                            // One-digit seconds keep the tens zero: "00:08.5" becomes "00:0" +
                            // "9".
                            strP = str.Substring(0, pos - 2) + second;
                        }
                        else
                        {
                            strP = str.Substring(0, pos - 3) + second;
                        }
                    }
                    _enterTime.text = strP;
                }
                else
                {
                    // Below half a second the fraction is dropped: "01:29.3" shows "01:29".
                    _enterTime.text = str.Remove(str.LastIndexOf("."));
                }
            }
        }
    }
}
