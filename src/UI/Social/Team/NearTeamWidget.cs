/*
 * Nearby-teams list built on TeamListWidget: the list comes from MainRole.Team.GetNearTeams
 * whatever the page, the paging control is hidden, and the refresh button sends a nearby-list
 * request. One button applies to every listed team at once. The create button is reconfigured on
 * each refresh to match the player's role in a team.
 */
using Lannono.Base;
using Lannono.DataMgr;
using Lannono.Logic.Social;
using Lannono.UI.Base;
using Lannono.UI.Common;
using Lannono.Proto.CS;
using Lannono.Proto.FM;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Wrapper = Lannono.DataMgr.Wrapper;

namespace Lannono.UI.Social.Team
{
    public class NearTeamWidget : TeamListWidget<NearTeamWidget>
    {
        private Button _createTeam;
        private Button _allApply;

        public override void Awake()
        {
            base.Awake();
            _pagingWidget.SetPosition(new Vector3(0, 100));
            _pagingWidget.gameObject.SetActive(false);
        }

        protected override List<TeamInfo> GetTeamList(int page)
        {
            // page is ignored; the whole nearby list is returned for any page.
            return MainRole.Team.GetNearTeams();
        }

        protected override bool OnButtonClick(int page)
        {
            // Returns the request call's result to the base class.
            return Helper.MainRole.Team.TeamNearbyListGetReq();
        }

        protected override void InitButton()
        {
            _createTeam = transform.Find("createTeam").GetComponent<Button>();
            _allApply = transform.Find("allApply").GetComponent<Button>();
            Utils.FindComponent<Text>(_allApply.transform, "Text").text = Wrapper.Language.GetStr("ui_team_allapply");
            _allApply.onClick.AddListener(() =>
            {
                // Applies to every team in _teamList and appends what TeamApplyReq returns to
                // _enrolled.
                _enrolled.AddRange(MainRole.Team.TeamApplyReq(_teamList));
            });
        }

        protected override void OnRefresh()
        {
            base.OnRefresh();
            InitCreateTeamButton();
        }

        private void InitCreateTeamButton()
        {
            string text = Wrapper.Language.GetStr("ui_team_createteam");
            UnityEngine.Events.UnityAction action = NoTeam;
            // Listeners are cleared before one is added, so repeated refreshes do not stack
            // handlers.
            _createTeam.onClick.RemoveAllListeners();
            bool interactable = true;
            // No team: create label, opens the new-team form. Captain: modify label, opens the
            // edit form. Member but not captain: create label, and the button is disabled.
            if (MainRole.Team.TeamInfo != null)
            {
                if(MainRole.Team.SelfCaptain())
                {
                    text = Wrapper.Language.GetStr("ui_team_modifyteam");
                    action = HaveTeam;
                }
                else
                {
                    interactable = false;
                }
            }
            _createTeam.GetComponent<Button>().interactable = interactable;
            Utils.FindComponent<Text>(_createTeam.transform, "Text").text = text;
            _createTeam.onClick.AddListener(action);
        }
        private void HaveTeam()
        {
            Widget<ModifyTeamInfoWidget>.Create(TeamCreateWidget<ModifyTeamInfoWidget>.Path).SinkWidget(false);
        }

        private void NoTeam()
        {
            Widget<NewTeamWidget>.Create(TeamCreateWidget<NewTeamWidget>.Path).SinkWidget(false);
        }

        public override void OnEnable()
        {
            base.OnEnable();
        }
    }
}
