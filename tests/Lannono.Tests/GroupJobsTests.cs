/*
 * Tests for team and guild features, in two styles. The guild tests and the first team test build
 * one command list from the static helpers of LoginJobsTests and pass it to Play, whose returned
 * screens are indexed in the order of the list's "show" commands. The other team tests keep a live
 * host beside OtherPlayer clients and interleave host.Run batches with the clients' Send and
 * Receive calls. This makes each server notice line up with the step that caused it. The path
 * constants all grow from Top, Hud and Menu, so a renamed widget needs changing in one place.
 */
using System.Linq;
using System.Threading.Tasks;
using Lannono.Proto.CS;
using Xunit;
using static Lannono.Tests.LoginJobsTests;

namespace Lannono.Tests
{
    // Jobs J27-J28 of analysis/jobs.md (team, guild), played through the host example.
    public class GroupJobsTests
    {
        private const string Top = "Canvas/Middle/LayoutTopWidget(Clone)";
        private const string List = Top + "/GuildListWidget(Clone)";
        /// <summary>
        /// A path with no "#N" suffix picks the first guild row, so the J28 assertions read only
        /// the first listed guild.
        /// </summary>
        private const string Row = List + "/bg/ScrollView/Content/GuildItem(Clone)";
        private const string CreatePanel = Top + "/GuildCreatePanel(Clone)/bg";
        private const string Panel = Top + "/GuildPanelWidget(Clone)";

        /// <summary>
        /// Opens the side menu, then its guild button; the J28 tests end this with a "show" when
        /// they need the first guild screen.
        /// </summary>
        private static readonly string[] OpenGuild = { "click " + Menu + "/btn_menu", "wait 30", "click " + Menu + "/FunctionButton_UP/guild", "wait 60" };

        // GM commands typed in the main chat.
        internal static string[] Gm(params string[] commands)
        {
            const string Chat = Hud + "/ChatMainWidget(Clone)/bg";
            return new[] { "click " + Hud + "/ChatWidget(Clone)/mask/bg_talk/VerticalScrollRect/openmainchat", "wait 30" }
                .Concat(commands.SelectMany(c => new[] { "type " + Chat + "/input/InputField " + c, "click " + Chat + "/input/btn_send", "wait 20" })).ToArray();
        }

        /// <summary>
        /// The caller picks the wait: 60 where the guild screen should load after a success, 15
        /// where only a refusal prompt is expected.
        /// </summary>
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
            // The role is named "Hero_" plus the account, which is the name the assertions look
            // for (Hero_g2 after Relog("g2")).
            return Logout.Concat(LogIn(account)).Concat(CreateRole("Hero_" + account)).Concat(new[] { "click " + Select + "/start", "wait 200" }).ToArray();
        }

