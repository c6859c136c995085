using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Lannono.Tests
{
    // Jobs J10-J13 of analysis/jobs.md (fights, death and revive, PK mode, auto fight), played through the host example.
    public class FightJobsTests
    {
        private const string Hud = LoginJobsTests.Hud;
        private const string Skills = Hud + "/SkillBoard(Clone)";
        private const string Attack = "click " + Skills + "/btn_skill_bg_0";
        private const string HpPotion = Skills + "/Potion/btn_HP/Text_value";
        private const string RoleHp = Hud + "/UIHead(Clone)/head/HpSlider/Text_percent";
        private const string TargetHead = Hud + "/UIHead(Clone)#2/head";
        private const string Exp = Hud + "/BottomWidget(Clone)/EXPSlider/Text_percent";
        private const string Position = Hud + "/MapWidget(Clone)/bg_pos/Text_position";
        private const string Dead = "Canvas/Top/RoleDeadWidget(Clone)";
        private const string Top = "Canvas/Middle/LayoutTopWidget(Clone)";
        private const string Auto = "click " + LoginJobsTests.Menu + "/auto/btn_auto";
        private const string QuestRow = Hud + "/LeftTabWidget(Clone)/show/Quest(Clone)/VerticalScrollRect/Container/QuestItem(Clone)/desc/Button";
        private const string Dialog = "Canvas/Middle/LayoutDialogWidget(Clone)/DialogWidget(Clone)";
        private const string DialogButton = "click " + Dialog + "/dialoginfo/button/npc/NPCDialogDefaultTab(Clone)";
        private const string QuestEnd = "click " + Dialog + "/QuestDialogWidget(Clone)/panel/questEnd/NPCDialogDefaultTab(Clone)";

        // From the town to the field's map point, where a slime stands.
        internal static readonly string[] ToField =
        {
            "click " + Hud + "/MapWidget(Clone)/bg", "wait 30", "click " + Top + "/CurMap(Clone)/element/rightScroll/transferBtn/Button", "wait 300",
        };

        // The text shown at path on a screen.
        private static string Text(string screen, string path)
        {
            Match m = Regex.Match(screen, "^" + Regex.Escape(path) + "  \"([^\"]*)\"", RegexOptions.Multiline);
            return m.Success ? m.Groups[1].Value : null;
        }

        [Fact]
        public void J10_TheAttackButtonAndTheSkillKeyKillTheTargetForExpAndAPotionIsDrunkAtOnce()
        {
            string[] screens = LoginJobsTests.Play(LoginJobsTests.ToWorld("jf10"),
                // The HP potion (the bag's first item) put on the potion bar from its tips.
                new[] { "click " + LoginJobsTests.Menu + "/btn_menu", "wait 30", "click " + LoginJobsTests.Menu + "/FunctionButton_UP/bag", "wait 30",
                        "click " + Top + "/NewBagPageWidget(Clone)/bg/ScrollView/Content/BagGridWidget(Clone)", "wait 5",
                        "click Canvas/Top/BagTips(Clone)/ItemTips/ItemTips(Clone)/ButtonList/BtnItem(Clone)#3", "wait 5",
                        "click " + Top + "/TopWidget(Clone)/ButtonBack", "wait 30" },
                ToField,
                new[] { "click " + Skills + "/bg_switch/btn_switch", "wait 30", "show",
                        Attack, "wait 100", Attack, "wait 100", Attack, "wait 100", "key J 2", "wait 100", "key J 2", "wait 100", "show",
                        "click " + Skills + "/Potion/btn_HP/icon", "show" },
                // The other four are drunk: the last one leaves the bag, and its button shows none.
                Enumerable.Repeat(new[] { "wait 60", "click " + Skills + "/Potion/btn_HP/icon" }, 4).SelectMany(c => c).Append("wait 60").Append("show").ToArray());

            // The switch selects the slime; four of the five attacks (30 a hit) kill it (100 HP): its exp moves the bar. It hits back.
            Assert.Contains(TargetHead + "/Text_name  \"monster_slime\"", screens[0]);
            Assert.Contains(TargetHead + "/HpSlider/Text_percent  \"100%\"", screens[0]);
            Assert.Equal("0%", Text(screens[0], Exp));
            Assert.Equal("20%", Text(screens[1], Exp));
            Assert.NotEqual("100%", Text(screens[1], RoleHp));
            // The potion restores 100 HP (10%) and the count on its button drops with the same answer.
            Assert.Equal("5", Text(screens[1], HpPotion));
            Assert.Equal("4", Text(screens[2], HpPotion));
            Assert.Equal(int.Parse(Text(screens[1], RoleHp).TrimEnd('%')) + 10, int.Parse(Text(screens[2], RoleHp).TrimEnd('%')));
            Assert.Equal("0", Text(screens[3], HpPotion));
        }

        [Fact]
        public void J11_MonstersKillTheRoleWhichRevivesAtTheBirthPointOrWhereItFellForAPotionAndIsToldWhenItHasNone()
        {
            const string Options = Top + "/OptionAutoFightWidget(Clone)";
            string[] screens = LoginJobsTests.Play(LoginJobsTests.ToWorld("jf11"),
                // No potions drunk by themselves: the auto-fight tab's HP potion is turned off.
                new[] { "click " + LoginJobsTests.Menu + "/btn_menu", "wait 30", "click " + LoginJobsTests.Menu + "/FunctionButton_UP/set", "wait 30",
                        "click " + Top + "/LeftTabWidget(Clone)/element/ScrollView/Content/DefaultTab(Clone)#4", "wait 30",
                        "click " + Options + "/bg/hp/toggle", "click " + Top + "/TopWidget(Clone)/ButtonBack", "wait 30" },
                ToField,
                new[] { Auto, "wait 2000", "show", "click " + Dead + "/bg/resurgence3", "wait 200", "show",
                        "click " + Skills + "/btn_jump/jump", "wait 30", "show", "click " + Dead + "/bg/resurgence2", "wait 60", "show",
                        // The other four potions are drunk from the bag: reviving where it is is refused.
                        "click " + LoginJobsTests.Menu + "/btn_menu", "wait 30", "click " + LoginJobsTests.Menu + "/FunctionButton_UP/bag", "wait 30",
                        "click " + Top + "/NewBagPageWidget(Clone)/bg/ScrollView/Content/BagGridWidget(Clone)", "wait 5",
                        "click Canvas/Top/BagTips(Clone)/ItemTips/ItemTips(Clone)/ButtonList/BtnItem(Clone)", "wait 5",
                        "click Canvas/Top/SelectItemNumWidget(Clone)/btnOK", "wait 30", "click " + Top + "/TopWidget(Clone)/ButtonBack", "wait 30",
                        "click " + Skills + "/btn_jump/jump", "wait 30", "click " + Dead + "/bg/resurgence2", "wait 10", "show" });

            // Fighting the slimes, the role dies where it stood (by the slime), then lives again at the field's map point.
            Assert.Contains(Dead + "/bg/resurgence3/Text  \"ui_dead_frpbrithpoint\"", screens[0]);
            Assert.Equal("0%", Text(screens[0], RoleHp));
            Assert.NotEqual("25,25", Text(screens[0], Position));
            Assert.DoesNotContain(Dead, screens[1]);
            Assert.Equal("100%", Text(screens[1], RoleHp));
            Assert.Equal("25,25", Text(screens[1], Position));
            // The jump button gives up: dead again; reviving where it is costs the field's one HP potion.
            Assert.Contains(Dead + "/bg/resurgence2/icon/cost  \"1\"", screens[2]);
            Assert.Equal("0%", Text(screens[2], RoleHp));
            Assert.DoesNotContain(Dead, screens[3]);
            Assert.Equal("100%", Text(screens[3], RoleHp));
            Assert.Equal("25,25", Text(screens[3], Position));
            // With none left the server says why, and the role stays dead.
            Assert.NotEqual(0, SocialJobsTests.Count(screens[4], "Canvas/Top/PromptBox(Clone)", "Text  \"ItemUnenough\""));
            Assert.DoesNotContain(Dead, screens[4]);
            Assert.Equal("0%", Text(screens[4], RoleHp));
            Assert.Equal(new[] { "5", "5", "5", "4", "0" }, screens.Select(s => Text(s, HpPotion)).ToArray());
        }

        [Fact]
        public void J12_ThePKButtonTurnsKillModeOnAndOff()
        {
            const string KillMode = "UICamera/MainRoleFlagRoot/UnitFlag(Clone)/UnitFlag/name/tips/killMode";
            string[] screens = LoginJobsTests.Play(LoginJobsTests.ToWorld("jf12"),
                new[] { "show", "click " + Hud + "/PKModeWidget(Clone)/bg/pk", "wait 30", "show", "click " + Hud + "/PKModeWidget(Clone)/bg/pk", "wait 30", "show" });

            // The server's new group colour (GC_KILL) marks the role's name, and the second click takes it back.
            Assert.DoesNotContain(KillMode, screens[0]);
            Assert.Contains(KillMode, screens[1]);
            Assert.DoesNotContain(KillMode, screens[2]);
        }

        [Fact]
        public void J13_AutoFightKillsMonstersForTheQuestDrinksBelowTheThresholdAndStopsWhenTurnedOff()
        {
            const string Quest = Hud + "/LeftTabWidget(Clone)/show/Quest(Clone)/VerticalScrollRect/Container/QuestItem(Clone)/desc";
            string[] screens = LoginJobsTests.Play(LoginJobsTests.ToWorld("jf13"),
                // Quest 100 handed in to the hunter in the field, quest 101 (kill three slimes) taken from him.
                new[] { "click " + QuestRow, "wait 300", DialogButton, "wait 30", DialogButton, "wait 30", QuestEnd, "wait 60",
                        "click " + QuestRow, "wait 400", "click " + Dialog + "/dialoginfo/closezone", "wait 30", "click " + QuestRow, "wait 100", QuestEnd, "wait 60",
                        "click " + QuestRow, "wait 100", DialogButton, "wait 30", DialogButton, "wait 30", QuestEnd, "wait 60",
                        // A few steps right, within the fight range of the slime.
                        "key D 30", "wait 10", "show", Auto, "show", "wait 1500", "show", Auto, "wait 60", "show", "wait 300", "show" });

            Assert.Contains("quest_101_desc (0/3)", Text(screens[0], Quest));
            // Two slimes or more are dead and counted; below half HP (the tab's default) a potion (put on the potion bar
            // as auto fight starts) was drunk.
            Assert.DoesNotContain("(0/3)", Text(screens[2], Quest));
            Assert.DoesNotContain("(1/3)", Text(screens[2], Quest));
            Assert.True(int.Parse(Text(screens[2], HpPotion)) < int.Parse(Text(screens[1], HpPotion)));
            // Off: nothing more happens.
            Assert.Equal(Text(screens[3], Quest), Text(screens[4], Quest));
            Assert.Equal(Text(screens[3], RoleHp), Text(screens[4], RoleHp));
            Assert.Equal(Text(screens[3], Exp), Text(screens[4], Exp));
        }

        [Fact]
        public void AMapTeleportAutoFightAndALogoutLogNoException()
        {
            HostRun run = HostRun.Play(LoginJobsTests.ToWorld("jf10e").Concat(ToField).Concat(new[]
            {
                Auto, "wait 200", Auto, "wait 30", "click " + LoginJobsTests.Menu + "/btn_menu", "wait 30", "click " + LoginJobsTests.Menu + "/FunctionButton_UP/set", "wait 30",
                "click " + Top + "/OptionBaseWidget(Clone)/bg/bg_bottom/Button_login", "wait 100", "show",
            }).ToArray());

            // Back at the login; the old scene's main role is gone with its view, the selected slime shows its
            // selection effect, and the potion counts are read from the bag.
            Assert.Contains("Canvas/Middle/LayoutLogin(Clone)/Login(Clone)/StartBtn", run.Out);
            Assert.DoesNotContain("Exception", run.Out + run.Err);
            Assert.DoesNotContain("EffectHash key[", run.Out + run.Err);
            Assert.DoesNotContain("EquipHash key[", run.Out + run.Err);
        }
    }
}
