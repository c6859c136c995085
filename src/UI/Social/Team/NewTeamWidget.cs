/*
 * Team creation form: Awake fills the title and field labels and defaults the team name to the
 * player's role name, and the button sends the form's config as a team creation notice.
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
    public class NewTeamWidget : TeamCreateWidget<NewTeamWidget>
    {
        public override void Awake()
        {
            base.Awake();
            Utils.FindComponent<Text>(_createTeam.transform, "Text").text = Wrapper.Language.GetStr("ui_team_createteam");
            string pColor = "ui_newTeam_title_color";
            string cColor = "ui_newTeam_childTitle_color";
            // The color keys give format strings that wrap the localized label passed as their
            // first argument.
            _title.text = string.Format(Wrapper.Language.GetStr(pColor), Wrapper.Language.GetStr("ui_team_createteam"));
            _target.text = string.Format(Wrapper.Language.GetStr(cColor), Wrapper.Language.GetStr("ui_team_target"));
            _level.text = string.Format(Wrapper.Language.GetStr(cColor), Wrapper.Language.GetStr("ui_playing_minlevel"));
            _teamName.text = MainRole.RoleInfo.name;
        }

        protected override void OnCreateButtonClick()
        {
            MainRole.Team.TeamCreateNtf(_teamConfig);
        }
    }
}