        [Fact]
        public void J28_AGuildIsCreatedListedJoinedAndLeftAndATakenNameOrALowLevelIsRefused()
        {
            // Seven "show" commands give screens[0] to screens[6]. g2 never gets the GM level, so
            // its role stays at level 1 for both creation attempts. "Lions" is still refused by
            // name (screens[3]) while "Tigers" is refused by level (screens[4]).
            string[] screens = Play(ToWorld("g1"), Gm("-SetLevel 10"), OpenGuild, new[] { "show" }, CreateGuild("Lions", 60), new[] { "show" },
                Relog("g2"), OpenGuild, new[] { "show" }, CreateGuild("Lions", 15), new[] { "show" },
                new[] { "type " + CreatePanel + "/InputField Tigers", "click " + CreatePanel + "/Btn_accept", "wait 15", "show" },
                new[] { "click " + CreatePanel + "/Btn_exit", "click " + Row + "/Btn_join", "wait 80", "show" },
                new[] { "click " + Panel + "/bg_right/btn_leave", "wait 5", "click Canvas/Top/MessageBox(Clone)/Panel/Ok", "wait 30" },
                OpenGuild, new[] { "show" });

            // No guild yet: the list is empty.
            Assert.Contains(List + "/bg/Btn_create", screens[0]);
            // No row of any index exists, not just the first.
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
            // The guild screen must not open after a refusal; the list's create button staying is
            // the other half of the check.
            Assert.DoesNotContain(Panel, screens[3]);
            // A level-1 role is below the creation's level 10: refused.
            Assert.NotEqual(0, SocialJobsTests.Count(screens[4], "Canvas/Top/PromptBox(Clone)", "Text  \"GuildLevelLimit\""));
            // The level refusal also leaves the player without a guild screen.
            Assert.DoesNotContain(Panel, screens[4]);
            // Joined: a member (office 4) of a guild of two.
            Assert.Contains(Panel + "/bg_left/Text_title  \"Lions\"", screens[5]);
            Assert.Contains(Panel + "/bg_left/Text_member/Value  \"2/10\"", screens[5]);
            Assert.Contains(Panel + "/bg_right/Text_name/Value  \"Hero_g2\"", screens[5]);
            Assert.Contains(Panel + "/bg_right/Text_work/Value  \"ui_guild_off_4\"", screens[5]);
            // Left: the list again, the guild back to one member.
            Assert.Contains(Row + "/number  \"1/10\"", screens[6]);
            // The row is back to one member, and no guild screen is open, so the leave took effect
            // on the server's count too.
            Assert.DoesNotContain(Panel, screens[6]);
        }
    

