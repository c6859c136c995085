/*
 * Builds the monthly sign-in page: a toggle-grouped list of daily grids, a row of cumulative
 * reward grids, and a progress bar. Awake requests sign-in info and subscribes to WesignInRes. The
 * reply carries the month's day count, and the page is built only when that count differs from the
 * stored one. OnRefresh fills the progress bar and title from the sign-in count. OnDestroy removes
 * the event subscription added in Awake.
 */
using Lannono.Base;
using Lannono.DataMgr;
using Lannono.DataMgr.Wrapper;
using Lannono.Logic;
using Lannono.Proto;
using Lannono.Proto.FM;
using Lannono.UI.Base;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Lannono.UI.Welfare
{
    public class SignInWidget : Widget<SignInWidget>
    {
        private Text _title;
        private Transform _everyDayContent;
        private Transform _addUPDayContent;
        private Image _progress;
        /// <summary>
        /// Number of days in the current month as reported by WesignInRes; it stays 0 until the
        /// first event arrives.
        /// </summary>
        private int _monthDays;
        protected override void GetRegisterMsg(List<int> registerCmds)
        {
            registerCmds.AddRange(new List<int>
            {
                (int)CsCmdTag.TAG_DAILY_GET_WEEKSIGNINFO_REQ,
            });
        }

        public override void Awake()
        {
            _title = Utils.FindComponent<Text>(transform, "bg/title/text");
            _everyDayContent = transform.Find("bg/scroll/content");
            _addUPDayContent = transform.Find("bg/time/AddUpDays");
            _progress = Utils.FindComponent<Image>(transform, "bg/time/progress");
            _monthDays = 0;

            MainRole.Welfare.GetSignInInfoReq();
            EvtDispatcher.Register((int)EvtType.WesignInRes, SetMonthDays);
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            EvtDispatcher.Remove((int)EvtType.WesignInRes, SetMonthDays);
        }

        private void SetMonthDays(object obj)
        {
            // Rebuilds only on a changed value, so repeated events with the same count add no
            // duplicate grids.
            if (_monthDays != (int)obj)
            {
                _monthDays = (int)obj;
                Init();
            }
        }

        private void Init()
        {
            List<WelfareData> welfareDatas = WelfareDaily.GetUnit((int)ActivityType.ACT_MONTHSIGN);


            // Indexes the monthly table directly, so the table must hold at least _monthDays
            // entries.
            for (int i = 0; i < _monthDays; ++i)
            {
                AddEveryDayItem(welfareDatas[i]);
            }

            //addupDays
            welfareDatas = WelfareDaily.GetUnit((int)ActivityType.ACT_ADDSIGN);


            for (int i = 0; i < welfareDatas.Count; ++i)
            {
                AddAddUpDays(welfareDatas[i]);
            }
        }

        private void AddEveryDayItem(WelfareData welfareData)
        {
            var welfareSign = Widget<WelfareSignInGridWidget>.Create();
            // All daily grids share the content's ToggleGroup, so only one can be toggled on at a
            // time.
            welfareSign.gameObject.GetComponent<Toggle>().group = _everyDayContent.GetComponent<ToggleGroup>();
            welfareSign.Init(welfareData);
            Utils.SetParent(_everyDayContent, welfareSign.transform);
        }

        private void AddAddUpDays(WelfareData welfareData)
        {
            var welfareSignAddUpdays = Widget<SignInAddUpdaysGridWidget>.Create();
            welfareSignAddUpdays.Init(welfareData);
            Utils.SetParent(_addUPDayContent, welfareSignAddUpdays.transform);
        }

        protected override void OnRefresh()
        {
            // Uses the table size until the month length is known. For example, 10 sign-ins over
            // 30 days gives a fill of 10/30, about 0.33.
            float daysLen = _monthDays > 0 ? _monthDays : WelfareDaily.GetUnit((int)ActivityType.ACT_MONTHSIGN).Count;
            float posLen = MainRole.Welfare.SignInCount();
            _progress.fillAmount = posLen / daysLen;
            _title.text = string.Format(Language.GetStr("ui_welfare_signin_title"), MainRole.Welfare.SignInCount());
        }
    }
}
