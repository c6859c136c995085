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
                new[] { "click " + QuestRow, "wait 400", "show", "click " + Dialog + "/dialoginfo/closezone", "wait 30", "click " + QuestRow, "wait 100", "show",
                        "click " + Dialog + "/QuestDialogWidget(Clone)/panel/questEnd/NPCDialogDefaultTab(Clone)", "wait 60", "show" });

            // The quest row walks to the hunter through the field's map point; talking to him fulfils the quest.
            Assert.Contains(Dialog + "/dialoginfo/name  \"npc_hunter\"", screens[0]);
            Assert.Contains(Dialog + "/dialoginfo/desc  \"dialog_quest_100_commit\"", screens[1]);
            Assert.Contains(Hud + "/MapWidget(Clone)/Bg/Text_name  \"scene_field\"", screens[2]);
            Assert.Contains(Hud + "/BottomWidget(Clone)/EXPSlider/Text_percent  \"100%\"", screens[2]);
            Assert.Contains("quest_101_desc (0/3)", screens[2]);
            Assert.DoesNotContain("quest_100", screens[2]);
        }
    }
}
