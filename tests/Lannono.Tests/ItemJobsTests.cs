using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Lannono.Tests
{
    // Jobs J19-J23 of analysis/jobs.md (bag, smithing, role panel, repair, skills), played through the host example.
    // A new role starts with 10 attribute points, 5 small HP and 5 small MP potions, 3 strength stones, 4 skill books,
    // 4 iron ores and its class's gear.
    public class ItemJobsTests
    {
        private const string Menu = LoginJobsTests.Menu;
        private const string Top = "Canvas/Middle/LayoutTopWidget(Clone)";
        private const string Grid = Top + "/NewBagPageWidget(Clone)/bg/ScrollView/Content/BagGridWidget(Clone)";
        private const string Tips = "Canvas/Top/BagTips(Clone)";
        private const string ItemButton = Tips + "/ItemTips/ItemTips(Clone)/ButtonList/BtnItem(Clone)";
        private const string Num = "Canvas/Top/SelectItemNumWidget(Clone)";
        private const string Sale = "Canvas/Top/SaleItemWidget(Clone)/btnSale";
        private const string Panel = Top + "/EquipPanelWidget(Clone)/panel";

        private static readonly string[] ToBag = { "click " + Menu + "/btn_menu", "wait 30", "click " + Menu + "/FunctionButton_UP/bag", "wait 30" };

        // The first grid's first button (the buttons an item does not offer are hidden).
        private static string[] FirstButton(string button)
        {
            return new[] { "click " + Grid, "wait 5", "click " + button, "wait 5" };
        }

        private static int Count(string screen, string line)
        {
            // The grids are counted whatever their place ("Name#N" from the second of a name on).
            return Regex.Matches(screen, "^" + Regex.Escape(line).Replace("\\(Clone\\)", "\\(Clone\\)(\\#\\d+)?") + "\r?$", RegexOptions.Multiline).Count;
        }

        // The values of the top bar's money items, in order.
        private static long[] Money(string screen)
        {
            return Regex.Matches(screen, "^" + Regex.Escape(Top + "/TopWidget(Clone)/ScrollView/Content/GoldItem(Clone)") + "(#\\d+)?/text  \"(\\d+)\"", RegexOptions.Multiline)
                .Select(m => long.Parse(m.Groups[2].Value)).ToArray();
        }

        // What the money items that changed gained between two screens.
        private static long[] Gained(string before, string after)
        {
            return Money(after).Zip(Money(before), (a, b) => a - b).Where(d => d != 0).ToArray();
        }

        [Fact]
        public void J19_BagItemsAreUsedSoldWornAndTakenOff()
        {
            string[] useAll = FirstButton(ItemButton).Concat(new[] { "click " + Num + "/btnOK", "wait 30" }).ToArray();
            string[] screens = LoginJobsTests.Play(LoginJobsTests.ToWorld("ji19"), ToBag, new[] { "show" },
                // Two of the five HP potions; then the other three and the five MP potions (the count starts at the stack).
                FirstButton(ItemButton), new[] { "type " + Num + "/UpDownPos/UpDownWidget(Clone)/txtValue 2", "click " + Num + "/btnOK", "wait 30", "show" },
                useAll, useAll, new[] { "show" },
                // The stones (Use is hidden: Sale is first), then the skill books and the ores; then the first grid is the weapon.
                FirstButton(ItemButton), new[] { "click " + Sale, "wait 30", "show" },
                FirstButton(ItemButton), new[] { "click " + Sale, "wait 30" },
                FirstButton(ItemButton), new[] { "click " + Sale, "wait 30", "click " + Grid, "wait 5", "show" },
                new[] { "click " + Tips + "/EquipTips_bag/EquipTips(Clone)/ButtonList/BtnItem(Clone)", "wait 30", "click " + Grid, "wait 5", "show" },
                new[] { "click " + Tips + "/Mask", "click " + Panel + "/offhand/BagGridWidget(Clone)", "click " + Panel + "/weapon/BagGridWidget(Clone)", "wait 5", "show" },
                new[] { "click " + Tips + "/EquipTips_wear/EquipTips(Clone)/ButtonList/BtnItem(Clone)", "wait 30", "click " + Tips + "/Mask", "click " + Grid, "wait 5", "show" });

            Assert.Equal(2, Count(screens[0], Grid + "/Count  \"5\""));
            Assert.Equal(1, Count(screens[0], Grid + "/Count  \"3\""));
            Assert.Equal(1, Count(screens[1], Grid + "/Count  \"5\""));
            Assert.Equal(2, Count(screens[1], Grid + "/Count  \"3\""));
            // Emptied stacks leave the bag.
            Assert.Equal(0, Count(screens[2], Grid + "/Count  \"5\""));
            Assert.Equal(1, Count(screens[2], Grid + "/Count  \"3\""));
            Assert.Equal(2, Count(screens[2], Grid + "/Count  \"4\""));
            // 3 stones at 10 gold, then 4 books and 4 ores at 10.
            Assert.Equal(new long[] { 30 }, Gained(screens[2], screens[3]));
            Assert.Equal(0, Count(screens[3], Grid + "/Count  \"3\""));
            Assert.Equal(new long[] { 80 }, Gained(screens[3], screens[4]));
            Assert.Contains(Tips + "/EquipTips_bag/EquipTips(Clone)/Name  \"<color=ui_color_qtgreen>equip_ds_weapon</color>\"", screens[4]);
            // Worn, the weapon leaves the bag (the clothes come first) and sits in the weapon slot, which takes it off.
            Assert.Contains(Tips + "/EquipTips_bag/EquipTips(Clone)/Name  \"<color=ui_color_qtgreen>equip_ds_clothes</color>\"", screens[5]);
            Assert.Contains(Tips + "/EquipTips_wear/EquipTips(Clone)/Name  \"<color=ui_color_qtgreen>equip_ds_weapon</color>\"", screens[6]);
            Assert.Contains(Tips + "/EquipTips_wear/EquipTips(Clone)/ButtonList/BtnItem(Clone)/Text  \"ui_etipsbtntype_unwear\"", screens[6]);
            Assert.Contains(Tips + "/EquipTips_bag/EquipTips(Clone)/Name  \"<color=ui_color_qtgreen>equip_ds_weapon</color>\"", screens[7]);
        }

        [Fact]
        public void J19_TheHpPotionPutOnThePotionBarIsDrunkFromTheHudAndASortMergesTwoBoughtGems()
        {
            const string Potion = LoginJobsTests.Hud + "/SkillBoard(Clone)/Potion";
            const string Info = Top + "/NewBagPageWidget(Clone)/bg/PageInfoPos/BagInfoWidget(Clone)";
            const string Quick = LoginJobsTests.Hud + "/QuickWidget(Clone)/GameObject";
            // An elixir (classify 3) got on the HUD offers its quick use, which drinks it. Then two attack gems bought
            // one at a time: two stacks of one.
            string[] screens = LoginJobsTests.Play(LoginJobsTests.ToWorld("ji19p"), GroupJobsTests.Gm("-AddItem 20004 1 0"),
                new[] { "show", "click " + Quick + "/btnOK", "wait 30" }, SmithingJobsTests.BuyGems(" 1", " 1"), ToBag,
                FirstButton(ItemButton + "#3"), new[] { "show", "click " + Top + "/TopWidget(Clone)/ButtonBack", "wait 30", "show",
                                                        "click " + Potion + "/btn_HP/icon", "wait 30" }, ToBag,
                // A second sort within ten seconds is not sent.
                new[] { "show", "click " + Info + "/btnSort", "wait 30", "show", "click " + Info + "/btnSort", "wait 5", "show" });

            Assert.Contains(Quick + "/caption  \"<color=ui_color_qtgreen>item_hp_elixir</color>\"", screens[0]);
            Assert.Contains(Quick + "/btnOK/Text  \"使用\"", screens[0]);
            Assert.Contains("Canvas/Top/PromptBox(Clone)/Text  \"药水栏设置成功!\"", screens[1]);
            // The server's slots reach the HUD: the HP slot holds the 5 potions, the MP slot nothing.
            Assert.Contains(Potion + "/btn_HP/Text_value  \"5\"", screens[2]);
            Assert.DoesNotContain(Potion + "/btn_MP/Text_value  \"", screens[2]);
            Assert.Contains(Grid + "/Count  \"4\"", screens[3]);
            Assert.Contains(Grid + "#2/Count  \"5\"", screens[3]);
            // The open page shows the sorted bag (the elixir drunk): the gems in one stack of two, one grid fewer.
            Assert.Contains(Info + "/txtNum  \"11/50\"", screens[3]);
            Assert.Equal(0, Count(screens[3], Grid + "/Count  \"2\""));
            Assert.Contains(Info + "/txtNum  \"10/50\"", screens[4]);
            Assert.Contains(Grid + "#6/Count  \"2\"", screens[4]);
            Assert.NotEqual(0, SocialJobsTests.Count(screens[5], "Canvas/Top/PromptBox(Clone)", "Text  \"ui_sortbag_tips\""));
            Assert.Contains(Grid + "#6/Count  \"2\"", screens[5]);
        }

        [Fact]
        public void J20_StrengtheningTakesStonesAndGoldUntilTheStonesRunOut()
        {
            const string Upgrade = Top + "/UpgradePanelWidget(Clone)/bg";
            string[] screens = LoginJobsTests.Play(LoginJobsTests.ToWorld("ji20"),
                new[] { "click " + Menu + "/btn_menu", "wait 30", "click " + Menu + "/FunctionButton_UP/simthing", "wait 30",
                        "click " + Top + "/BagPageWidget(Clone)/bg/ScrollView/Content/BagGridWidget(Clone)", "wait 20",
                        // The protection charm (checked from the start, and not held) is unticked.
                        "click " + Upgrade + "/NeedItemsPos/ItemsWidget(Clone)/ScrollView/Viewport/Content/BagGridWidget(Clone)#2/togCheck", "wait 5", "show",
                        "click " + Upgrade + "/btnUpgrade", "wait 30", "show", "click " + Upgrade + "/btnUpgrade", "wait 30", "show",
                        "click " + Upgrade + "/btnUpgrade", "wait 30", "show" });

            Assert.Contains(Upgrade + "/itemName  \"<color=ui_color_qtgreen>equip_ds_weapon</color>\"", screens[0]);
            Assert.Contains(Upgrade + "/ScrollView/Viewport/Content/UpgradeItem(Clone)/Text_next  \"ui_attr_at_physicattackpower+7\"", screens[0]);
            // Level 1 costs a stone and 100 gold, level 2 two stones and 200: the cost label says so.
            Assert.Contains(Upgrade + "/NeedMoneyPos/CostItemWidget(Clone)/txtItem  \"100\"", screens[0]);
            Assert.Contains(Upgrade + "/NeedMoneyPos/CostItemWidget(Clone)/txtItem  \"200\"", screens[1]);
            Assert.Contains(Upgrade + "/itemName  \"<color=ui_color_qtgreen>equip_ds_weapon+1</color>\"", screens[1]);
            Assert.Equal(new long[] { -100 }, Gained(screens[0], screens[1]));
            Assert.Contains(Upgrade + "/itemName  \"<color=ui_color_qtgreen>equip_ds_weapon+2</color>\"", screens[2]);
            Assert.Equal(new long[] { -200 }, Gained(screens[1], screens[2]));
            // Level 3 needs three stones: none are left, nothing changes.
            Assert.Contains("Canvas/Top/PromptBox(Clone)/Text  \"ui_upgrade_unchange\"", screens[3]);
            Assert.Contains(Upgrade + "/itemName  \"<color=ui_color_qtgreen>equip_ds_weapon+2</color>\"", screens[3]);
            Assert.Empty(Gained(screens[2], screens[3]));
        }

        [Fact]
        public void J23_AComboSkillIsLearnedOnceAndPutOnTheComboBar()
        {
            const string Tree = Top + "/ComboSkillTreeWidget(Clone)";
            const string Study = Tree + "/SkillInfoWidget(Clone)/bg/ScrollView/Viewport/Content/btnStudy";
            string[] screens = LoginJobsTests.Play(LoginJobsTests.ToWorld("ji23"),
                new[] { "click " + Menu + "/btn_menu", "wait 30", "click " + Menu + "/FunctionButton_UP/skill", "wait 30", "show",
                        "click " + Study, "wait 30", "show", "wait 100", "click " + Study, "wait 30", "show",
                        // Into the combo bar's free (white) slot.
                        "click " + Tree + "/ScrollView/Viewport/Content/SkillGridWidget(Clone)", "wait 10",
                        "click " + Tree + "/SkillInfoWidget(Clone)/bg/ScrollView/Viewport/Content/btnConfig", "wait 10", "show",
                        "click " + Tree + "/ComboSkillConfigWidget(Clone)/bg/skillWhite/mask/icon", "wait 30", "show" });

            // The tree's first skill (not learned yet) is shown; the class's attack is learned.
            Assert.Contains(Tree + "/SkillInfoWidget(Clone)/bg/skillName  \"skill_ds_rush\"", screens[0]);
            Assert.Equal(1, Count(screens[0], Tree + "/ScrollView/Viewport/Content/SkillGridWidget(Clone)/bgLevel/Text  \"未学习\""));
            Assert.Equal(1, Count(screens[0], Tree + "/ScrollView/Viewport/Content/SkillGridWidget(Clone)/bgLevel/Text  \"1/5\""));
            Assert.Contains("Canvas/Top/PromptBox(Clone)/Text  \"ui_skill_learntips skill_ds_rush\"", screens[1]);
            Assert.Equal(2, Count(screens[1], Tree + "/ScrollView/Viewport/Content/SkillGridWidget(Clone)/bgLevel/Text  \"1/5\""));
            // A learned skill is not learned again.
            Assert.Contains("Canvas/Top/PromptBox(Clone)/Text  \"ERR_SYSTEM\"", screens[2]);
            Assert.Equal(2, Count(screens[2], Tree + "/ScrollView/Viewport/Content/SkillGridWidget(Clone)/bgLevel/Text  \"1/5\""));
            Assert.Contains(Tree + "/ComboSkillConfigWidget(Clone)/bg/skillWhite/txtWhite  \"ui_skill_notconfig\"", screens[3]);
            Assert.Contains(Tree + "/ComboSkillConfigWidget(Clone)/bg/skillBlue/txtBlue  \"skill_ds_attack\"", screens[3]);
            Assert.Contains(Tree + "/ComboSkillConfigWidget(Clone)/bg/skillWhite/txtWhite  \"skill_ds_rush\"", screens[4]);
        }

        [Fact]
        public void J21_TheAttributePointTipOpensThePointsTabWhosePointsAreSpentForGood()
        {
            const string Tip = LoginJobsTests.Hud + "/ButtonWidget(Clone)/attrPointTip";
            const string Points = Top + "/RoleAttrPointWidget(Clone)";
            string[] screens = LoginJobsTests.Play(LoginJobsTests.ToWorld("ji21"),
                new[] { "show", "click " + Tip, "wait 30", "show", "click " + Points + "/btnAutoPoint", "click " + Points + "/btnAddPoint", "wait 5",
                        "click Canvas/Top/MessageBox(Clone)/Panel/Ok", "wait 30", "click " + Points + "/btnAddPoint", "wait 5", "show",
                        // Back to the login and into the world again: the server kept what was spent.
                        "click " + Top + "/TopWidget(Clone)/ButtonBack", "wait 30", "click " + Menu + "/btn_menu", "wait 30",
                        "click " + Menu + "/FunctionButton_UP/set", "wait 30",
                        "click " + Top + "/OptionBaseWidget(Clone)/bg/bg_bottom/Button_login", "wait 60" },
                LoginJobsTests.LogIn("ji21"), new[] { "click " + LoginJobsTests.Select + "/start", "wait 200", "show" });

            // A new role has 10 points to give out: the HUD says so.
            Assert.Contains(Tip + "/Text  \"ui_main_intensify\"", screens[0]);
            Assert.Contains(Points + "/duanluo_1/Points/txtValue  \"10\"", screens[1]);
            // All given out by the class's shares: nothing is left to add.
            Assert.Contains("Canvas/Top/PromptBox(Clone)/Text  \"ui_attpoint_notalloc\"", screens[2]);
            Assert.Contains(Points + "/duanluo_1/Points/txtValue  \"0\"", screens[2]);
            Assert.Contains(LoginJobsTests.Hud + "/MainWidget(Clone)", screens[3]);
            Assert.DoesNotContain(Tip, screens[3]);
        }

        [Fact]
        public void J23_ANormalSkillIsLearnedAndUpgradedForSkillBooks()
        {
            const string Tree = Top + "/NomalSkillTreeWidget(Clone)";
            const string Study = Tree + "/SkillInfoWidget(Clone)/bg/ScrollView/Viewport/Content/btnStudy";
            const string Level = Tree + "/ScrollView/Viewport/Content/SkillGridWidget(Clone)/bgLevel/Text";
            string[] screens = LoginJobsTests.Play(LoginJobsTests.ToWorld("ji23n"),
                new[] { "click " + Menu + "/btn_menu", "wait 30", "click " + Menu + "/FunctionButton_UP/skill", "wait 30",
                        "click " + Top + "/LeftTabWidget(Clone)/element/ScrollView/Content/DefaultTab(Clone)#2", "wait 30", "show",
                        "click " + Study, "wait 30", "show", "wait 100", "click " + Study, "wait 30", "show", "wait 100", "click " + Study, "wait 30", "show" });

            Assert.Contains(Level + "  \"未学习\"", screens[0]);
            Assert.Contains(Tree + "/SkillInfoWidget(Clone)/bg/skillName  \"skill_ds_whirl\"", screens[0]);
            // Learning takes 1 of the 4 books, level 2 takes 2 more.
            Assert.Contains(Level + "  \"1/5\"", screens[1]);
            Assert.Contains(Study + "/Text  \"ui_skill_up\"", screens[1]);
            Assert.Contains(Level + "  \"2/5\"", screens[2]);
            // Level 3 needs 3 books: 1 is left, the skill stays at 2.
            Assert.Contains("Canvas/Top/PromptBox(Clone)/Text  \"ERR_SYSTEM\"", screens[3]);
            Assert.Contains(Level + "  \"2/5\"", screens[3]);
        }
    }
}