        [Fact]
        public void J28_GuildQuestsFillTheGuildsMoneyWhichResearchesASkillFinishedAtOnceWhileABuildingIsTooDearAndContributionBuysInTheShop()
        {
            const string Tabs = Top + "/LeftTabWidget(Clone)/element/ScrollView/Content/DefaultTab(Clone)";
            const string Award = Top + "/GuildAwardWidget(Clone)/element/ScrollView/Content/DefaultTabLevel2(Clone)";
            const string Quest = Top + "/GuildQuestWidget(Clone)";
            const string Research = Top + "/GuildSkillResearchWidget(Clone)";
            const string Learn = Top + "/GuildSkillLearnWidget(Clone)/left";
            // Ten "show" commands give screens[0] to screens[9]; screens[6], taken when the shop's
            // buy panel opens, is not asserted. The "#N" suffixes pick the Nth tab of a name, so
            // Tabs + "#4" and Award + "#4" select fourth entries.
            string[] screens = Play(ToWorld("g3"), Gm("-SetLevel 10", "-AddItem 30006 12 0", "-AddPoint 100"), OpenGuild, CreateGuild("Owls", 60),
                new[] { "click " + Tabs + "#4", "wait 30", "click " + Award + "#4", "wait 30", "show",
                        "click " + Quest + "/bg/Quest/Button", "wait 20", "click " + Quest + "/bg/Quest/Button", "wait 20",
                        "click " + Quest + "/bg/Quest/Button", "wait 20", "show",
                        "click " + Quest + "/bg/buttons/Button1", "wait 20", "show",
                        "click " + Award, "wait 30", "click " + Research + "/left/skill3/btn_lvUp", "wait 30", "show",
                        "click " + Research + "/left/skill3/btn_lvUp", "wait 30", "show",
                        "click " + Tabs + "#3", "wait 30", "click " + Top + "/GuildBuildWidget(Clone)/Buildings/Building2/btn_levelup", "wait 30", "show",
                        "click " + Tabs + "#4", "wait 30", "click " + Award + "#3", "wait 30",
                        "click " + Top + "/GuildShopWidget(Clone)/ScrollView/Content/GuildShopItem(Clone)/Button", "wait 20", "show",
                        "click " + Top + "/BuyItemPanel(Clone)/bg/bg_buy/Btn_accept", "wait 30", "show",
                        "click " + Award + "#2", "wait 30", "click " + Learn + "/skill3/btn_lvUp", "wait 30", "show",
                        "click " + Learn + "/skill3/btn_lvUp", "wait 30", "show" });
            // Declared after the run because only the assertions use it.
            const string Prompt = "Canvas/Top/PromptBox(Clone)";

            // Three quests handed in (2, 4 and 6 tokens): the guild has done 3, the role 3 of its 4; the first chest needs 10.
            Assert.Contains(Quest + "/bg/Quest/icon/Text_Value  \"12/2\"", screens[0]);
            Assert.Contains(Quest + "/bg/Quest/Text/Text_value  \"3/4\"", screens[1]);
            Assert.Contains(Quest + "/bg/Text_Count/Value  \"3\"", screens[1]);
            // Button1 is pressed after only 3 of the 10 done quests the first chest needs, so the
            // server's refusal shows as the generic error prompt.
            Assert.NotEqual(0, SocialJobsTests.Count(screens[2], Prompt, "Text  \"ERR_SYSTEM\""));
            // The awards (50 + 100 + 150) pay a research of 300; it would take 900 seconds, finished now for 150 points.
            Assert.Contains(Research + "/left/skill3/btn_lvUp/Text  \"立即完成\"", screens[3]);
            Assert.Contains(Research + "/left/skill3/gold_imm_cost/Text_value  \"150\"", screens[3]);
            Assert.Contains(Research + "/left/skill1/skillLevel/Text_value  \"1\"", screens[4]);
            // Guild money goes 300 − 300 = 0 once the research is paid.
            Assert.Contains(Research + "/left/skill3/gold_guild/Text_value  \"0\"", screens[4]);
            // The guild's money is spent: a building's 1000 is refused.
            Assert.NotEqual(0, SocialJobsTests.Count(screens[5], Prompt, "Text  \"MoneyUnenough\""));
            // The building keeps its level label after the refusal, so no upgrade was applied.
            Assert.Contains(Top + "/GuildBuildWidget(Clone)/Buildings/Building2/Text_level  \"1级\"", screens[5]);
            // The contribution (300) buys a stone for 20.
            Assert.NotEqual(0, SocialJobsTests.Count(screens[7], Prompt, "Text  \"ui_rolemsg_additem item_strength_stone * 1\""));
            // Contribution 300 − 20 for the stone leaves 280, read from the top bar's first money
            // item.
            Assert.Contains(Top + "/TopWidget(Clone)/ScrollView/Content/GoldItem(Clone)/text  \"280\"", screens[7]);
            // The researched skill is learned for 150 of it; the next level, priced 200, waits for the guild's research.
            Assert.Contains(Learn + "/skill1/skillLevel/Text_value  \"1\"", screens[8]);
            Assert.Contains(Learn + "/skill3/gold_cash/Text_value  \"200\"", screens[8]);
            // 280 − 150 for the first level leaves 130.
            Assert.Contains(Learn + "/skill3/gold_my/Text_value  \"130\"", screens[8]);
            Assert.Contains(Learn + "/skill1/skillLevel/Text_value  \"1\"", screens[9]);
            // The second click changes neither the level nor the 130, so the 200 level is not
            // bought.
            Assert.Contains(Learn + "/skill3/gold_my/Text_value  \"130\"", screens[9]);
        }

        /// <summary>
        /// The second second-level tab of the HUD's left panel; its team widget shows a noTeam or a
        /// haveTeam child by state.
        /// </summary>
        private const string TeamTab = Hud + "/LeftTabWidget(Clone)/element/ScrollView/Content/DefaultTabLevel2(Clone)#2";
        private const string HudTeam = Hud + "/LeftTabWidget(Clone)/show/TeamWidget(Clone)";
        private const string TeamForm = Top + "/TeamCreateWidget(Clone)/bg";
        /// <summary>
        /// Shared by both recruit-list tests, which append their own steps after the small tab is
        /// chosen.
        /// </summary>
        private const string Recruit = Top + "/RecruitWidget(Clone)/element/ScrollView/content";

