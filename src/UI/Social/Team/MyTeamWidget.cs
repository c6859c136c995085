/*
 * Panel for the player's own team, with two sub-tabs for teammates and the apply list, plus
 * buttons to leave, edit the target or create a team. OnRefresh shows the team's target, looked up
 * in the playing table by playing_id, and shows the create button only while the player has no
 * team. It runs again when a captain or leave event arrives. Start and OnEnable together open the
 * new-team form whenever the panel is shown without a team.
 */
using Lannono.Base;
using Lannono.Logic.Social;
using Lannono.UI.Base;
using Lannono.View;
using Lannono.UI.Common;
using Lannono.Proto.CS;
using Lannono.Proto.FM;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Wrapper = Lannono.DataMgr.Wrapper;
using EvtType = Lannono.Logic.EvtType;

namespace Lannono.UI.Social.Team
{
    public class MyTeamWidget : TabWidget<MyTeamWidget>
    {
        private Transform _exitTeam;
        private Button _createTeam;
        private Transform _target;
        private Transform _applyList;

        private bool _inited;
        public override void Awake()
        {
            _exitTeam = transform.Find("bg/exitTeam");
            Utils.FindComponent<Text>(_exitTeam, "Text").text = Wrapper.Language.GetStr("ui_team_leave");
            _exitTeam.GetComponent<Button>().onClick.AddListener(LeaveTeam);
            // Registered here and removed in OnDestroy; both events lead to OnRefresh.
            EvtDispatcher.Register(EvtType.TeamCaptainReq, OnUIRefresh);
            EvtDispatcher.Register(EvtType.TeamLeaveAck, OnUIRefresh);
            _target = transform.Find("bg/target");
            Utils.FindComponent<Button>(_target, "Button").onClick.AddListener(() =>
            {
                // The edit form is opened only while the player is in a team.
                if (MainRole.Team.TeamInfo != null)
                    Widget<ModifyTeamInfoWidget>.Create(TeamCreateWidget<ModifyTeamInfoWidget>.Path).SinkWidget(false);
            });
            _createTeam = Utils.FindComponent<Button>(transform, "bg/createTeam");
            Utils.FindComponent<Text>(_createTeam.transform, "Text").text = Wrapper.Language.GetStr("ui_team_createteam");
            _createTeam.onClick.AddListener(() =>
            {
                Widget<NewTeamWidget>.Create(TeamCreateWidget<NewTeamWidget>.Path).SinkWidget(false);
            });
        }

        private void OnUIRefresh(object obj)
        {
            OnRefresh();
        }

        private void LeaveTeam()
        {
            // Leaving needs confirmation; only an OK result sends the leave notice.
            MessageBox.Open(
                Wrapper.Language.GetStr("ui_team_leaveteam"),
                (bool isOk) =>
                {
                    if (isOk)
                        Helper.MainRole.Team.TeamLeaveNtf();
                }
                , "确认");
        }

        private void SetTitle(string title)
        {
            // Both labels are cleared first, so with no team the target area stays empty; the
            // target label itself is left blank in every case.
            Utils.FindComponent<Text>(_target, "target").text = "";
            Utils.FindComponent<Text>(_target, "name").text = "";
            if (MainRole.Team.TeamInfo != null)
            {
                // Example: title X with require_level 20 gives the prefix followed by X(20).
                Utils.FindComponent<Text>(_target, "name").text = "目标：" + title + $"({MainRole.Team.TeamInfo.require_level})";
            }
        }


        protected override void OnRefresh()
        {
            base.OnRefresh();
            string title = Wrapper.Language.GetStr("ui_team_notarget");
            // A playing_id of 0 means no target and keeps the no-target text.
            if (Helper.MainRole.Team.TeamConfig != null && Helper.MainRole.Team.TeamConfig.playing_id != 0)
            {
                PlayingData plating = Wrapper.PlayingHash.GetUnit(Helper.MainRole.Team.TeamConfig.playing_id);
                title = Wrapper.Language.GetStr(plating.name);
            }
            _createTeam.gameObject.SetActive(MainRole.Team.TeamInfo == null);
            SetTitle(title);
        }

        private void Leader(GameObject go)
        {
            go.SetActive(Helper.MainRole.Team.TeamInfo != null && Helper.MainRole.Id == Helper.MainRole.Team.TeamInfo.captain_id);
        }

        public override void Start()
        {
            base.Start();
            // Unity calls OnEnable before Start, so the first enable does nothing until _inited is
            // set; Start then makes that first check itself.
            _inited = true;
            OnEnable();
        }
        public override void OnEnable()
        {
            if (_inited)
            {
                // Each time the panel is shown without a team, the new-team form opens on top.
                if (Helper.MainRole.Team.TeamInfo == null)
                {
                    Widget<NewTeamWidget>.Create(TeamCreateWidget<NewTeamWidget>.Path).SinkWidget(false);
                }
            }
        }

        /// <summary>
        /// Prefab used for the second-level tab buttons.
        /// </summary>
        protected override string GetItemPath()
        {
            return "Prefabs/UI/Common/DefaultTabLevel2";
        }

        /// <summary>
        /// 设置Tab显示内容
        /// </summary>
        protected override void OnGetTitles(List<string> titles)
        {
            titles.Add(Wrapper.Language.GetStr("ui_team_myteam"));
            titles.Add(Wrapper.Language.GetStr("ui_team_applylist"));
        }

        /// <summary>
        /// Sub-tab widgets are placed under this scroll view content.
        /// </summary>
        protected override Transform GetContent()
        {
            return transform.Find("bg/element/ScrollView/Content");
        }

        /// <summary>
        /// 获取Tab对应Widget
        /// </summary>
        protected override void OnTabWidgets(TabIdx tabIdx, List<MonoBehaviourEx> widgets)
        {
            switch (tabIdx)
            {
                // First shows teammates and Second the apply list, matching OnGetTitles.
                case TabIdx.First:
                    widgets.Add(Widget<TeammateWidget>.Create());
                    break;
                case TabIdx.Second:
                    widgets.Add(Widget<TeamApplyListWidget>.Create());
                    break;
            }
        }


        public override void OnDestroy()
        {
            base.OnDestroy();
            EvtDispatcher.Remove(EvtType.TeamCaptainReq, OnUIRefresh);
            EvtDispatcher.Remove(EvtType.TeamLeaveAck, OnUIRefresh);
        }
    }
}
