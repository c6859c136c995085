using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Herm;
using Lannono.Proto.CS;
using Xunit;
using static Lannono.Tests.LoginJobsTests;

namespace Lannono.Tests
{
    // Jobs J17, J18 and J21's info tab of analysis/jobs.md (daily goals, dungeons, role info), played through the host example.
    public class PlayingJobsTests
    {
        private const string Top = "Canvas/Middle/LayoutTopWidget(Clone)";
        private const string Adventure = Hud + "/ButtonWidget(Clone)/Btn_adventure";
        private const string AdventureTab = Top + "/LeftTabWidget(Clone)/element/ScrollView/Content/MyTeamWidgetTab(Clone)";
        private const string Dialog = "Canvas/Middle/LayoutDialogWidget(Clone)/DialogWidget(Clone)";
        private const string DialogButton = Dialog + "/dialoginfo/button/npc/NPCDialogDefaultTab(Clone)";
        private const string Target = Hud + "/ButtonWidget(Clone)/PlayingTargetWidget(Clone)/bg";
        private const string Arena = Hud + "/ButtonWidget(Clone)/SurvivalArenaWidget(Clone)/bg";
        internal const string Clearing = "Canvas/Middle/LayoutClearingWidget(Clone)/ClearingWidget(Clone)";
        private const string Goals = Top + "/DailyGoalsWidget(Clone)";
        private const string FirstBox = Goals + "/RewardPlate/ActiveReward/ActiveBoxs/DailyGoalsAwardWidget(Clone)/getBtn";
        private const string InfoCount = Top + "/RoleInfoWidget(Clone)/ScrollView/Viewport/Content/RoleInfoGridWidget(Clone)#4";

        // The adventure panel's gold challenge tab: its start button walks to the dungeon guard, whose dialog opens.
        internal static readonly string[] ToGuard = Walk(400);

        // That walk, waiting the frames given (fewer from near the guard).
        private static string[] Walk(int wait)
        {
            return new[] { "click " + Adventure, "wait 30", "click " + AdventureTab + "#3", "wait 30",
                           "click " + Top + "/DungeonWidget(Clone)/bg/StartButton", "wait " + wait };
        }

        // At the guard: the dungeon's button (first: the cave, second: the nest), then "enter" on its dialog.
        internal static string[] Enter(string button, int wait)
        {
            return new[] { "click " + DialogButton + button, "wait 30", "click " + DialogButton, "wait " + wait };
        }

        // In the cave: the target switch picks its boss, and the attack key hits it until it dies.
        internal static readonly string[] KillTheBoss =
            new[] { "click " + Hud + "/SkillBoard(Clone)/bg_switch/btn_switch", "wait 30" }.Concat(Enumerable.Repeat(new[] { "key J 3", "wait 80" }, 8).SelectMany(k => k)).ToArray();

        // The clearing award accepted, and once out of battle the target HUD's leave button.
        private static readonly string[] Leave = { "click " + Clearing + "/accept", "wait 200", "click " + Target + "/leave", "wait 300" };

        // The bag's role panel, its info tab.
        private static readonly string[] ToRoleInfo =
        {
            "click " + Menu + "/btn_menu", "wait 30", "click " + Menu + "/FunctionButton_UP/bag", "wait 30",
            "click " + Top + "/LeftTabWidget(Clone)/element/ScrollView/Content/DefaultTab(Clone)#4", "wait 60",
        };

