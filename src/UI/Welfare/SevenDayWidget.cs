/*
 * Shows the seven-day sign-in panel: a row of day grids on top and, below it, the rewards and
 * claim button for one selected day. Awake asks the server for seven-day info, binds the labels
 * and button, and then builds one grid per weekly sign-in table entry. Clicking a grid stores that
 * day in _curWelfareData and redraws the lower panel through CurDay. OnRefresh and the claim
 * button also go through CurDay. When no day has been chosen yet, CurDay picks the first unfetched
 * day, or else the first table entry.
 */
using Lannono.DataMgr.Wrapper;
using Lannono.Proto;
using Lannono.Proto.Com;
using Lannono.Proto.FM;
using Lannono.UI.Base;
using Lannono.UI.Culture.Item;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Lannono.UI.Welfare
{
    public class SevenDayWidget : Widget<SevenDayWidget>
    {
        /// <summary>
        /// Static, so it holds the tips label of the instance that ran Awake most recently.
        /// </summary>
        public static Text _upTips;
        private Text _title;
        private Button _get;
        private Transform _content;
        private Transform _bg2Content;

        /// <summary>
        /// Day whose rewards fill the lower panel. Once set, it is never cleared here, so CurDay's
        /// default-selection branch and the _upTips update run only until the first day is chosen.
        /// </summary>
        private WelfareData _curWelfareData;

        protected override void GetRegisterMsg(List<int> registerCmds)
        {
            registerCmds.AddRange(new List<int>
            {
                (int)CsCmdTag.TAG_DAILY_GET_DAILYSIGNINFO_REQ,
                (int)CsCmdTag.TAG_CHAR_SC_LEVELUP,
            });
        }

        public override void Awake()
        {
            // The grids built in Init come from the WelfareDaily table, not from this reply, so
            // they do not wait for it.
            MainRole.Welfare.GetSevenDayInfoReq();

            _upTips = Utils.FindComponent<Text>(transform, "bg/bg2/upTips");
            _title = Utils.FindComponent<Text>(transform, "bg/title/text");
            Utils.FindComponent<Text>(transform, "bg/bg2/downTips").text = Language.GetStr("ui_welfare_seven_accept");

            _get = Utils.FindComponent<Button>(transform, "bg/bg2/get");
            Utils.FindComponent<Text>(_get.transform, "text").text = Language.GetStr("ui_mail_accept");
            _get.onClick.AddListener(OnClickGet);

            _content = transform.Find("bg/content");

            _bg2Content = transform.Find("bg/bg2/content");

            Init();
        }

        public void Init()
        {
            _title.text = string.Format(Language.GetStr("ui_welfare_seven_title"), MainRole.Welfare.GetSevenAddUpDay());

            AllDay();
        }

        protected override void OnRefresh()
        {
            CurDay();
        }

        private void AllDay()
        {
            List<WelfareData> week = WelfareDaily.GetUnit((int)ActivityType.ACT_WEEKSIGN);
            for (int i = 0; i < week.Count; ++i)
            {
                WelfareData welfareData = week[i];
                // Each grid reports clicks back through OnGridClick, which makes that entry the
                // current day.
                var seven = Widget<SevenDayGridWidget>.Create();
                Utils.SetParent(_content, seven.transform);
                seven.Init(welfareData, OnGridClick);
            }
        }

        private void OnGridClick(WelfareData welfareData)
        {
            _curWelfareData = welfareData;
            CurDay();
        }

        private void CurDay()
        {
            if (_curWelfareData == null)
            {
                // Default selection: the first unfetched day, if any. For example, if the returned
                // cond is 3, the entry with unit 3 is looked up and the tip is filled with "3".
                CondFetch condFetch = MainRole.Welfare.GetUnfetchSevenDay();
                if (condFetch != null)
                {
                    WelfareData welfareData = WelfareDaily.GetWelfareData((int)ActivityType.ACT_WEEKSIGN, condFetch.cond);
                    _curWelfareData = welfareData;
                    _upTips.text = string.Format(Language.GetStr("ui_welfare_seven_addup"), condFetch.cond.ToString());
                }
                else
                {
                    // Falls back to the first weekly entry, so it assumes the table has at least
                    // one entry.
                    _curWelfareData = WelfareDaily.GetUnit((int)ActivityType.ACT_WEEKSIGN)[0];
                    _upTips.text = string.Format(Language.GetStr("ui_welfare_seven_addup"), MainRole.Welfare.GetSevenAddUpDay().ToString());
                }
            }

            if (_curWelfareData != null)
            {
                // Clears the previous day's prize grids first, so switching days or redrawing does
                // not stack rewards.
                Utils.DestroyChilds(_bg2Content);
                for (int i = 0; i < _curWelfareData.prizes.Count; ++i)
                {
                    var aid = AwardItemGrid.CreateAwardItemGrid(_curWelfareData.prizes[i], "Culture/Item/BagGridWidget");
                    Utils.SetParent(_bg2Content, aid.transform);
                }

                // The button label is reset on every redraw because one button serves every day;
                // it only changes to the accepted text below when that day is fetched.
                Utils.FindComponent<Text>(_get.transform, "text").text = Language.GetStr("ui_mail_accept");
                var condFetch = MainRole.Welfare.GetSevenDayCond(_curWelfareData.unit);
                if (condFetch != null)
                {
                    if (condFetch.is_fetch)
                        Utils.FindComponent<Text>(_get.transform, "text").text = Language.GetStr("ui_mail_accepted");

                    // A fetched day passes true. When there is no record for the day, the else
                    // branch also passes true, because condFetch is null there.
                    Utils.SetBtnRedGray(_get, condFetch.is_fetch);
                }
                else
                    Utils.SetBtnRedGray(_get, condFetch == null);
            }
        }

        private void OnClickGet()
        {
            // Claims the current day, then redraws at once using whatever state MainRole.Welfare
            // holds right after the send.
            MainRole.Welfare.SendDailyActSevenDaysFetchNtf(_curWelfareData.unit);
            CurDay();
        }
    }
}
