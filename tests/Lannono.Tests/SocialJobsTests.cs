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
    // Jobs J24-J29 of analysis/jobs.md (mail, friends, chat, rank list), played through the host example.
    public class SocialJobsTests
    {
        private const string Menu = LoginJobsTests.Menu;
        private const string Top = "Canvas/Middle/LayoutTopWidget(Clone)";
        private const string Back = Top + "/TopWidget(Clone)/ButtonBack";
        private const string Mail = Top + "/MailWidget(Clone)";
        private const string Bag = Top + "/NewBagPageWidget(Clone)/bg/ScrollView/Content/BagGridWidget(Clone)";

        // Opens a screen of the HUD's menu.
        private static string[] Open(string button)
        {
            return new[] { "click " + Menu + "/btn_menu", "wait 30", "click " + Menu + "/FunctionButton_UP/" + button, "wait 60", "show" };
        }

        // The lines "<row>[#N]/<rest>" of the screen: one for each row of that name that shows it.
        internal static int Count(string screen, string row, string rest)
        {
            return Regex.Matches(screen, "^" + Regex.Escape(row) + "(#\\d+)?/" + Regex.Escape(rest) + "$", RegexOptions.Multiline).Count;
        }

        [Fact]
        public void J24_TheWelcomeMailIsReadItsItemsClaimedIntoTheBagAndItIsDeleted()
        {
            string[] screens = LoginJobsTests.Play(LoginJobsTests.ToWorld("j24"), Open("bag"), new[] { "click " + Back, "wait 30" },
                Open("mail"), new[] { "click " + Mail + "/bg_detial/btn_accept", "wait 60", "show",
                                      "click " + Mail + "/bg_list/btn_delete", "wait 60", "show", "click " + Back, "wait 30" },
                Open("bag"), new[] { "click " + Back, "wait 30" }, Open("mail"));

            // The first mail opens by itself: the system sender, its text and three stacks to claim.
            Assert.Contains(Mail + "/bg_list/ScrollView/Content/MailListItem(Clone)/Text_title  \"mail_sender_system\"", screens[1]);
            Assert.Contains(Mail + "/bg_detial/Text_title/Text_value  \"mail_title_welcome\"", screens[1]);
            Assert.Equal(new[] { "3", "3", "1" }, Regex.Matches(screens[1], "reaward/ScrollView/Content/BagGridWidget\\(Clone\\)(#\\d+)?/Count  \"(\\d+)\"").Select(m => m.Groups[2].Value));
            Assert.Contains(Mail + "/bg_detial/btn_accept/Text  \"提  取\"", screens[1]);
            // Claimed: nothing left to claim, the button deletes; the stacks are in the bag.
            Assert.DoesNotContain("reaward/ScrollView/Content/BagGridWidget", screens[2]);
            Assert.Contains(Mail + "/bg_detial/btn_accept/Text  \"删  除\"", screens[2]);
            Assert.Equal(Count(screens[0], Bag, "Count  \"3\"") + 2, Count(screens[4], Bag, "Count  \"3\""));
            // "Delete all" removes the claimed mail, on the server too: it is gone when the box is fetched again.
            Assert.Contains(Mail + "/MailEmpty", screens[3]);
            Assert.DoesNotContain("MailListItem", screens[5]);
            Assert.Contains(Mail + "/MailEmpty", screens[5]);
        }

        [Fact]
        public async Task J24_DeletingAllWhileALowerMailIsOpenShowsTheFirstOfThoseLeft()
        {
            using (var host = await LiveHost.InWorld("j24m"))
            using (var bob = new OtherPlayer("j24n"))
            {
                // bob writes to the host, whose box then holds the welcome mail and his.
                bob.Send(MsgNo.MailSendReq, new MailSendReq { receiver_id = bob.Find("Hero_j24m"), mail_info = new Lannono.Proto.Com.MailInfo { title = "hi", content = "hello" } });
                bob.Receive<object>(MsgNo.MailSendRes);
                string[] screens = await host.Finish(Open("mail").Concat(new[] { "click " + Mail + "/bg_list/ScrollView/Content/MailListItem(Clone)#2", "wait 20", "show",
                                                                                   "click " + Mail + "/bg_list/btn_delete", "wait 60", "show" }).ToArray());

                Assert.Contains(Mail + "/bg_detial/Text_title/Text_value  \"hi\"", screens[1]);
                // His mail, with nothing to claim, is deleted; the welcome mail's items are claimed and it shows.
                Assert.DoesNotContain("MailListItem(Clone)#2", screens[2]);
                Assert.Contains(Mail + "/bg_detial/Text_title/Text_value  \"mail_title_welcome\"", screens[2]);
            }
        }

        [Fact]
        public async Task J26_FriendRequestsFromOtherPlayersAreAcceptedOrRefusedFromTheHud()
        {
            const string Request = LoginJobsTests.Hud + "/ButtonWidget(Clone)/tips/ButtonWidgetBtn(Clone)";
            const string Box = "Canvas/Top/MessageBox(Clone)/Panel";
            using (var host = await LiveHost.InWorld("j26"))
            using (var bob = new OtherPlayer("j26b"))
            using (var cid = new OtherPlayer("j26c"))
            {
                // Two other players find the host's role by name and ask it for friendship.
                bob.AskFriend("Hero_j26");
                cid.AskFriend("Hero_j26");
                string[] screens = await host.Finish("wait 30", "show", "click " + Request, "wait 10", "show", "click " + Box + "/Ok", "wait 30",
                                                     "show", "click " + Request, "wait 10", "click " + Box + "/Cancel", "wait 30", "show");

                Assert.Contains(Request + "/count  \"2\"", screens[0]);
                Assert.Contains(Box + "/Content", screens[1]);
                // Accepted: the host is told of its new friend, and so is the one who asked.
                Assert.Contains("Canvas/Top/PromptBox(Clone)/Text  \"ui_friend_tip_addFriendSuccessed\"", screens[2]);
                Assert.Contains(Request + "/count  \"1\"", screens[2]);
                FriendBeAddTrap accepted = bob.Receive<FriendBeAddTrap>(MsgNo.FriendBeAddTrap);
                Assert.True(accepted.is_agree);
                Assert.Equal(bob.FoundId, accepted.be_add_role_id);
                // Refused: the one who asked hears it, and no request is left on the HUD.
                Assert.False(cid.Receive<FriendBeAddTrap>(MsgNo.FriendBeAddTrap).is_agree);
                Assert.DoesNotContain(Request, screens[3]);
            }
        }

        [Fact]
        public async Task J26_APlayerFoundByNameIsAskedFromItsMenuAndOnceItAgreesIsListedAmongTheFriends()
        {
            const string Friends = Top + "/FriendMainWidget(Clone)";
            const string Tabs = Friends + "/element/ScrollView/content";
            const string Find = Friends + "/FriendFindWidget(Clone)/FriendInputFieldWidget(Clone)";
            using (var host = await LiveHost.InWorld("j26f"))
            using (var dan = new OtherPlayer("j26d"))
            {
                await host.Run(Open("friend").Concat(new[] { "click " + Tabs + "/FriendBigTab(Clone)#5", "wait 30", "type " + Find + "/InputField Hero_j26d",
                                                              "click " + Find + "/Button_send", "wait 60",
                                                              "click " + Friends + "/FriendListWidget(Clone)/bg/ScrollView/Content/FriendRoleTab(Clone)", "wait 20",
                                                              "click Canvas/Top/MenuListWidget(Clone)/root/tabList/MenuListWidgetTab(Clone)#2", "wait 30" }).ToArray());
                // The request reaches dan, who agrees.
                dan.Answer(dan.Receive<FriendAddTrap>(MsgNo.FriendAddTrap).apply_role_id, true);
                const string Box = "Canvas/Top/MessageBox(Clone)/Panel";
                const string MenuTab = "click Canvas/Top/MenuListWidget(Clone)/root/tabList/MenuListWidgetTab(Clone)";
                string[] screens = await host.Finish("wait 30", "click " + Tabs + "/FriendBigTab(Clone)#2", "wait 30", "show",
                                                     "click " + Tabs + "/bigTabList/FriendSmallTab(Clone)/Button", "wait 20", MenuTab + "#2", "wait 10", "show",
                                                     "click " + Box + "/Cancel", "wait 30", "click " + Tabs + "/bigTabList/FriendSmallTab(Clone)/Button", "wait 20",
                                                     MenuTab + "#4", "wait 30", "click " + Tabs + "/FriendBigTab(Clone)#4", "wait 30",
                                                     "click " + Friends + "/FriendListWidget(Clone)/bg/ScrollView/Content/FriendRoleTab(Clone)", "wait 20",
                                                     MenuTab + "#2", "wait 10", "show", "click " + Box + "/Ok", "wait 30", "show");

                Assert.Contains(Tabs + "/bigTabList/FriendSmallTab(Clone)/Text_name  \"Hero_j26d\"", screens[0]);
                // Removing him asks first, by his name; kept, he can be blacklisted, and taking him off the blacklist asks
                // by his name too.
                Assert.Contains(Box + "/Content  \"ui_friend_ifremovefriend Hero_j26d\"", screens[1]);
                Assert.Contains(Box + "/Content  \"ui_friend_ifremoveblack Hero_j26d\"", screens[2]);
                Assert.Contains(Friends + "/FriendListWidget(Clone)/bg/ScrollView/Content", screens[3]);
                Assert.DoesNotContain("FriendRoleTab", screens[3]);
            }
        }

        [Fact]
        public async Task J25_WorldChatReachesOtherPlayersButNotThoseWhoBlacklistedTheSender()
        {
            const string Chat = LoginJobsTests.Hud + "/ChatMainWidget(Clone)/bg";
            const string Rows = Chat + "/input/content/ScrollView/Content/ChatMainItem(Clone)";
            using (var host = await LiveHost.InWorld("j25"))
            using (var bob = new OtherPlayer("j25b"))
            using (var cid = new OtherPlayer("j25c"))
            {
                bob.Chat(ChannelType.World, "hi all");
                string[] screens = await host.Run("click " + LoginJobsTests.Hud + "/ChatWidget(Clone)/mask/bg_talk/VerticalScrollRect/openmainchat", "wait 30",
                                                   "type " + Chat + "/input/InputField hello bob", "click " + Chat + "/input/btn_send", "wait 30", "show");
                // The host's line is shown as its own and reaches both; bob's line reached the host.
                Assert.Equal(1, Count(screens[0], Rows, "self/bg_content/Text_content  \"hello bob\""));
                Assert.Contains("/bg_content/Text_content  \"hi all\"", screens[0]);
                IMChatRly heard = bob.Receive<IMChatRly>(MsgNo.IMChatRly);
                Assert.Equal("hello bob", heard.content);
                Assert.Equal("Hero_j25", heard.sender_name);
                Assert.Equal("hi all", cid.Receive<IMChatRly>(MsgNo.IMChatRly).content);
                Assert.Equal("hello bob", cid.Receive<IMChatRly>(MsgNo.IMChatRly).content);

                // Bob blacklists the host: its next line reaches cid only.
                bob.Blacklist(heard.sender_id);
                await host.Run("type " + Chat + "/input/InputField second", "click " + Chat + "/input/btn_send", "wait 30");
                Assert.Equal("second", cid.Receive<IMChatRly>(MsgNo.IMChatRly).content);
                cid.Chat(ChannelType.World, "third");
                Assert.Equal("third", bob.Receive<IMChatRly>(MsgNo.IMChatRly).content);

                // The HUD's chat, made again by a teleport, shows the last six lines, own lines counted as others'.
                string[] hud = await host.Run(Enumerable.Range(4, 4).SelectMany(i => new[] { "type " + Chat + "/input/InputField l" + i, "click " + Chat + "/input/btn_send", "wait 30" })
                    .Concat(new[] { "click " + LoginJobsTests.Hud + "/MapWidget(Clone)/bg", "wait 30", "click " + Top + "/CurMap(Clone)/element/rightScroll/transferBtn/Button", "wait 300", "show" }).ToArray());
                Assert.Equal(6, Count(hud[0], LoginJobsTests.Hud + "/ChatWidget(Clone)/mask/bg_talk/VerticalScrollRect/Container/ChatUIItem(Clone)", "chat_tag"));
            }
        }

        [Fact]
        public async Task J25_GmCommandsInTheChatChangeTheRoleAndAnEmoteReachesThePlayersAround()
        {
            const string Chat = LoginJobsTests.Hud + "/ChatMainWidget(Clone)/bg";
            using (var host = await LiveHost.InWorld("j25g"))
            using (var bob = new OtherPlayer("j25h"))
            {
                // Bob enters the host's scene: each is a unit on the other's client.
                bob.Enter();
                bob.Receive<SpaceVisibleTrap>(MsgNo.SpaceVisibleTrap);
                Assert.Equal((int)SpaceEntityType.Role, bob.Receive<SpaceVisibleTrap>(MsgNo.SpaceVisibleTrap).visible_infos[0].entity_type);
                const string Emotes = LoginJobsTests.Hud + "/ButtonWidget(Clone)/MotionButtonWidget(Clone)/bg/ScrollView/Content/MotionButton(Clone)";
                // The emote grid: three emotes and empty cells to fill four rows of four; the second emote is played.
                string[] screens = await host.Run(new[] { "click " + LoginJobsTests.Hud + "/ChatWidget(Clone)/mask/Btn_motion", "wait 30", "show",
                                                          "click " + Emotes + "#2", "wait 30",
                                                          "click " + LoginJobsTests.Hud + "/ChatWidget(Clone)/mask/bg_talk/VerticalScrollRect/openmainchat", "wait 30",
                                                          "type " + Chat + "/input/InputField -AddGold 500", "click " + Chat + "/input/btn_send", "wait 30",
                                                          "type " + Chat + "/input/InputField -SetLevel 5", "click " + Chat + "/input/btn_send", "wait 30",
                                                          "type " + Chat + "/input/InputField -AddItem 20002 4 0", "click " + Chat + "/input/btn_send", "wait 30", "show",
                                                          "type " + Chat + "/input/InputField -Fly 1", "click " + Chat + "/input/btn_send", "wait 30", "show",
                                                          "type " + Chat + "/input/InputField -SetLevel 99", "click " + Chat + "/input/btn_send", "wait 30", "show" }
                                                  .Concat(Open("bag")).ToArray());

                Assert.Equal(16, Count(screens[0], Emotes, "image"));
                SpaceMotionRly seen = bob.Receive<SpaceMotionRly>(MsgNo.SpaceMotionRly);
                Assert.Equal(2u, seen.motion_id);
                Assert.DoesNotContain("MotionButtonWidget", screens[1]);
                // Gold, level and items came by the commands; the unknown one and a level beyond RoleMaxLevel are refused.
                Assert.Contains(LoginJobsTests.Hud + "/UIHead(Clone)/head/bg_Lv/Text_value  \"5\"", screens[1]);
                Assert.Contains("Canvas/Top/PromptBox(Clone)/Text  \"ui_rolemsg_additem item_mp_small * 4\"", screens[1]);
                Assert.Contains("Canvas/Top/PromptBox(Clone)/Text  \"ERR_SYSTEM\"", screens[2]);
                Assert.Contains(LoginJobsTests.Hud + "/UIHead(Clone)/head/bg_Lv/Text_value  \"5\"", screens[3]);
                Assert.Contains(Top + "/TopWidget(Clone)/ScrollView/Content/GoldItem(Clone)#2/text  \"1500\"", screens[4]);
                // Bob's emote was played by his unit on the host's client (its view logs the animation).
                bob.Send(MsgNo.SpaceMotionRly, new SpaceMotionRly { motion_id = 3 });
                await host.Finish("wait 30");
                Assert.Contains("动作:dance", host.Errors);
            }
        }

        [Fact]
        public void J29_TheLevelRankShowsTheRolesPlaceAmongAllRolesAndARowsMenuOpensAChatWithIt()
        {
            string[] screens = LoginJobsTests.Play(LoginJobsTests.ToWorld("j29a"),
                new[] { "click " + Menu + "/btn_menu", "wait 30", "click " + Menu + "/FunctionButton_UP/set", "wait 30",
                        "click " + Top + "/OptionBaseWidget(Clone)/bg/bg_bottom/Button_login", "wait 60" },
                LoginJobsTests.LogIn("j29b"), LoginJobsTests.CreateRole("Hero_j29b"),
                new[] { "click " + LoginJobsTests.Select + "/start", "wait 200" }, Open("rank"),
                new[] { "click " + Top + "/RankList(Clone)/bg/ScrollView/Content/RankItem(Clone)", "wait 10",
                        "click Canvas/Top/MenuListWidget(Clone)/root/tabList/MenuListWidgetTab(Clone)", "wait 60", "show",
                        "click " + Back, "wait 30", "click " + Back, "wait 30", "show" });

            // Both roles are level 1: the older one ranks first.
            Assert.Contains(Top + "/RankList(Clone)/bg/bottom/Text_rank/Text_value  \"2\"", screens[0]);
            // The first row's "send message" opens the friend chat with that role; Back and Back again leave the HUD bare.
            Assert.Contains(Top + "/FriendMainWidget(Clone)/FriendChatWidget(Clone)/bg/name  \"你正与<color=#0000ddff>Hero_j29a</color>聊天。\"", screens[1]);
            Assert.Contains(LoginJobsTests.Hud, screens[2]);
            Assert.DoesNotContain("RankList(Clone)", screens[2]);
        }

        // The host example fed line by line, so that other players can act while its role is in the world.
        internal sealed class LiveHost : IDisposable
        {
            private readonly Process _host;
            private readonly Task<string> _errors;

            private LiveHost()
            {
                _host = HostRun.Start();
                _errors = _host.StandardError.ReadToEndAsync();
            }

            // A new account's role, entered: returns once the HUD shows.
            public static async Task<LiveHost> InWorld(string account)
            {
                var live = new LiveHost();
                string[] screens = await live.Run(LoginJobsTests.ToWorld(account).Append("show").ToArray());
                Assert.Contains(LoginJobsTests.Hud, screens[0]);
                return live;
            }

            // Runs the commands; returns the listings their "show"s printed.
            public async Task<string[]> Run(params string[] commands)
            {
                foreach (string command in commands)
                {
                    _host.StandardInput.WriteLine(command);
                }
                // The host answers a line it does not know with "unknown command: …": that marks the end of this run's output.
                _host.StandardInput.WriteLine("echo-end");
                _host.StandardInput.Flush();
                var output = new System.Text.StringBuilder();
                await Task.Run(() =>
                {
                    string line;
                    while ((line = _host.StandardOutput.ReadLine()) != null && line != "unknown command: echo-end")
                    {
                        output.AppendLine(line);
                    }
                }).WaitAsync(TimeSpan.FromSeconds(90));
                return Regex.Split(output.ToString(), "^Canvas$", RegexOptions.Multiline).Skip(1).ToArray();
            }

            // What the host printed on its error stream, once it has quit.
            public string Errors
            {
                get { return _errors.Result; }
            }

            // Runs the last commands and quits.
            public async Task<string[]> Finish(params string[] commands)
            {
                string[] screens = await Run(commands);
                _host.StandardInput.WriteLine("quit");
                _host.StandardInput.Close();
                await _errors.WaitAsync(TimeSpan.FromSeconds(60));
                return screens;
            }

            public void Dispose()
            {
                if (!_host.HasExited)
                {
                    _host.Kill(true);
                }
                _host.Dispose();
            }
        }

        // Another player's client on a connection of its own: logs in, makes a role and enters the world.
        internal sealed class OtherPlayer : IDisposable
        {
            private readonly TcpClient _client;
            private readonly NetworkStream _stream;

            public ulong FoundId { get; private set; }

            public OtherPlayer(string account)
            {
                _client = new TcpClient("127.0.0.1", Frames.Port);
                _stream = _client.GetStream();
                Send(MsgNo.LoginReq, new LoginReq { account = account });
                Receive<LoginRes>(MsgNo.LoginRes);
                Send(MsgNo.RoleCreateReq, new RoleCreateReq { login_role_info = new LoginRoleInfo { name = "Hero_" + account, classes = 1, gender = 1 } });
                Receive<object>(MsgNo.RoleCreateRes);
                Send(MsgNo.LoginListReq, null);
                ulong roleId = Receive<LoginListRes>(MsgNo.LoginListRes).active_role_id;
                Send(MsgNo.LoginEnterReq, new LoginEnterReq { active_role_id = roleId });
                Receive<LoginEnterRes>(MsgNo.LoginEnterRes);
            }

            // The id of the role of that name, as the friend screen's search finds it.
            public ulong Find(string name)
            {
                Send(MsgNo.SocialMappingIdReq, new SocialMappingIdReq { type = (int)SocialIdType.ROLE_NAME, name = name });
                return Receive<SocialMappingIdRes>(MsgNo.SocialMappingIdRes).id;
            }

            // Finds the role of that name and asks it for friendship.
            public void AskFriend(string name)
            {
                FoundId = Find(name);
                Send(MsgNo.FriendAddNtf, new FriendAddNtf { role_id = FoundId });
            }

            // Enters its scene as the client does once the scene is loaded.
            public void Enter()
            {
                Send(MsgNo.SpaceEnterReq, null);
                Receive<SpaceEnterRes>(MsgNo.SpaceEnterRes);
                Send(MsgNo.SpaceEnterCompletely, null);
            }

            public void Chat(ChannelType channel, string text)
            {
                Send(MsgNo.IMChatRly, new IMChatRly { channel = (int)channel, content = text });
            }

            public void Answer(ulong applicant, bool agree)
            {
                Send(MsgNo.FriendBeAddNtf, new FriendBeAddNtf { apply_role_id = applicant, is_agree = agree });
            }

            public void Blacklist(ulong roleId)
            {
                Send(MsgNo.FriendPullBlackNtf, new FriendPullBlackNtf { role_id = roleId });
            }

            public void Send(int id, object msg)
            {
                Frames.Write(_stream, new MsgBody { msg_id = id }, msg);
            }

            // The body of the next message of that id (the others are skipped).
            public T Receive<T>(int id)
            {
                _client.ReceiveTimeout = 20000;
                while (true)
                {
                    MsgBody mb = Frames.Read(_stream);
                    if (mb.msg_id == id)
                    {
                        return typeof(T) == typeof(object) ? default(T) : mb.GetValue<T>(id);
                    }
                }
            }

            public void Dispose()
            {
                _client.Dispose();
            }
        }
    }
}