        [Fact]
        public void J17_ADailyGoalAwardIsRefusedBeforeItsActivenessAndClaimedOnceAfterADungeon()
        {
            string[] screens = Play(ToWorld("p17"), new[] { "click " + Adventure, "wait 30", "click " + FirstBox, "wait 20", "show",
                                                           "click " + Top + "/TopWidget(Clone)/ButtonBack", "wait 30" },
                ToGuard, Enter("", 400), KillTheBoss, Leave,
                new[] { "click " + Adventure, "wait 30", "show", "click " + FirstBox, "wait 30", "show", "click " + FirstBox, "wait 10", "show",
                        "click " + Goals + "/RewardPlate/Calendar", "wait 10", "show" });

            // Before: no activeness, so the box only shows its award's tip.
            Assert.Contains(Goals + "/RewardPlate/Active/Num/Text  \"0/250\"", screens[0]);
            Assert.Contains("Canvas/Top/BagTips(Clone)/ItemTips/ItemTips(Clone)/Name  \"<color=ui_color_qtwhite>item_hp_small</color>\"", screens[0]);
            Assert.DoesNotContain("ui_rolemsg_additem", screens[0]);
            // The cleared cave is the dungeon goal: 80 activeness, and the 25 box opens once.
            Assert.Contains(Goals + "/DayTarget/Content/DailyGoalsTabWidget(Clone)#2/count/Text  \"1/1\"", screens[1]);
            Assert.Contains(Goals + "/RewardPlate/Active/Num/Text  \"80/250\"", screens[1]);
            Assert.Contains(FirstBox + "/TextBG/Text  \"ui_pray_canOpen\"", screens[1]);
            Assert.Contains("Canvas/Top/PromptBox(Clone)/Text  \"ui_rolemsg_additem item_hp_small * 1\"", screens[2]);
            Assert.Contains(FirstBox + "/TextBG/Text  \"ui_pray_open\"", screens[2]);
            // Claimed again: refused, and prompted once.
            Assert.Single(Regex.Matches(screens[3], "\"OpenBox_HaveGot\""));
            // The weekly calendar lists the playings of the adventure panel's tabs and the arena, each on every day.
            string[] listed = { "playing_multi", "playing_gold", "playing_materials", "playing_arena", "playing_wild_boss" };
            for (int i = 0; i < listed.Length; i++)
            {
                string row = Top + "/InstanceAdventureWeekCalendarWidget(Clone)/adventures/content/InstanceTimeLine(Clone)" + (i == 0 ? "" : "#" + (i + 1));
                Assert.Contains(row + "/time  \"00:00~23:59\"", screens[4]);
                Assert.Contains(row + "/sunday  \"" + listed[i] + "\"", screens[4]);
            }
        }

        [Fact]
        public void J18_TheCaveAndTheAdventureTabsPlayingsAreEnteredFromTheGuardClearedAndLeftWhileTheNestRefusesALevelOneRole()
        {
            string[] screens = Play(ToWorld("p18"), FightJobsTests.ToField, ToGuard, new[] { "show" }, Enter("#2", 10), new[] { "show" },
                Walk(100), new[] { "click " + DialogButton + "#5", "wait 30", "click " + DialogButton + "#2", "wait 30", "show" }, Walk(100),
                Enter("", 400), new[] { "show" }, KillTheBoss, new[] { "click " + Clearing + "/item/items/BagGridWidget(Clone)", "wait 10", "show" },
                Leave, new[] { "show" },
                Walk(100), Enter("#5", 400), new[] { "show" }, KillTheBoss, new[] { "show", "click " + Clearing + "/accept" }, Walk(400),
                Enter("#5", 400), new[] { "show" }, ToRoleInfo, new[] { "show" });

            // Pressed in the field, the start button closed the adventure panel and walked to the guard, on from the town's
            // map point; the guard's dialog offers the playings of the panel's tabs too.
            Assert.Contains(Dialog + "/dialoginfo/name  \"npc_guard\"", screens[0]);
            Assert.Contains(DialogButton + "#2/Text  \"playing_dungeon_nest\"", screens[0]);
            string[] tabs = { "playing_gold", "playing_materials", "playing_wild_boss", "playing_multi", "playing_active" };
            for (int i = 0; i < tabs.Length; i++)
            {
                Assert.Contains(DialogButton + "#" + (i + 5) + "/Text  \"" + tabs[i] + "\"", screens[0]);
            }
            // Refused with one prompt, the handler's, which names the dungeon.
            Assert.Contains("Canvas/Top/PromptBox(Clone)/Text  \"playing_dungeon_nestPRIORITY_NOT_REACHED\"", screens[1]);
            Assert.DoesNotContain("PromptBox(Clone)#2", screens[1]);
            Assert.Contains(Hud + "/MapWidget(Clone)/Bg/Text_name  \"scene_town\"", screens[1]);
            Assert.DoesNotContain("DungeonWidget", screens[1]);
            // The gold challenge's dialog closed: nothing entered.
            Assert.Contains(Hud + "/MapWidget(Clone)/Bg/Text_name  \"scene_town\"", screens[2]);
            Assert.DoesNotContain(Dialog, screens[2]);
            // In the cave: its HUD names the boss to kill.
            Assert.Contains(Hud + "/MapWidget(Clone)/Bg/Text_name  \"scene_dungeon\"", screens[3]);
            Assert.Contains(Target + "/content/text  \"ui_playing_killmonster monster_cave_boss\"", screens[3]);
            // Its award grid shows the item, which a tap shows in its tip.
            Assert.Contains(Clearing + "/item/items/BagGridWidget(Clone)/Count  \"2\"", screens[4]);
            Assert.Contains(Clearing + "/item/items/BagGridWidget(Clone)/Icon", screens[4]);
            Assert.Contains("Canvas/Top/BagTips(Clone)/ItemTips/ItemTips(Clone)/Name  \"<color=ui_color_qtwhite>item_hp_small</color>\"", screens[4]);
            // Cleared, the notice counts down the seconds until the run closes.
            Assert.Matches("\"ui_playing_fighting_finish0[0-9]ui_playing_fighting_close\"", screens[4]);
            // Left: back where the role came from, with a try fewer.
            Assert.Contains(Hud + "/MapWidget(Clone)/Bg/Text_name  \"scene_town\"", screens[5]);
            Assert.DoesNotContain("PlayingTargetWidget", screens[5]);
            // The gold challenge runs as the cave does, with no screen of its own: cleared for its gold, its start
            // button walks out of it, and the guard lets the role in again.
            Assert.Contains(Hud + "/MapWidget(Clone)/Bg/Text_name  \"scene_dungeon\"", screens[6]);
            Assert.DoesNotContain("Btn_adventure", screens[6]);
            Assert.Contains(Clearing + "/item/items/BagGridWidget(Clone)/Count  \"1000\"", screens[7]);
            Assert.Contains(Hud + "/MapWidget(Clone)/Bg/Text_name  \"scene_dungeon\"", screens[8]);
            Assert.Contains(InfoCount + "/txtValue  \"2\"", screens[9]);
        }

