using System.Linq;
using Xunit;

namespace Lannono.Tests
{
    // Jobs J8-J17 of analysis/jobs.md (moving, map, fights, NPCs and quests), played through the host example.
    public class WorldJobsTests
    {
        private const string Hud = LoginJobsTests.Hud;
        private const string QuestRow = Hud + "/LeftTabWidget(Clone)/show/Quest(Clone)/VerticalScrollRect/Container/QuestItem(Clone)/desc/Button";
        private const string Position = Hud + "/MapWidget(Clone)/bg_pos/Text_position";
        private const string Dialog = "Canvas/Middle/LayoutDialogWidget(Clone)/DialogWidget(Clone)";
        private const string DialogButton = Dialog + "/dialoginfo/button/npc/NPCDialogDefaultTab(Clone)";
        private const string CurMap = "Canvas/Middle/LayoutTopWidget(Clone)/CurMap(Clone)";
        private const string MapTransfer = CurMap + "/element/rightScroll/transferBtn/Button";
        private const string MapRow = CurMap + "/element/rightScroll/view/content/CurMapSmallTab(Clone)";
        private const string QuestEnd = Dialog + "/QuestDialogWidget(Clone)/panel/questEnd/NPCDialogDefaultTab(Clone)";
        private const string BranchRow = Hud + "/LeftTabWidget(Clone)/show/Quest(Clone)/VerticalScrollRect/Container/QuestItem(Clone)#2/desc/Button";
        private const string Top = "Canvas/Middle/LayoutTopWidget(Clone)";
        private const string Bag = Top + "/NewBagPageWidget(Clone)/bg/ScrollView/Content/BagGridWidget(Clone)";
        private static readonly string[] OpenBag = { "click " + LoginJobsTests.Menu + "/btn_menu", "wait 30", "click " + LoginJobsTests.Menu + "/FunctionButton_UP/bag", "wait 30", "show" };
        private static readonly string[] TapAreaMap = { "click " + Hud + "/MapWidget(Clone)/bg", "wait 30", "click " + CurMap + "/bg_right/map/view/content/Map/Button" };

        // At the elder: "next", then accept on the quest dialog's last line.
        private static readonly string[] AcceptFirstQuest =
        {
            "click " + QuestRow, "wait 300", "click " + DialogButton, "wait 30", "click " + DialogButton, "wait 30",
            "click " + Dialog + "/QuestDialogWidget(Clone)/panel/questEnd/NPCDialogDefaultTab(Clone)", "wait 60",
        };

        [Fact]
        public void J8_TheQuestRowWalksTheRoleToTheQuestNpc()
        {
            string[] screens = LoginJobsTests.Play(LoginJobsTests.ToWorld("j8"),
                new[] { "show", "click " + QuestRow, "wait 300", "click " + Dialog + "/dialoginfo/closezone", "wait 10", "show" }, TapAreaMap, new[] { "show" });

            // Born at the town's map point; the first quest's NPC stands at (20, 20) (his dialog, opened on arrival, is closed).
            Assert.Contains(Position + "  \"30,30\"", screens[0]);
            Assert.Contains(Position + "  \"20,20\"", screens[1]);
            // A tap on the area map far off (farther than move_max_distance) jumps the role to the map point nearer to it,
            // under a loading screen that closes once the role stands there.
            Assert.Contains(Position + "  \"30,30\"", screens[2]);
            Assert.DoesNotContain("LayoutLoading", screens[2]);
        }

        [Fact]
        public void J9_TheAreaMapTeleportsTheRoleToTheFieldsMapPoint()
        {
            string[] screens = LoginJobsTests.Play(LoginJobsTests.ToWorld("j9"),
                new[] { "click " + Hud + "/MapWidget(Clone)/bg", "wait 30", "show", "click " + MapTransfer, "wait 300", "show" },
                TapAreaMap, new[] { "wait 30", "show", "click " + Hud + "/MapWidget(Clone)/bg", "wait 30", "show", "click " + MapRow + "#2", "click " + MapTransfer, "wait 30", "show",
                                    "click " + Hud + "/MapWidget(Clone)/bg", "wait 30", "click " + MapTransfer, "wait 300", "show" });

            Assert.Contains(MapRow + "/Text  \"map_pice_field\"", screens[0]);
            // The selected tab, the role's scene, shows its name in the selected colour's format.
            Assert.Contains(CurMap + "/element/leftScroll/view/content/CurMapBigTab(Clone)/Text  \"scene_town\"", screens[0]);
            Assert.Contains(Hud + "/MapWidget(Clone)/Bg/Text_name  \"scene_field\"", screens[1]);
            Assert.Contains(Position + "  \"25,25\"", screens[1]);
            Assert.DoesNotContain("CurMap(Clone)", screens[1]);
            // The field's tab lists the way back to town and the field's own point; walked off, the role teleports back to
            // the field's point in the scene it stands in (no loading screen stays), then to town.
            Assert.Contains(Position, screens[2]);
            Assert.DoesNotContain(Position + "  \"25,25\"", screens[2]);
            Assert.Contains(MapRow + "/Text  \"map_pice_town\"", screens[3]);
            Assert.Contains(MapRow + "#2/Text  \"map_pice_field\"", screens[3]);
            Assert.Contains(Position + "  \"25,25\"", screens[4]);
            Assert.DoesNotContain("LayoutLoading", screens[4]);
            Assert.Contains(Hud + "/MapWidget(Clone)/Bg/Text_name  \"scene_town\"", screens[5]);
            Assert.Contains(Position + "  \"30,30\"", screens[5]);
        }

