/*
 * Reuses the team creation form to edit the current team: Awake relabels the button and title and
 * preloads both toggles from the current TeamConfig, and the button sends the edited config
 * instead of creating a team.
 */
using Lannono.Base;
using Lannono.DataMgr;
using Lannono.Logic.Fight;
using Lannono.Logic.Social;
using Lannono.UI.Base;
using Lannono.Proto.CS;
using Lannono.View.Fight;
using UnityEngine;
using UnityEngine.UI;
using Wrapper = Lannono.DataMgr.Wrapper;

namespace Lannono.UI.Social.Team
{
    public class ModifyTeamInfoWidget : TeamCreateWidget<ModifyTeamInfoWidget>
    {
        public override void Awake()
        {
            base.Awake();
            Utils.FindComponent<Text>(_createTeam.transform, "Text").text = Wrapper.Language.GetStr("ui_team_modifyteam");
            _title.text = Wrapper.Language.GetStr("ui_team_modifyteam");
            // Reads MainRole.Team.TeamConfig directly, so it expects a current config to exist.
            _autoAgree.isOn = MainRole.Team.TeamConfig.is_auto_agree;
            _recruit.isOn = MainRole.Team.TeamConfig.is_recruit;
        }

        protected override void OnCreateButtonClick()
        {
            MainRole.Team.TeamConfigNtf(_teamConfig);
        }
    }
}