        [Fact]
        public void J18_TheSkyTowerTabShowsTheTowerAndWalksToItAutoRunClearsItsFloorsAndLetsTheRoleLeaveAndItsUsedTryRefusesItThen()
        {
            const string Tower = Hud + "/ButtonWidget(Clone)/PlayingTowerWidget(Clone)/bg";
            const string Panel = Top + "/DungeonWidget(Clone)/bg";
            const string SubTab = Panel + "/element/ScrollView/Content/DungeonWidgetTab(Clone)";
            const string Towers = Panel + "/model/Towers(Clone)/modelPanel";
            const string AutoRun = "click " + Menu + "/autoPlaying/btn_autoPlay";
            // The adventure tab's sky tower sub-tab, the other sub-tab and back, the tower's slot; its start button
            // walks to the guard. In the tower the auto run clears the first floor and, left on, the second; the role then
            // leaves.
            string[] screens = Play(ToWorld("p18t"),
                new[] { "click " + Adventure, "wait 30", "click " + AdventureTab + "#2", "wait 30", "click " + SubTab + "#2", "wait 30", "show",
                        "click " + SubTab, "wait 30", "show", "click " + SubTab + "#2", "wait 30", "click " + Towers + "/tower1", "wait 30",
                        "click " + Panel + "/StartButton", "wait 400" },
                Enter("#3", 400), new[] { "show", AutoRun, "wait 500", "click " + Tower + "/toNext", "wait 550", "show" },
                new[] { "click " + Clearing + "/accept", "wait 200", "show", "click " + Tower + "/leave", "wait 300" },
                ToGuard, Enter("#3", 10), new[] { "show" });

            Assert.Contains(Towers + "/tower1/Text  \"playing_tower_1\"", screens[0]);
            Assert.Contains(Panel + "/desc/title_1/title  \"playing_tower_1\"", screens[0]);
            Assert.Contains(Panel + "/desc/title_1/title  \"playing_active\"", screens[1]);
            Assert.DoesNotContain(Towers, screens[1]);
            Assert.Contains(Tower + "/title  \"playing_tower_1\"", screens[2]);
            Assert.Contains(Menu + "/autoPlaying/btn_autoPlay", screens[2]);
            // The next floor opens once a floor is cleared: the auto run cleared the first, then the second, the last.
            Assert.Contains(Clearing + "/item/items/BagGridWidget(Clone)/Count  \"2\"", screens[3]);
            Assert.Contains(Tower + "/title  \"playing_tower_2\"", screens[4]);
            // Its boss stays down: the auto run, still on, fights nothing, so the role can leave.
            Assert.Contains(Hud + "/MenuWidget(Clone)/AutoBattle", screens[4]);
            Assert.DoesNotContain("UIHead(Clone)#2/head", screens[4]);
            // The tower's one try a day is used: it refuses the role now.
            Assert.Contains("Canvas/Top/PromptBox(Clone)/Text  \"PLAYING_TRIES_USED_UP\"", screens[5]);
            Assert.Contains(Hud + "/MapWidget(Clone)/Bg/Text_name  \"scene_town\"", screens[5]);
        }