        [Fact]
        public void J13_AutoFightSelectsTheNearestMonster()
        {
            string[] screens = LoginJobsTests.Play(LoginJobsTests.ToWorld("j13"),
                new[] { "click " + Hud + "/MapWidget(Clone)/bg", "wait 30", "click " + MapTransfer, "wait 300", "show",
                        "click " + Hud + "/MenuWidget(Clone)/TopBtnNodes/auto/btn_auto", "wait 300", "show" });

            // In the field, a slime stands within the fight range of the map point; the target head shows it.
            Assert.DoesNotContain("\"monster_slime\"", screens[0]);
            Assert.Contains(Hud + "/UIHead(Clone)#2/head/Text_name  \"monster_slime\"", screens[1]);
        }

        [Fact]
        public void J15_ArrivingAtAnNpcOpensItsDialogWithItsQuest()
        {
            string[] screens = LoginJobsTests.Play(LoginJobsTests.ToWorld("j15"), new[] { "show", "click " + QuestRow, "wait 300", "show" });

            Assert.DoesNotContain(Dialog, screens[0]);
            Assert.Contains(Dialog + "/dialoginfo/name  \"npc_elder\"", screens[1]);
            Assert.Contains(DialogButton + "/Text  \"quest_100\"", screens[1]);
        }

        [Fact]
        public void J16_AQuestIsAcceptedWalkedToAnotherSceneAndHandedInForItsRewardAndTheNextQuest()
        {
            string[] screens = LoginJobsTests.Play(LoginJobsTests.ToWorld("j16"), AcceptFirstQuest,
                new[] { "click " + QuestRow, "wait 400", "show", "click " + Dialog + "/dialoginfo/closezone", "wait 30", "show", "click " + QuestRow, "wait 100", "show",
                        "click " + QuestEnd, "wait 60", "show" }, OpenBag,
                new[] { "click " + Top + "/TopWidget(Clone)/ButtonBack", "wait 30" }, GroupJobsTests.Gm("-SetLevel 5"), new[] { "show" });

            // The quest row walks to the hunter through the field's map point; talking to him fulfils the quest, and
            // the row counts it.
            Assert.Contains(Dialog + "/dialoginfo/name  \"npc_hunter\"", screens[0]);
            Assert.Contains("quest_100_desc (1/1)", screens[1]);
            Assert.Contains(Dialog + "/dialoginfo/desc  \"dialog_quest_100_commit\"", screens[2]);
            Assert.Contains(Hud + "/MapWidget(Clone)/Bg/Text_name  \"scene_field\"", screens[3]);
            // Its 100 exp are the 100 of level 1: the role is level 2, its bar empty.
            Assert.Contains(Hud + "/UIHead(Clone)/head/bg_Lv/Text_value  \"2\"", screens[3]);
            Assert.Contains(Hud + "/BottomWidget(Clone)/EXPSlider/Text_percent  \"0%\"", screens[3]);
            Assert.Contains("quest_101_desc (0/3)", screens[3]);
            Assert.DoesNotContain("quest_100", screens[3]);
            // Its award items, five item_hp_small, are a third stack of 5 beside the starting bag's (5, 5, 3, 4).
            Assert.Equal(3, SocialJobsTests.Count(screens[4], Bag, "Count  \"5\""));
            // Raised to level 5, the role is offered the daily quest of level 3; the main quest of level 5 waits for
            // quest 101 to be handed in.
            Assert.Contains("quest_120_desc (0/5)", screens[5]);
            Assert.DoesNotContain("quest_102", screens[5]);
        }

