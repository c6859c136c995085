/*
 * Plays the login-side jobs through the host example as scripts of text commands (click or type on
 * a widget path, wait, show, quit) and checks the listing each show prints. Helpers return command
 * arrays that tests concatenate in order: ToLogin, LogIn, CreateRole, then entering the world,
 * which ToWorld chains together. Play flattens the parts, runs them through HostRun and cuts the
 * output into one screen per show. J6 instead feeds the host process line by line and opens its
 * own TCP connection to log the same account in a second time.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Herm;
using Lannono.Proto.CS;
using ProtoBuf;
using ProtoBuf.Meta;
using Xunit;

namespace Lannono.Tests
{
    // Jobs J1-J7 of analysis/jobs.md, played through the host example as a new player (PlayerPrefs empty each run).
    public class LoginJobsTests
    {
        /// <summary>
        /// Widget paths as a show listing prints them, root first. The internal ones are reused by
        /// the other job test classes.
        /// </summary>
        private const string Agreement = "Canvas/Middle/LayoutUserAgreementWidget(Clone)/UserAgreementWidget(Clone)";
        private const string Login = "Canvas/Middle/LayoutLogin(Clone)";
        private const string Create = "Canvas/Middle/LayoutRoleCreateWidget(Clone)/RoleCreateWidget(Clone)";
        internal const string Select = "Canvas/Middle/LayoutRoleSelectWidget(Clone)/RoleSelectWidget(Clone)";
        internal const string Hud = "Canvas/Middle/LayoutMainWidget(Clone)";
        internal const string Menu = Hud + "/MenuWidget(Clone)/TopBtnNodes";

        // Accept the agreement and choose the one server.
        private static readonly string[] ToLogin =
        {
            "click " + Agreement + "/bg/Affirm",
            "click " + Login + "/Login(Clone)/LastArea",
            "click " + Login + "/ServerListWidget(Clone)/RightList/VerticalScrollRect/Container/ServerItemTab(Clone)/Button",
        };

        /// <summary>
        /// A server must already be chosen, or Start raises the select-server message instead of
        /// the account form (see J2).
        /// </summary>
        internal static string[] LogIn(string account)
        {
            return new[] { "click " + Login + "/Login(Clone)/StartBtn", "type " + Login + "/AccountLoginWidget(Clone)/bg/InputField_user " + account,
                           "click " + Login + "/AccountLoginWidget(Clone)/bg/login", "wait 60" };
        }

        /// <summary>
        /// An empty or taken name leaves the create screen up (see J4).
        /// </summary>
        internal static string[] CreateRole(string name)
        {
            return new[] { "type " + Create + "/InputName " + name, "click " + Create + "/Create", "wait 60" };
        }

        // A new account's first role, entered: the HUD is up after this.
        internal static string[] ToWorld(string account)
        {
            // The role is named Hero_ plus the account, which J7 checks on the role list.
            return ToLogin.Concat(LogIn(account)).Concat(CreateRole("Hero_" + account)).Concat(new[] { "click " + Select + "/start", "wait 200" }).ToArray();
        }

        // The `show` listings of a run, in order.
        private static string[] Screens(string output)
        {
            // Every output line that is exactly Canvas starts a listing and is itself dropped, and
            // Skip(1) drops what came before the first one. For the lines log, Canvas, A, Canvas,
            // B the split yields three pieces and two screens remain, A and B.
            return Regex.Split(output, "^Canvas$", RegexOptions.Multiline).Skip(1).ToArray();
        }

        internal static string[] Play(params string[][] parts)
        {
            // The parts run in the given order as one script, so screens[i] is the listing of the
            // i-th show across all parts.
            HostRun run = HostRun.Play(parts.SelectMany(p => p).ToArray());
            return Screens(run.Out);
        }

        [Fact]
        public void J1_TheFirstStartShowsTheAgreementAndAcceptingItOpensTheLogin()
        {
            string[] screens = Play(new[] { "show", "click " + Agreement + "/bg/Affirm", "show" });

            Assert.Contains(Agreement + "/bg/Affirm", screens[0]);
            Assert.DoesNotContain(Login, screens[0]);
            Assert.Contains(Login + "/Login(Clone)/StartBtn", screens[1]);
            Assert.DoesNotContain("LayoutUserAgreementWidget", screens[1]);
        }

        [Fact]
        public void J2_LoginAsksForAServerUntilOneIsChosenFromTheList()
        {
            // Start before a server is chosen shows the message box (screen 0). Ok then LastArea
            // opens the server list (screen 1), and picking Local and pressing Start again reaches
            // the account form (screen 2).
            string[] screens = Play(new[]
            {
                "click " + Agreement + "/bg/Affirm", "click " + Login + "/Login(Clone)/StartBtn", "show",
                "click Canvas/Top/MessageBox(Clone)/Panel/Ok", "click " + Login + "/Login(Clone)/LastArea", "show",
                "click " + Login + "/ServerListWidget(Clone)/RightList/VerticalScrollRect/Container/ServerItemTab(Clone)/Button",
                "click " + Login + "/Login(Clone)/StartBtn", "show",
            });

            Assert.Contains("Panel/Content  \"ui_please_select_server\"", screens[0]);
            Assert.DoesNotContain("AccountLoginWidget", screens[0]);
            Assert.Contains("ServerItemTab(Clone)/Button/Text  \"Local\"", screens[1]);
            Assert.Contains(Login + "/Login(Clone)/LastArea/Text  \"Local\"", screens[2]);
            Assert.DoesNotContain("ServerListWidget", screens[2]);
            Assert.Contains(Login + "/AccountLoginWidget(Clone)/bg/login", screens[2]);
        }

        [Fact]
        public void J3_ANewAccountLogsInAndIsOfferedRoleCreation()
        {
            string[] screens = Play(ToLogin, LogIn("j3"), new[] { "show" });

            Assert.Contains(Create + "/Create", screens[0]);
            Assert.DoesNotContain(Login, screens[0]);
        }

        [Fact]
        public void J4_RolesAreCreatedUnlessTheNameIsEmptyOrTakenAndBothAreListed()
        {
            // Screens in order: 0 is the empty-name attempt and 1 the list after Hero. 2 is the
            // create screen opened from the empty role2 slot. For 3, Take(2) drops CreateRole's
            // wait, so the repeated Hero is followed by wait 15. 4 is the list after the female
            // Maid.
            string[] screens = Play(ToLogin, LogIn("j4"),
                new[] { "click " + Create + "/Create", "wait 5", "show" },
                CreateRole("Hero"), new[] { "show", "click " + Select + "/roles/role2", "show" },
                CreateRole("Hero").Take(2).ToArray(), new[] { "wait 15", "show" },
                new[] { "click " + Create + "/Sex/Choice/female" }, CreateRole("Maid"), new[] { "show" });

            // The empty name: the code's own check answers and the screen stays.
            Assert.Contains("Canvas/Top/PromptBox(Clone)/Text  \"ui_login_inputname\"", screens[0]);
            Assert.Contains(Create + "/Create", screens[0]);
            Assert.Contains(Select + "/roles/role1/role/name  \"Hero\"", screens[1]);
            Assert.Contains(Select + "/roles/role2/empty", screens[1]);
            Assert.Contains(Create + "/Create", screens[2]);
            // The taken name: the server refuses it, the prompt names the status, the screen stays.
            Assert.Contains("Canvas/Top/PromptBox(Clone)/Text  \"RoleNameExist\"", screens[3]);
            Assert.Contains(Create + "/Create", screens[3]);
            Assert.Contains(Select + "/roles/role1/role/name  \"Hero\"", screens[4]);
            Assert.Contains(Select + "/roles/role2/role/name  \"Maid\"", screens[4]);
            Assert.Contains(Select + "/roles/role3/empty", screens[4]);
        }

        [Fact]
        public void J5_EnteringTheWorldWithARoleShowsTheHud()
        {
            string[] screens = Play(ToWorld("j5"), new[] { "show" });

            Assert.Contains(Hud + "/MainWidget(Clone)", screens[0]);
            Assert.Contains(Menu + "/btn_menu", screens[0]);
            Assert.Contains(Hud + "/SkillBoard(Clone)/btn_skill_bg_0", screens[0]);
            Assert.Contains(Hud + "/MapWidget(Clone)/Bg/Text_name  \"scene_town\"", screens[0]);
            Assert.Contains(Hud + "/UIHead(Clone)/head/HpSlider/Text_percent  \"100%\"", screens[0]);
            Assert.Contains(Hud + "/UIHead(Clone)/head/bg_Lv/Text_value  \"1\"", screens[0]);
            Assert.DoesNotContain("Loading(Clone)", screens[0]);
            Assert.DoesNotContain("LayoutRoleSelectWidget", screens[0]);
        }

        [Fact]
        public async Task J6_ALostConnectionInTheWorldIsReconnected()
        {
            // The connection must drop once the HUD is up, so this run is fed line by line, not through HostRun.
            using (Process host = HostRun.Start())
            {
                // Read on its own task from the start, so all the host writes to its error stream
                // is kept for the check after the reconnect.
                Task<string> errors = host.StandardError.ReadToEndAsync();
                try
                {
                    foreach (string command in ToWorld("j6").Append("show"))
                    {
                        host.StandardInput.WriteLine(command);
                    }
                    host.StandardInput.Flush();
                    // Reads on a pool thread until the HUD's root line appears in a show listing.
                    // WaitAsync fails the test with a TimeoutException after 60 seconds.
                    bool inWorld = await Task.Run(() =>
                    {
                        string line;
                        while ((line = host.StandardOutput.ReadLine()) != null && line != Hud) { }
                        // False only when the host's output ended before the HUD line.
                        return line != null;
                    }).WaitAsync(TimeSpan.FromSeconds(60));
                    Assert.True(inWorld, "the HUD never showed");

                    // The account logs in from elsewhere: the server closes the host's connection.
                    SecondLogin("j6");
                    // The first show catches the reconnect widget during the drop, and the second,
                    // after wait 300, catches the restored HUD.
                    foreach (string command in new[] { "wait 20", "show", "wait 300", "show", "quit" })
                    {
                        host.StandardInput.WriteLine(command);
                    }
                    host.StandardInput.Close();
                    // The reader above stopped inside the first listing, right after the HUD line.
                    // The rest of that listing comes before the next Canvas line and is dropped by
                    // Skip(1) in Screens, so screens[0] is the show after wait 20.
                    string[] screens = Screens(await host.StandardOutput.ReadToEndAsync().WaitAsync(TimeSpan.FromSeconds(60)));

                    Assert.Contains("ReconnectWidget(Clone)", screens[0]);
                    Assert.Contains("收到重连协议回应 :1", await errors);
                    Assert.DoesNotContain("ReconnectWidget(Clone)", screens[1]);
                    Assert.Contains(Hud + "/MainWidget(Clone)", screens[1]);
                }
                finally
                {
                    // Kill(true) ends the host and its child processes if an assert or a timeout
                    // left it running.
                    if (!host.HasExited)
                    {
                        host.Kill(true);
                    }
                }
            }
        }

        // A LoginReq for the account on a connection of its own, as another client would send it.
        private static void SecondLogin(string account)
        {
            // A connection separate from the host's own, to the loopback address on Frames.Port.
            using (var client = new TcpClient("127.0.0.1", Frames.Port))
            {
                Frames.Write(client.GetStream(), new MsgBody { msg_id = MsgNo.LoginReq }, new LoginReq { account = account });
                // One reply frame is read and discarded before the using block closes the
                // connection.
                Frames.Read(client.GetStream());
            }
        }

        [Fact]
        public void J7_LoggingOutFromTheOptionsOrTheRoleListReturnsToLoginAndTheRolesStay()
        {
            // The options' login button returns to the login page without the agreement (screen
            // 0). Logging in again lists the role (screen 1), and the role list's exit returns to
            // the login page (screen 2).
            string[] screens = Play(ToWorld("j7"),
                new[] { "click " + Menu + "/btn_menu", "wait 30", "click " + Menu + "/FunctionButton_UP/set", "wait 30",
                        "click Canvas/Middle/LayoutTopWidget(Clone)/OptionBaseWidget(Clone)/bg/bg_bottom/Button_login", "wait 60", "show" },
                LogIn("j7"), new[] { "show", "click " + Select + "/exit", "wait 30", "show" });

            Assert.Contains(Login + "/Login(Clone)/StartBtn", screens[0]);
            Assert.DoesNotContain(Hud, screens[0]);
            Assert.DoesNotContain("LayoutUserAgreementWidget", screens[0]);
            Assert.Contains(Select + "/roles/role1/role/name  \"Hero_j7\"", screens[1]);
            Assert.Contains(Login + "/Login(Clone)/StartBtn", screens[2]);
            Assert.DoesNotContain(Select, screens[2]);
        }
    }
}