        [Fact]
        public void J18_TheArenaGathersItsPlayersWhereTheyStandOneWhoCancelsStaysOutAndAWonArenaTakesTheRoleBack()
        {
            const string JoinCount = Hud + "/ButtonWidget(Clone)/PlayingJoinCountWidget(Clone)/bg";
            string[] screens = Play(ToWorld("p18a"), ToGuard, Enter("#4", 30), new[] { "show", "click " + JoinCount + "/cancel", "wait 1300", "show" },
                Walk(100),
                Enter("#4", 1300), new[] { "show" }, KillTheBoss, new[] { "show", "click " + Clearing + "/accept", "wait 200", "show", "wait 1100", "show" });

            Assert.Contains(JoinCount + "/title  \"playing_arena\"", screens[0]);
            Assert.Contains(JoinCount + "/count/Text  \"1\"", screens[0]);
            Assert.Contains(Hud + "/MapWidget(Clone)/Bg/Text_name  \"scene_town\"", screens[0]);
            // Cancelled: the gathering went on without the role.
            Assert.Contains(Hud + "/MapWidget(Clone)/Bg/Text_name  \"scene_town\"", screens[1]);
            Assert.DoesNotContain("PlayingJoinCountWidget", screens[1]);
            Assert.DoesNotContain("SurvivalArenaWidget", screens[1]);
            // Waited out: the arena took the role in.
            Assert.Contains(Hud + "/MapWidget(Clone)/Bg/Text_name  \"scene_dungeon\"", screens[2]);
            Assert.Contains(Arena + "/leave/Text  \"ui_playing_leave\"", screens[2]);
            // Its score shows the role alone in it: the one who cancelled is not counted.
            Assert.Contains(Arena + "/score/blue  \"1\"", screens[2]);
            Assert.Contains(Arena + "/score/red  \"0\"", screens[2]);
            // Won: its clearing shows the award; accepted, the arena's screen is gone, and the arena then closes and takes
            // the role back.
            Assert.Contains(Clearing + "/item/items/BagGridWidget(Clone)/Count  \"2\"", screens[3]);
            Assert.Contains(Hud + "/MapWidget(Clone)/Bg/Text_name  \"scene_dungeon\"", screens[4]);
            Assert.DoesNotContain("SurvivalArenaWidget", screens[4]);
            Assert.Contains(Hud + "/MapWidget(Clone)/Bg/Text_name  \"scene_town\"", screens[5]);
            Assert.DoesNotContain("ClearingWidget", screens[5]);
        }

