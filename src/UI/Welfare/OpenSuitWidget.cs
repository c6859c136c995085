/*
 * Opening-event panel with a countdown header and three sub-tabs. OnEnable requests event info,
 * and the PhaseActGetInfoRes handler stores the remaining seconds and redraws at once. A repeating
 * timer created in Awake calls TimeClock, which counts down by one on each tick. OnGetTitles
 * builds the tab titles together with a dictionary from tab index to factory, which OnTabWidgets
 * later runs to create that tab's widget.
 */
using System.Collections.Generic;
using Lannono.Base;
using Lannono.DataMgr;
using Lannono.Logic;
using Lannono.Proto.CS;
using Lannono.UI.Base;
using Lannono.View;
using UnityEngine;
using UnityEngine.UI;

namespace Lannono.UI.Welfare
{
    // 开服活动
    public class OpenSuitWidget : MajorTabWidget<OpenSuitWidget>
    {
        Text _timer;
        uint _endTime;
        Timer _timerClock;

        protected override void GetRegisterMsg(List<int> registerCmds)
        {
            registerCmds.AddRange(new List<int>
            {
                (int)EvtType.PhaseActGetInfoRes,
            });
        }

        public override void Awake()
        {
            Utils.FindComponent<Text>(transform, "element/title/limintText").text = DataMgr.Wrapper.Language.GetStr("ui_phase_open_suit_limint");
            Utils.FindComponent<Text>(transform, "element/title/tipsText").text = DataMgr.Wrapper.Language.GetStr("ui_phase_open_suit_tips");

            _timer = Utils.FindComponent<Text>(transform, "element/title/timerText");
            // The repeating timer lives as long as the widget; OnDestroy flags it through
            // DeleteTag and removes the event handler.
            _timerClock = Helper.TimerHeap.CreateTimer(1000, TimeClock, null, true);

            EvtDispatcher.Register(GameEvent.PhaseActGetInfoRes, OnPhaseGetInfoRes);
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            _timerClock.DeleteTag = true;
            EvtDispatcher.Remove(GameEvent.PhaseActGetInfoRes, OnPhaseGetInfoRes);
        }

        void OnPhaseGetInfoRes(object obj)
        {
            PhaseActGetInfoRes res = obj as PhaseActGetInfoRes;
            if (res != null)
            {
                _endTime = (uint)res.end_time;
                // Draws the countdown immediately instead of waiting for the next tick; this call
                // also consumes one second.
                TimeClock(null);
            }
        }

        public override void OnEnable()
        {
            MainRole.OpenSuitActivity.GetInfoReq();
        }
        string TimeShow(int time)
        {
            // Pads single digits, so 7 becomes 07.
            if (time <= 9)
                return string.Format("0{0}", time);
            return time.ToString();
        }

        void TimeClock(object obj)
        {
            // The > 0 guard stops the count at zero, so the unsigned value never wraps to its
            // maximum.
            if (gameObject != null && _endTime > 0)
            {
                _endTime--;
                // Splits the seconds into hours, minutes and seconds: 3724 gives 1, 2 and 4, shown
                // as 01：02：04 with full-width colons. Hours are not capped, so 100 hours shows as
                // 100.
                _timer.text = TimeShow((int)(_endTime / 3600)) + "：" + TimeShow((int)(_endTime % 3600) / 60) + "：" + TimeShow((int)(_endTime % 3600) % 60);
            }
        }

        Dictionary<TabIdx, System.Action<List<MonoBehaviourEx>>> _initTabCall;
        TabIdx _index = TabIdx.First;

        protected override void OnGetTitles(List<string> titles)
        {
            // Resetting the index and dictionary lets the titles be rebuilt without duplicate-key
            // errors from Dictionary.Add.
            _index = TabIdx.First;
            _initTabCall = new Dictionary<TabIdx, System.Action<List<MonoBehaviourEx>>>();
            AddTitle("ui_phase_upgradeGame", titles, CreateUpgradeGameWidget);
            AddTitle("ui_phase_fightingCompare", titles, CreateFightingCompareWidget);
            AddTitle("ui_phase_survivalCompetition", titles, CreateSurvivalCompetitionWidget);
        }

        void AddTitle(string title, List<string> titles, System.Action<List<MonoBehaviourEx>> action)
        {
            titles.Add(DataMgr.Wrapper.Language.GetStr(title));
            // Title i pairs with TabIdx.First + i, so the order of the AddTitle calls decides
            // which factory each tab runs.
            _initTabCall.Add(_index, action);
            _index = _index + 1;
        }

        protected override string GetItemPath()
        {
            return "Prefabs/UI/Welfare/OpenSuitMenuBtn";
        }

        protected override void OnTabWidgets(TabIdx tabIdx, List<MonoBehaviourEx> widgets)
        {
            // An index with no factory adds no widget.
            if (_initTabCall.ContainsKey(tabIdx))
                _initTabCall[tabIdx](widgets);
        }

        void CreateUpgradeGameWidget(List<MonoBehaviourEx> widgets)
        {
            UpgradeGameWidget widget = UpgradeGameWidget.Create("");
            widgets.Add(widget);
        }

        void CreateFightingCompareWidget(List<MonoBehaviourEx> widgets)
        {
            FightingCompareWidget widget = FightingCompareWidget.Create("");
            widgets.Add(widget);
        }

        void CreateSurvivalCompetitionWidget(List<MonoBehaviourEx> widgets)
        {
            SurvivalCompetitionWidget widget = SurvivalCompetitionWidget.Create("");
            widgets.Add(widget);
        }
    }
}
