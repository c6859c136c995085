/*
 * Kill widget for the survival arena. It requests a fight report on Awake and, for each role row,
 * shows the role's name coloured by side.
 */
using Lannono.Logic;
using Lannono.Logic.Culture;
using Lannono.Proto.CS;
using Lannono.UI.Base;

namespace Lannono.UI.Playing
{
    public class SurvivalArenaKillWidget : KillWidget<SurvivalArenaKillWidget>
    {
        public override void Awake()
        {
            base.Awake();
            MainRole.Playing.PlayingFightReportReq();
        }

        protected override void SetRole(UnityEngine.Transform roleTF, Role role)
        {
            Logic.Fight.Scene scene = Lannono.Base.Singleton<Logic.Fight.Scene>.Instance;
            scene.Unit(role.Id);
            GroupColor groupColor = MainRole.Playing.GetGroupColor(role.Id);
            int teamWho = scene.MainRole.GroupColor;
            UnityEngine.UI.Text name = Utils.FindComponent<UnityEngine.UI.Text>(roleTF, "name");
            name.text = role.RoleInfo.name;
            // The name is blue when the role's group color from MainRole.Playing equals the scene
            // main role's GroupColor, and red for every other group.
            name.color = groupColor == (GroupColor)teamWho
                ? UnityEngine.Color.blue
                : UnityEngine.Color.red;
        }
    }
}