        [Fact]
        public async Task J18_ATeamOfTwoEntersTheCaveOnceItsMemberAcceptsTheCaptainsReadyRoundAndTheArenaCountsTheTwo()
        {
            const string TeamReady = "Canvas/Middle/LayoutTeamReadyWidget(Clone)/TeamReadyWidget(Clone)/bg";
            // The host plays the member; the captain is another player's client on a connection of its own.
            using (Process host = HostRun.Start())
            using (TcpClient captain = new TcpClient())
            {
                _ = host.StandardError.ReadToEndAsync();
                StringBuilder output = new StringBuilder();
                Stream stream = null;
                try
                {
                    // Each step's commands end with a `show`; its start means the step is played.
                    async Task Step(params string[] commands)
                    {
                        foreach (string command in commands.Append("show"))
                        {
                            host.StandardInput.WriteLine(command);
                        }
                        host.StandardInput.Flush();
                        await Task.Run(() =>
                        {
                            string line;
                            while ((line = host.StandardOutput.ReadLine()) != null && line != "Canvas")
                            {
                                output.AppendLine(line);
                            }
                            output.AppendLine(line);
                        }).WaitAsync(TimeSpan.FromSeconds(90));
                    }
                    void Captain(int id, object msg)
                    {
                        Frames.Write(stream, new MsgBody { msg_id = id }, msg);
                        Thread.Sleep(200);
                    }

                    // The fresh server numbers roles from 1: the host's role is 1, the captain's 2.
                    await Step(ToWorld("p18m"));
                    captain.Connect("127.0.0.1", Frames.Port);
                    stream = captain.GetStream();
                    _ = Task.Run(() => { try { while (true) { Frames.Read(stream); } } catch (Exception) { } });
                    Captain(MsgNo.LoginReq, new LoginReq { account = "p18c" });
                    Captain(MsgNo.RoleCreateReq, new RoleCreateReq { login_role_info = new LoginRoleInfo { name = "Captain", classes = 1, gender = 1, hair = 1 } });
                    Captain(MsgNo.LoginEnterReq, new LoginEnterReq { active_role_id = 2 });
                    Captain(MsgNo.TeamCreateNtf, new TeamCreateNtf { team_config = new TeamConfig { name = "Cavers" } });
                    Captain(MsgNo.TeamInviteReq, new TeamInviteReq { role_id = 1 });
                    // The invite was taken by itself (auto-agree is the option's default); the captain readies the cave.
                    await Step("wait 30");
                    Captain(MsgNo.PlayingReadyReq, new PlayingReadyReq { playing_id = 201 });
                    await Step("wait 30", "show", "click " + TeamReady + "/refuse", "wait 20");
                    Captain(MsgNo.PlayingReadyReq, new PlayingReadyReq { playing_id = 201 });
                    await Step("wait 30", "click " + TeamReady + "/accept", "wait 400");
                    // Both leave the cave; the captain readies the arena, which takes the two in after its gathering.
                    await Step("click " + Target + "/leave", "wait 300");
                    Captain(MsgNo.PlayingLeaveProtoReq, null);
                    Captain(MsgNo.PlayingReadyReq, new PlayingReadyReq { playing_id = 205 });
                    await Step("wait 30", "click " + TeamReady + "/accept", "wait 1300");
                    host.StandardInput.WriteLine("quit");
                    host.StandardInput.Close();
                    output.Append(await host.StandardOutput.ReadToEndAsync().WaitAsync(TimeSpan.FromSeconds(60)));
                    string[] screens = Regex.Split(output.ToString(), "^Canvas$", RegexOptions.Multiline).Skip(1).ToArray();

                    // The round shows the captain ready and asks the member; a refusal ends it, naming who refused.
                    Assert.Contains(TeamReady + "/panel/role1/roleInfo/name  \"Captain\"", screens[2]);
                    Assert.Contains(TeamReady + "/panel/role1/ready  \"ui_playing_team_isReady\"", screens[2]);
                    Assert.Contains(TeamReady + "/accept", screens[2]);
                    Assert.Contains("Canvas/Top/MessageBox(Clone)/Panel/Content  \"Hero_p18mPLAYING_TEAM_NOT_READY\"", screens[3]);
                    Assert.DoesNotContain("\"PLAYING_TEAM_NOT_READY\"", screens[3]);
                    // Readied again and accepted: the team is in the cave.
                    Assert.Contains(Hud + "/MapWidget(Clone)/Bg/Text_name  \"scene_dungeon\"", screens[4]);
                    Assert.Contains(Target + "/content/text  \"ui_playing_killmonster monster_cave_boss\"", screens[4]);
                    // In the arena its score counts the two taken in.
                    Assert.Contains(Arena + "/score/blue  \"2\"", screens[6]);
                    Assert.Contains(Arena + "/score/red  \"0\"", screens[6]);
                }
                finally
                {
                    if (!host.HasExited)
                    {
                        host.Kill(true);
                    }
                }
            }
        }

        [Fact]
        public void J21_TheRoleInfoTabShowsTheRolesIdAndItsDungeonTriesLeft()
        {
            string[] screens = Play(ToWorld("p21"), ToRoleInfo, new[] { "show" });

            Assert.Contains(Top + "/RoleInfoWidget(Clone)/ScrollView/Viewport/Content/RoleInfoGridWidget(Clone)/txtValue  \"1\"", screens[0]);
            Assert.Contains(InfoCount + "/txtName  \"每日副本次数：\"", screens[0]);
            Assert.Contains(InfoCount + "/txtValue  \"3\"", screens[0]);
        }
    }
}