        // From the HUD's team tab to the recruit list's cave (playing 201) teams.
        private static readonly string[] OpenCaveRecruits =
        {
            "click " + TeamTab, "wait 30", "click " + HudTeam + "/noTeam/mainTeam", "wait 60",
            "click " + Top + "/LeftTabWidget(Clone)/element/ScrollView/Content/DefaultTab(Clone)#3", "wait 60",
            "click " + Recruit + "/InstanceActivityWidgetBigTab(Clone)#2", "wait 30",
            "click " + Recruit + "/bigTabList/InstanceActivityWidgetSmallTab(Clone)", "wait 60",
        };

        [Fact]
        public void J27_ATeamIsCreatedFromTheHudRetargetedAndLeft()
        {
            // Six "show" commands give screens[0] to screens[5]. The last opens the create form
            // again after leaving, only to read its level bands.
            string[] screens = Play(ToWorld("t1"),
                new[] { "click " + TeamTab, "wait 30", "show", "click " + HudTeam + "/noTeam/createTeam", "wait 30",
                        "type " + TeamForm + "/teamname Wolves", "click " + TeamForm + "/createTeam", "wait 60", "show",
                        "click " + Top + "/MyTeamWidget(Clone)/bg/target/Button", "wait 20",
                        "click " + TeamForm + "/element/ScrollView/content/RecruitBigTab(Clone)#2",
                        "click " + TeamForm + "/element/ScrollView/content/bigTabList/RecruitSmallTab(Clone)", "click " + TeamForm + "/createTeam", "wait 30", "show",
                        "click " + Top + "/TopWidget(Clone)/ButtonBack", "wait 30", "show", "click " + HudTeam + "/haveTeam/quit", "wait 30", "show",
                        "click " + HudTeam + "/noTeam/createTeam", "wait 30", "show" });

            // Before anything is done the HUD offers to create a team.
            Assert.Contains(HudTeam + "/noTeam/createTeam", screens[0]);
            // Created: the captain fills the first slot of the team screen, the others wait for invites.
            Assert.Contains(Top + "/TeammateWidget(Clone)/plane/role1/roleInfo/info/name  \"Hero_t1\"", screens[1]);
            Assert.Contains(Top + "/TeammateWidget(Clone)/plane/role2/invite", screens[1]);
            // A new team has no target, shown with id 0.
            Assert.Contains(Top + "/MyTeamWidget(Clone)/bg/target/name  \"目标：ui_team_notarget(0)\"", screens[1]);
            // Modified: the team's target is the playing chosen.
            Assert.Contains(Top + "/MyTeamWidget(Clone)/bg/target/name  \"目标：playing_dungeon_cave(0)\"", screens[2]);
            Assert.Contains(HudTeam + "/haveTeam/Container/TeamWidgetTeammate(Clone)/Text_name  \"Hero_t1\"", screens[3]);
            Assert.Contains(HudTeam + "/haveTeam/Container/TeamWidgetTeammate(Clone)/leader", screens[3]);
            // Left: no team again.
            Assert.Contains(HudTeam + "/noTeam/createTeam", screens[4]);
            // The haveTeam child is gone entirely, not just emptied.
            Assert.DoesNotContain(HudTeam + "/haveTeam", screens[4]);
            // The form's level bands reach the maximum level (60).
            Assert.Contains(TeamForm + "/lv/scrollview/content/LevelTab(Clone)#7/Text  \"ui_team_lv 60\"", screens[5]);
        }

