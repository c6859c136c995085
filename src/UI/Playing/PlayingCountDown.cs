/*
 * Posts a "closing in N" notice each second after a match ends. A repeating timer formats the time
 * left until _date, and the countdown stops itself once that text still contains a colon.
 */
using Lannono.Base;
using Lannono.DataMgr.Wrapper;
using System;

namespace Lannono.UI.Playing
{
    class PlayingCountDown
    {
        Timer _timer;
        private float _exitTime;
        private float _time;
        DateTime _date;

        public PlayingCountDown(float exitTime, DateTime date)
        {
            // Repeating 1000 ms timer; _time starts at the full exitTime and drops by one per
            // tick.
            _timer = Helper.TimerHeap.CreateTimer(1000, Update, null, true);
            _exitTime = exitTime;
            _date = date;
            _time = exitTime;
        }

        public void Update(object obj)
        {
            if (_time >= 0)
            {
                string str = (_date - DateTime.Now).ToString();
                // "00:00:07.12" loses its first six characters to "07.12" and shows "07". Once the
                // end has passed, "-00:00:01.2" becomes ":01.2", whose colon stops the countdown.
                if (str.Substring(0, 3).IndexOf("00") != -1)
                {
                    str = str.Substring(6);
                }
                string strP = str;
                if (str.LastIndexOf(".") != -1)
                {
                    strP = str.Remove(str.LastIndexOf("."));
                }
                // A colon means more than seconds remain (or the end has passed), so the countdown
                // ends instead of posting.
                if (str.IndexOf(":") != -1)
                {
                    OnDestroy();
                }
                else
                {
                    EvtDispatcher.Dispatch(EventDefine.T_SHOW_INFORMATION_NOTICE, GetStr("ui_playing_fighting_finish") + strP + GetStr("ui_playing_fighting_close"));
                }
            }
            // _time drops every tick, so at most exitTime + 1 notices are posted; 10 allows ticks
            // 10 down to 0.
            _time--;
        }

        private string GetStr(string key)
        {
            return Language.GetStr(key);
        }
        /// <summary>
        /// Stops the timer and resets the counter to the full exit time.
        /// </summary>
        public void OnDestroy()
        {
            _timer.DeleteTag = true;
                _time = _exitTime;
        }
    }
}
