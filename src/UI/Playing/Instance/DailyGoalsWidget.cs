/*
 * Daily goals panel. Start creates one activity box per QuestActiveAward row under ActiveBoxs and
 * one row per daily-goals quest under Content, keeping both in lists. OnRefresh shows current
 * activity against a fixed maximum of 250 as text and slider, then redraws every box and row from
 * the player's quest data. The calendar button opens the weekly calendar widget.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Lannono.Base;
using Lannono.DataMgr;
using Lannono.DataMgr.Wrapper;
using Lannono.Logic;
using Lannono.Logic.Playing;
using Lannono.Logic.Target;
using Lannono.Net;
using Lannono.Proto;
using Lannono.Proto.CS;
using Lannono.Proto.Com;
using Lannono.Proto.FM;
using Lannono.UI.Base;
using Lannono.UI.Common;
using Lannono.UI.Culture.Item;
using Lannono.UI.Fight;
using Lannono.UI.Login;
using Lannono.UI.Scene;
using Lannono.View;
using Lannono.View.Fight;


namespace Lannono.UI.Playing.Instance
{
    public class DailyGoalsWidget : Widget<DailyGoalsWidget>
    {
        private Quest quest;

        public Quest Quest
        {
            get
            {
                return quest;
            }

            set
            {
                quest = value;
            }
        }

        private Transform _content;

        private Button _calendar;

        private Slider _activeReward;
        private Transform _activeBoxs;
        private Transform _tipPositions;

        private Text _activeText;
        private Text _limitText;
        
        /// <summary>
        /// Fixed activity maximum used for the text and the slider fraction.
        /// </summary>
        private float _maxActiveNum;

        private List<DailyGoalsAwardWidget> _goalsAwardWidgets;
        private List<DailyGoalsTabWidget> _dailyGoalsTabWidgets;

        public override void Awake()
        {
            _content = transform.Find("DayTarget/Content");
            _calendar = Utils.FindComponent<Button>(transform, "RewardPlate/Calendar");
            _activeReward = Utils.FindComponent<Slider>(transform, "RewardPlate/ActiveReward/FillArea");
            _activeBoxs = transform.Find("RewardPlate/ActiveReward/ActiveBoxs");

            _tipPositions = transform.Find("RewardPlate/ActiveReward/TipsPos");
            
            _activeText = Utils.FindComponent<Text>(transform, "RewardPlate/Active/Num/Text");
            _limitText = Utils.FindComponent<Text>(transform, "RewardPlate/Active/LimitText");

            _maxActiveNum = 250;

            _goalsAwardWidgets = new List<DailyGoalsAwardWidget>();
            _dailyGoalsTabWidgets = new List<DailyGoalsTabWidget>();
        }

        public override void Start()
        {
            base.Start();

            _calendar.onClick.AddListener(OpenCalendar);


            // Run once from Start; each call clears the lists and creates a new set of widgets.
            CreateActiveBoxs();

            CreateDayTargets();
        }

        private void OpenCalendar()
        {
            Widget<InstanceAdventureWeekCalendarWidget>.Create("Playing/Instance/InstanceAdventureWeekCalendarWidget").SinkWidget(false);
        }

        /// <summary>
        /// 创建活跃度宝箱
        /// </summary>
        private void CreateActiveBoxs()
        {
            _goalsAwardWidgets.Clear();
            // One box per configured activity award, in table order.
            List<QuestActiveAwardData> questActiveAwardDatas = QuestActiveAward.GetUnits();
            for (int i = 0; i < questActiveAwardDatas.Count; ++i)
            {
                DailyGoalsAwardWidget playingTabWidget = Widget<DailyGoalsAwardWidget>.Create("Playing/Instance/DailyGoalsAwardWidget");
                // Init runs right after Create, so the box's threshold and reward are set before
                // its own Start draws it.
                playingTabWidget.Init(questActiveAwardDatas[i]);
                Utils.SetParent(_activeBoxs, playingTabWidget.transform);
                _goalsAwardWidgets.Add(playingTabWidget);
            }
        }

        /// <summary>
        /// 创建每日目标
        /// </summary>
        private void CreateDayTargets()
        {
            _dailyGoalsTabWidgets.Clear();
            // Rows come from the daily-goals quests, each initialised before being parented under
            // Content.
            List<QuestData> questDatas = DataMgr.Wrapper.QuestHash.GetDailyGoalsQuests();
            for (int i = 0; i < questDatas.Count; ++i)
            {
                DailyGoalsTabWidget playingTabWidget = Widget<DailyGoalsTabWidget>.Create("Playing/Instance/DailyGoalsTabWidget");
                playingTabWidget.Init(questDatas[i]);
                Utils.SetParent(_content, playingTabWidget.transform);
                _dailyGoalsTabWidgets.Add(playingTabWidget);
            }
        }

        protected override void OnRefresh()
        {
            base.OnRefresh();
            //刷新当前活跃度
            _activeText.text = string.Format("{0}/{1}", Helper.MainRole.Quests.CurActive, _maxActiveNum);
            // Fraction of the maximum: 100 activity gives 0.4; values over 250 exceed 1, and Unity
            // clamps Slider.value to the slider's range.
            _activeReward.value = (float)Helper.MainRole.Quests.CurActive / _maxActiveNum;

            // Redraws every box and row so claimed and finished states follow the latest quest
            // data.
            for(int i = 0; i < _goalsAwardWidgets.Count; ++i)
            {
                _goalsAwardWidgets[i].ResetBox();
            }
            for(int i = 0; i < _dailyGoalsTabWidgets.Count; ++i)
            {
                _dailyGoalsTabWidgets[i].ResetQuestInfo();
            }
        }
    }
}
