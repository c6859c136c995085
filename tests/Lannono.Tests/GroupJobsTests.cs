using System.Linq;
using Xunit;
using static Lannono.Tests.LoginJobsTests;

namespace Lannono.Tests
{
    // Jobs J27-J28 of analysis/jobs.md (team, guild), played through the host example.
    public class GroupJobsTests
    {
        private const string Top = "Canvas/Middle/LayoutTopWidget(Clone)";
        private const string List = Top + "/GuildListWidget(Clone)";
        private const string Row = List + "/bg/ScrollView/Content/GuildItem(Clone)";
        private const string CreatePanel = Top + "/GuildCreatePanel(Clone)/bg";
        private const string Panel = Top + "/GuildPanelWidget(Clone)";

        private static readonly string[] OpenGuild = { "click " + Menu + "/btn_menu", "wait 30", "click " + Menu + "/FunctionButton_UP/guild", "wait 60" };

        private static string[] CreateGuild(string name, int wait)
        {
            return new[] { "click " + List + "/bg/Btn_create", "wait 5", "type " + CreatePanel + "/InputField " + name, "click " + CreatePanel + "/Btn_accept", "wait " + wait };
        }

        // Back to the HUD, then log out from the options.
        private static readonly string[] Logout =
        {
            "click " + Top + "/TopWidget(Clone)/ButtonBack", "wait 20", "click " + Menu + "/btn_menu", "wait 30",
            "click " + Menu + "/FunctionButton_UP/set", "wait 30", "click " + Top + "/OptionBaseWidget(Clone)/bg/bg_bottom/Button_login", "wait 60",
        };

        // Log out and enter with another account's new role.
        private static string[] Relog(string account)
        {
            return Logout.Concat(LogIn(account)).Concat(CreateRole("Hero_" + account)).Concat(new[] { "click " + Select + "/start", "wait 200" }).ToArray();
        }

        [Fact]
        public void J28_AGuildIsCreatedListedJoinedAndLeftAndATakenNameIsRefused()
        {
            string[] screens = Play(ToWorld("g1"), OpenGuild, new[] { "show" }, CreateGuild("Lions", 60), new[] { "show" },
                Relog("g2"), OpenGuild, new[] { "show" }, CreateGuild("Lions", 15), new[] { "show" },
                new[] { "click " + CreatePanel + "/Btn_exit", "click " + Row + "/Btn_join", "wait 80", "show" },
                new[] { "click " + Panel + "/bg_right/btn_leave", "wait 5", "click Canvas/Top/MessageBox(Clone)/Panel/Ok", "wait 30" },
                OpenGuild, new[] { "show" });

            // No guild yet: the list is empty.
            Assert.Contains(List + "/bg/Btn_create", screens[0]);
            Assert.DoesNotContain("GuildItem(Clone)", screens[0]);
            // Created: the guild's own screen, its chairman (office 1) is the creator.
            Assert.Contains(Panel + "/bg_left/Text_title  \"Lions\"", screens[1]);
            Assert.Contains(Panel + "/bg_left/Text_leader/Value  \"Hero_g1\"", screens[1]);
            Assert.Contains(Panel + "/bg_left/Text_member/Value  \"1/10\"", screens[1]);
            Assert.Contains(Panel + "/bg_right/Text_work/Value  \"ui_guild_off_1\"", screens[1]);
            // Another player sees it in the list.
            Assert.Contains(Row + "/name  \"Lions\"", screens[2]);
            Assert.Contains(Row + "/leader  \"Hero_g1\"", screens[2]);
            Assert.Contains(Row + "/number  \"1/10\"", screens[2]);
            // Its name is taken: refused, the list stays.
            Assert.Contains("Canvas/Top/PromptBox(Clone)/Text  \"GuildNameExist\"", screens[3]);
            Assert.Contains(List + "/bg/Btn_create", screens[3]);
            Assert.DoesNotContain(Panel, screens[3]);
            // Joined: a member (office 4) of a guild of two.
            Assert.Contains(Panel + "/bg_left/Text_title  \"Lions\"", screens[4]);
            Assert.Contains(Panel + "/bg_left/Text_member/Value  \"2/10\"", screens[4]);
            Assert.Contains(Panel + "/bg_right/Text_name/Value  \"Hero_g2\"", screens[4]);
            Assert.Contains(Panel + "/bg_right/Text_work/Value  \"ui_guild_off_4\"", screens[4]);
            // Left: the list again, the guild back to one member.
            Assert.Contains(Row + "/number  \"1/10\"", screens[5]);
            Assert.DoesNotContain(Panel, screens[5]);
        }
    

        private const string TeamTab = Hud + "/LeftTabWidget(Clone)/element/ScrollView/Content/DefaultTabLevel2(Clone)#2";
        private const string HudTeam = Hud + "/LeftTabWidget(Clone)/show/TeamWidget(Clone)";
        private const string TeamForm = Top + "/TeamCreateWidget(Clone)/bg";

        [Fact]
        public void J27_ATeamIsCreatedFromTheHudRetargetedAndLeft()
        {
            string[] screens = Play(ToWorld("t1"),
                new[] { "click " + TeamTab, "wait 30", "show", "click " + HudTeam + "/noTeam/createTeam", "wait 30",
                        "type " + TeamForm + "/teamname Wolves", "click " + TeamForm + "/createTeam", "wait 60", "show",
                        "click " + Top + "/MyTeamWidget(Clone)/bg/target/Button", "wait 20",
                        "click " + TeamForm + "/element/ScrollView/content/RecruitBigTab(Clone)#2",
                        "click " + TeamForm + "/element/ScrollView/content/bigTabList/RecruitSmallTab(Clone)", "click " + TeamForm + "/createTeam", "wait 30", "show",
                        "click " + Top + "/TopWidget(Clone)/ButtonBack", "wait 30", "show", "click " + HudTeam + "/haveTeam/quit", "wait 30", "show" });

            Assert.Contains(HudTeam + "/noTeam/createTeam", screens[0]);
            // Created: the captain fills the first slot of the team screen, the others wait for invites.
            Assert.Contains(Top + "/TeammateWidget(Clone)/plane/role1/roleInfo/info/name  \"Hero_t1\"", screens[1]);
            Assert.Contains(Top + "/TeammateWidget(Clone)/plane/role2/invite", screens[1]);
            Assert.Contains(Top + "/MyTeamWidget(Clone)/bg/target/name  \"目标：ui_team_notarget(0)\"", screens[1]);
            // Modified: the team's target is the playing chosen.
            Assert.Contains(Top + "/MyTeamWidget(Clone)/bg/target/name  \"目标：playing_dungeon_cave(0)\"", screens[2]);
            Assert.Contains(HudTeam + "/haveTeam/Container/TeamWidgetTeammate(Clone)/Text_name  \"Hero_t1\"", screens[3]);
            Assert.Contains(HudTeam + "/haveTeam/Container/TeamWidgetTeammate(Clone)/leader", screens[3]);
            // Left: no team again.
            Assert.Contains(HudTeam + "/noTeam/createTeam", screens[4]);
            Assert.DoesNotContain(HudTeam + "/haveTeam", screens[4]);
        }
    }
}