        // A new role's branch quests: quest 110 walks to the smith (shop and repair) and is handed in there for its
        // items; quest 111, taken at the smith by its dialog's accept button, runs on to the courier, whose teleport costs
        // gold: short of it (most of the gold made bind gold in the mall) the server refuses, and with it the role goes to
        // the town's map point; back at the courier, 111 is handed in by its dialog's commit button.
        [Fact]
        public void J16_TheBranchQuestsWalkToTheSmithAndTheCourierWhoseTeleportIsPaidOrRefused()
        {
            string mall = Top + "/TopWidget(Clone)/ScrollView/Content/GoldItem(Clone)/add";
            string[] screens = LoginJobsTests.Play(LoginJobsTests.ToWorld("j16b"),
                new[] { "click " + BranchRow, "wait 300", "click " + DialogButton + "#2", "wait 30", "click " + QuestEnd, "wait 60",
                        "click " + BranchRow, "wait 300", "show", "click " + Dialog + "/dialoginfo/closezone", "wait 30", "show",
                        "click " + BranchRow, "wait 100", "click " + QuestEnd, "wait 60" }, OpenBag,
                new[] { "click " + Top + "/TopWidget(Clone)/ButtonBack", "wait 30", "click " + LoginJobsTests.Menu + "/btn_menu", "wait 30",
                        "click " + LoginJobsTests.Menu + "/FunctionButton_UP/mall", "wait 60", "click " + mall, "wait 60", "click " + mall, "wait 30",
                        "type Canvas/Top/BuyItemPanel(Clone)/bg/bg_buy/bg_number/UpDownWidget(Clone)/txtValue 1090",
                        "click Canvas/Top/BuyItemPanel(Clone)/bg/bg_buy/Btn_accept", "wait 30", "click " + Top + "/TopWidget(Clone)/ButtonBack", "wait 30",
                        "click " + Top + "/TopWidget(Clone)/ButtonBack", "wait 30",
                        "click " + BranchRow, "wait 100", "click " + DialogButton, "wait 30", "show", "click " + QuestEnd, "wait 30",
                        "click " + BranchRow, "wait 300", "show", "click " + DialogButton + "#2", "wait 30", "show", "click " + DialogButton, "show",
                        "click " + BranchRow, "wait 100", "click " + DialogButton, "wait 30", "click " + DialogButton, "wait 100", "show",
                        "click " + BranchRow, "wait 100", "show", "click " + QuestEnd, "wait 60", "show" });

            Assert.Contains(Dialog + "/dialoginfo/name  \"npc_smith\"", screens[0]);
            Assert.Contains(DialogButton + "/Text  \"dialog_5\"", screens[0]);
            Assert.Contains(DialogButton + "#2/Text  \"ui_bag_equip_durable\"", screens[0]);
            Assert.Contains("quest_110_desc (1/1)", screens[1]);
            // Handed in: two item_strength_stone, a stack of 2 in the bag, and an item_hp_elixir.
            Assert.Equal(1, SocialJobsTests.Count(screens[2], Bag, "Count  \"2\""));
            Assert.Contains(QuestEnd + "/Text  \"dialog_accept\"", screens[3]);
            Assert.Contains(Dialog + "/dialoginfo/name  \"npc_courier\"", screens[4]);
            Assert.Contains(DialogButton + "/Text  \"portal_town\"", screens[4]);
            Assert.Contains(DialogButton + "#2/Text  \"portal_field\"", screens[4]);
            // The field costs 20 gold; 10 are left.
            Assert.Contains(DialogButton + "/Text  \"dialog_transferui_playing_consumeitem ui_money_mtgold20\"", screens[5]);
            Assert.Contains("Canvas/Top/PromptBox(Clone)/Text  \"MoneyUnenough\"", screens[6]);
            Assert.Contains(Position + "  \"30,20\"", screens[6]);
            // The town costs 10: paid, the role stands at the town's map point.
            Assert.Contains(Hud + "/MapWidget(Clone)/Bg/Text_name  \"scene_town\"", screens[7]);
            Assert.Contains(Position + "  \"30,30\"", screens[7]);
            // Talked to twice, the courier takes quest 111 back, before its dialog's own countdown would.
            Assert.Contains(QuestEnd + "/Text  \"dialog_commit\"", screens[8]);
            Assert.Contains("Canvas/Top/PromptBox(Clone)/Text  \"ui_rolemsg_exp 100\"", screens[9]);
            Assert.DoesNotContain("quest_111", screens[9]);
        }

        // A quest row's walk cut short by the area map's teleport ends with the role's view in the old scene.
        [Fact]
        public void J9_AWalkCutShortByTheAreaMapsTeleportLogsNoException()
        {
            HostRun run = HostRun.Play(LoginJobsTests.ToWorld("j9w").Concat(new[] { "click " + QuestRow, "wait 5" }).Concat(FightJobsTests.ToField).Append("show").ToArray());

            Assert.Contains(Position + "  \"25,25\"", run.Out);
            Assert.DoesNotContain("Exception", run.Err);
        }
    }
}
