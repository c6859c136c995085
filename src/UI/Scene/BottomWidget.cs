/*
 * Shows the scene's bottom bar with the clock, the battery level and the main role's experience
 * progress. Awake caches the child controls, creates a 5000-unit timer that calls RefreshTime, and
 * calls RefreshTime once right away so the clock is not blank before the first tick. The widget
 * registers for RESOURCE_NTF and AVATAR_LEVEL_NTF, and OnRefresh rebuilds the experience label and
 * slider from MainRole.RoleInfo and the ExpHash entry for the current level.
 */
using Lannono.Base;
using Lannono.DataMgr.Wrapper;
using Lannono.Logic.Fight;
using Lannono.UI.Base;
using Lannono.UI.Scene;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Lannono.Proto.CS;
using Lannono.Proto.FM;

namespace Lannono.UI.Scene
{
    public class BottomWidget : Widget<BottomWidget>
    {
        private Text _expPercent;
        private Text _time;
        private Slider _expSlider;
        private float _timeCount;
		private Timer _timer;
        private Slider _powerSlider;

        public override void Awake()
        {
            _time = Utils.FindComponent<Text>(transform, "bg/Text_time");
            _expPercent = Utils.FindComponent<Text>(transform, "EXPSlider/Text_percent");
            _expSlider = Utils.FindComponent<Slider>(transform, "EXPSlider/Slider");
            _powerSlider = Utils.FindComponent<Slider>(transform, "bg/PowerSlider");
            
            _timeCount = Time.time;
          
			_timer = Helper.TimerHeap.CreateTimer(5000, RefreshTime);
            RefreshTime(null);
        }

        protected override void GetRegisterMsg(List<int> registerCmds)
        {
            registerCmds.AddRange(new List<int>() { (int)MID.RESOURCE_NTF, (int)MID.AVATAR_LEVEL_NTF });
        }

        protected override void OnRefresh()
        {
            SetEXP();
        }

        private void RefreshTime(object obj)
        {
            // Only the minutes are zero-padded: 9:05 shows as "9:05" and 14:30 as "14:30". The
            // hour is never padded.
            int n = DateTime.Now.Minute;
            string str = n.ToString();
            if (n < 10)
                str = "0" + n.ToString();
            _time.text = DateTime.Now.Hour.ToString() + ":" + str;
            // SystemInfo.batteryLevel is a 0–1 fraction, or -1 when the platform cannot report it.
            _powerSlider.value = (SystemInfo.batteryLevel);
        }

        private void SetEXP()
        {
            long nexp = MainRole.RoleInfo.exp;
			// expTotal is the experience needed for the current level, taken from the ExpHash row
			// for that level.
			long expTotal = ExpHash.GetUnit(MainRole.RoleInfo.level).exp;
            // If the ShowNumber preference is 1, the label shows raw amounts. Any other value,
            // including an unset preference, shows a rounded percentage.
            if (PlayerPrefs.GetInt("ShowNumber")==1)
            {
                _expPercent.text = ShowNumber(nexp) + "/" + ShowNumber(expTotal);
            }
            else
            {
                if (expTotal > 0)
                    _expPercent.text = System.Math.Round(System.Convert.ToDecimal((float)nexp / expTotal) * 100).ToString() + "%";
                else
                    _expPercent.text = "100%"; ;
            }
            // The slider uses the same ratio as the percentage, so 450/1000 fills it to 0.45.
            _expSlider.value = (float)nexp / expTotal;
        }

        private string ShowNumber(long val)
        {
            // The check is strictly greater than, so 1000000 prints as is. 2500000 becomes 2500000
            // / 10000 = 250.0, followed by the localized unit text.
            if (val > 1000000)
            {
                return ((float)val / 10000).ToString("0.0") + Language.GetStr("ui_unit_wan");
            }
            else
            {
                return val.ToString();
            }
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
			// Flags the timer created in Awake so RefreshTime stops being driven for this widget.
			_timer.DeleteTag = true;
        }
    }
}