        [Fact]
        public async Task J27_AMemberKickedByItsCaptainIsToldAndHasNoTeam()
        {
            using (var host = await SocialJobsTests.LiveHost.InWorld("t5"))
            using (var eve = new SocialJobsTests.OtherPlayer("t5e"))
            {
                // eve leads a team that takes whoever applies; the host joins it from the menu of eve's chat line.
                eve.Send(MsgNo.TeamCreateNtf, new TeamCreateNtf { team_config = new TeamConfig { name = "Foxes", is_auto_agree = true } });
                // eve's own join notice is read and dropped here, so the next TeamJoinTrap
                // received at the kick is the host's.
                eve.Receive<TeamJoinTrap>(MsgNo.TeamJoinTrap);
                eve.Chat(ChannelType.World, "join us");
                // The sixth entry of the name's menu is the one that asks to join; auto-agree
                // means eve does not have to approve.
                string[] joined = await host.Run("click " + Hud + "/ChatWidget(Clone)/mask/bg_talk/VerticalScrollRect/openmainchat", "wait 30",
                                                 "click " + Hud + "/ChatMainWidget(Clone)/bg/input/content/ScrollView/Content/ChatMainItem(Clone)/other/Text_name/Button", "wait 10",
                                                 "click Canvas/Top/MenuListWidget(Clone)/root/tabList/MenuListWidgetTab(Clone)#6", "wait 60", "click " + TeamTab, "wait 30", "show");
                // The kicked id comes from the host's join notice, so the kick targets exactly the
                // host.
                eve.Send(MsgNo.TeamKickoffNtf, new TeamKickoffNtf { kickoffed_id = eve.Receive<TeamJoinTrap>(MsgNo.TeamJoinTrap).joiner_id });
                string[] kicked = await host.Finish("wait 60", "show");

                Assert.Contains(HudTeam + "/haveTeam/Container/TeamWidgetTeammate(Clone)/Text_name  \"Hero_t5e\"", joined[0]);
                // The captain fills the first slot and the host the second ("#2").
                Assert.Contains(HudTeam + "/haveTeam/Container/TeamWidgetTeammate(Clone)#2/Text_name  \"Hero_t5\"", joined[0]);
                // Kicked: the host is told so and its HUD shows no team.
                Assert.Contains("Canvas/Top/MessageBox(Clone)/Panel/Content  \"ui_team_kickouttips\"", kicked[0]);
                Assert.Contains(HudTeam + "/noTeam/createTeam", kicked[0]);
                Assert.DoesNotContain(HudTeam + "/haveTeam", kicked[0]);
            }
        }

        [Fact]
        public async Task J27_ARecruitingTeamIsListedJoinedFromItsCaptainsMenuHandedOverAndItsMemberKicked()
        {
            const string Rows = Hud + "/ChatMainWidget(Clone)/bg/input/content/ScrollView/Content/ChatMainItem(Clone)";
            const string Entries = "Canvas/Top/MenuListWidget(Clone)/root/tabList/MenuListWidgetTab(Clone)";
            using (var host = await SocialJobsTests.LiveHost.InWorld("t3"))
            using (var bob = new SocialJobsTests.OtherPlayer("t3b"))
            using (var cid = new SocialJobsTests.OtherPlayer("t3c"))
            {
                // bob leads a team that recruits for the cave (playing 201); the host finds it among the cave's recruits.
                bob.Send(MsgNo.TeamCreateNtf, new TeamCreateNtf { team_config = new TeamConfig { name = "Bears", playing_id = 201, is_recruit = true } });
                // The first join notice is bob's own, kept to check the leave notice at the end.
                ulong bobId = bob.Receive<TeamJoinTrap>(MsgNo.TeamJoinTrap).joiner_id;
                string[] listed = await host.Run(OpenCaveRecruits.Concat(new[] { "show", "click " + Top + "/TopWidget(Clone)/ButtonBack", "wait 30",
                                                 "click " + Hud + "/ChatWidget(Clone)/mask/bg_talk/VerticalScrollRect/openmainchat", "wait 30" }).ToArray());
                // The host asks to join from the menu of a name in the chat: cid leads no team (refused), bob's team
                // takes the host once bob agrees.
                cid.Chat(ChannelType.World, "hello");
                // cid's line is the only chat row at this point, so the unsuffixed row is his;
                // asking a player with no team yields the generic error prompt.
                string[] refused = await host.Run("wait 30", "click " + Rows + "/other/Text_name/Button", "wait 10", "click " + Entries + "#6", "wait 30", "show");
                bob.Chat(ChannelType.World, "join us");
                // bob's line is the second row now, hence "#2".
                await host.Run("wait 30", "click " + Rows + "#2/other/Text_name/Button", "wait 10", "click " + Entries + "#6", "wait 30");
                // bob must approve here, since his team does not agree by itself; the apply notice
                // gives the host's id to approve.
                bob.Send(MsgNo.TeamApprovalNtf, new TeamApprovalNtf { applyer_id = bob.Receive<TeamApplyTrap>(MsgNo.TeamApplyTrap).applyer_id, is_agree = true });
                // This join notice is the host's, since bob's own was read before.
                ulong hostId = bob.Receive<TeamJoinTrap>(MsgNo.TeamJoinTrap).joiner_id;
                string[] joined = await host.Run("wait 60", "show");
                // bob hands the team over; he is no captain now, so his kick of the host is dropped.
                bob.Send(MsgNo.TeamTransferCaptainNtf, new TeamTransferCaptainNtf { new_captain_id = hostId });
                bob.Send(MsgNo.TeamKickoffNtf, new TeamKickoffNtf { kickoffed_id = hostId });
                // The transfer notice is read after both sends, so the dropped kick cannot be
                // mistaken for it. kicked[0] later shows bob still in slot two.
                Assert.Equal(hostId, bob.Receive<TeamTransferCaptainTrap>(MsgNo.TeamTransferCaptainTrap).new_captain_id);
                // The new captain kicks bob from the team screen's menu of his slot.
                string[] kicked = await host.Finish("wait 30", "click " + TeamTab, "wait 30", "click " + TeamTab, "wait 30", "show",
                                                    "click " + Top + "/TeammateWidget(Clone)/plane/role2/roleInfo/menu", "wait 30",
                                                    "click " + Entries + "#2", "wait 10", "click Canvas/Top/MessageBox(Clone)/Panel/Ok", "wait 60", "show");

                // The cave's recruit list shows bob's team by name.
                Assert.Contains(Top + "/RecruitWidget(Clone)/plane/content/ApplyListItem(Clone)/plane/ApplyListPart(Clone)/text  \"Bears\"", listed[0]);
                Assert.Contains("Canvas/Top/PromptBox(Clone)/Text  \"ERR_SYSTEM\"", refused[0]);
                Assert.Contains(HudTeam + "/haveTeam/Container/TeamWidgetTeammate(Clone)/Text_name  \"Hero_t3b\"", joined[0]);
                Assert.Contains(HudTeam + "/haveTeam/Container/TeamWidgetTeammate(Clone)/leader", joined[0]);
                // Handed over: the host leads; kicked: bob's slot is empty again.
                Assert.Contains(Top + "/TeammateWidget(Clone)/plane/role1/roleInfo/info/name  \"Hero_t3\"", kicked[0]);
                Assert.Contains(Top + "/TeammateWidget(Clone)/plane/role2/roleInfo/info/name  \"Hero_t3b\"", kicked[0]);
                Assert.Contains(Top + "/TeammateWidget(Clone)/plane/role2/invite", kicked[1]);
                // bob hears that he left.
                Assert.Equal(bobId, bob.Receive<TeamLeaveTrap>(MsgNo.TeamLeaveTrap).leaver_id);
            }
        }

        [Fact]
        public async Task J27_ApplyToAllAsksTheRecruitingTeamsShown()
        {
            using (var host = await SocialJobsTests.LiveHost.InWorld("t4"))
            using (var bob = new SocialJobsTests.OtherPlayer("t4b"))
            {
                bob.Send(MsgNo.TeamCreateNtf, new TeamCreateNtf { team_config = new TeamConfig { name = "Wolves", playing_id = 201, is_recruit = true } });
                // bob's own join notice is drained so the only notice left to check is the host's
                // application.
                bob.Receive<TeamJoinTrap>(MsgNo.TeamJoinTrap);
                await host.Finish(OpenCaveRecruits.Concat(new[] { "click " + Top + "/RecruitWidget(Clone)/allApply", "wait 30" }).ToArray());

                // The cave's list shows bob's team, and its captain is asked.
                Assert.NotEqual(0UL, bob.Receive<TeamApplyTrap>(MsgNo.TeamApplyTrap).applyer_id);
            }
        }
    }
}
