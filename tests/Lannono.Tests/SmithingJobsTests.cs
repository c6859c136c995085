using Xunit;

namespace Lannono.Tests
{
    // Jobs J20, J21 and J23 of analysis/jobs.md (refine, compose, decompose; the role panel; the normal skill bar), played
    // through the host example. A new role has 100
    // diamonds, 1000 gold, 4 iron ores and its class's gear; the mall's gem tab sells attack gems for 50 diamonds.
    public class SmithingJobsTests
    {
        private const string Menu = LoginJobsTests.Menu;
        private const string Top = "Canvas/Middle/LayoutTopWidget(Clone)";
        private const string Gold = Top + "/TopWidget(Clone)/ScrollView/Content/GoldItem(Clone)#2/text";
        private const string Prompt = "Canvas/Top/PromptBox(Clone)";
        private const string Grid = Top + "/BagPageWidget(Clone)/bg/ScrollView/Content/BagGridWidget(Clone)";
        private const string SubTabs = Top + "/RightTop4TabWidget(Clone)/element/ScrollView/Content/DefaultRight4Tab(Clone)";
        private const string Compose = Top + "/ComposePanelWidget(Clone)/bg";

        // A prompt box (the first or a later one) shows text.
        private static bool Prompted(string screen, string text)
        {
            return SocialJobsTests.Count(screen, Prompt, "Text  \"" + text + "\"") > 0;
        }

        // count attack gems bought in the mall, back to the HUD.
        private static string[] BuyGems(int count)
        {
            const string Buy = Top + "/BuyItemPanel(Clone)/bg/bg_buy";
            return new[] { "click " + Menu + "/btn_menu", "wait 30", "click " + Menu + "/FunctionButton_UP/mall", "wait 60",
                           "click " + Top + "/ShopTabWidget(Clone)/element/ScrollView/Content/MyTeamWidgetTab(Clone)#2", "wait 30",
                           "click " + Top + "/ShopWidget(Clone)/bg/ScrollView/Content/ShopItem(Clone)/Btn_buy", "wait 10",
                           "type " + Buy + "/bg_number/UpDownWidget(Clone)/txtValue " + count, "click " + Buy + "/Btn_accept", "wait 30",
                           "click " + Top + "/TopWidget(Clone)/ButtonBack", "wait 30" };
        }

        // The smithing screen at its tab'th tab.
        private static string[] Smithing(int tab)
        {
            return new[] { "click " + Menu + "/btn_menu", "wait 30", "click " + Menu + "/FunctionButton_UP/simthing", "wait 30",
                           "click " + Top + "/LeftTabWidget(Clone)/element/ScrollView/Content/DefaultTab(Clone)#" + tab, "wait 30" };
        }

        [Fact]
        public void J20_ARefineLineIsAddedForAGemAndTheNextGemNotHeldOpensWhereToGetIt()
        {
            const string Refine = Top + "/RefineWidget(Clone)/bg/refineInfos";
            const string Gems = Top + "/RefineGemsWidget(Clone)";
            string[] screens = LoginJobsTests.Play(LoginJobsTests.ToWorld("js20r"), BuyGems(1), Smithing(2),
                new[] { "click " + Top + "/RefineBagPageWidget(Clone)/bg/ScrollView/Content/BagGridWidget(Clone)", "wait 30", "show",
                        "click " + Gems + "/btnCompulsion", "wait 30", "show", "click " + Gems + "/btnCompulsion", "wait 30", "show" });

            // The weapon's three refine slots are shown, none filled; the bought gem is offered.
            Assert.Contains(Refine + "/itemName  \"<color=ui_color_qtgreen>equip_ds_weapon</color>\"", screens[0]);
            Assert.Contains(Refine + "/bg/Refines/refine3/RefineGridWidget(Clone)", screens[0]);
            Assert.DoesNotContain(Refine + "/bg/Refines/refine1/RefineGridWidget(Clone)/Level  \"+1\"", screens[0]);
            Assert.Contains(Gems + "/bg/Gems/RefineGemGridWidget(Clone)/count  \"1/1\"", screens[0]);
            // The gem is spent on a level-1 attack refine; the second line asks for a defense gem, which is not held.
            Assert.Contains(Refine + "/bg/Refines/refine1/RefineGridWidget(Clone)/Level  \"+1\"", screens[1]);
            Assert.Contains(Refine + "/propertyPos/property1/RefineInfoText(Clone)  \"refine_11ui_text_level\"", screens[1]);
            Assert.Contains(Gems + "/bg/Gems/RefineGemGridWidget(Clone)/count  \"<color=red>0/1</color>\"", screens[1]);
            Assert.Contains(Top + "/GainsWidget(Clone)/itemName  \"<color=ui_color_qtgreen>item_gem_defense</color>\"", screens[2]);
            Assert.DoesNotContain(Refine + "/bg/Refines/refine2/RefineGridWidget(Clone)/Level  \"+1\"", screens[2]);
        }

        [Fact]
        public void J20_ComposingTakesTheRecipesItemsAndGoldAndIsRefusedWhenTheBagCannotPay()
        {
            string[] screens = LoginJobsTests.Play(LoginJobsTests.ToWorld("js20c"), BuyGems(2), Smithing(3),
                // The other items' page holds the defense gem's recipe: 2 attack gems and 200 gold.
                new[] { "click " + SubTabs + "#4", "wait 20", "click " + Grid, "wait 20", "show",
                        "click " + Compose + "/btnUse", "wait 30", "show",
                        "click " + Compose + "/btnUse", "wait 30", "show" });

            Assert.Contains(Compose + "/itemName  \"<color=ui_color_qtgreen>item_gem_defense</color>\"", screens[0]);
            Assert.Contains(Compose + "/CostMoneyPos/CostItemWidget(Clone)/txtItem  \"200\"", screens[0]);
            Assert.Contains(Gold + "  \"1000\"", screens[0]);
            Assert.True(Prompted(screens[1], "ui_compose_success"));
            Assert.Contains(Compose + "/BagNumTips  \"ui_compose_havenum 1\"", screens[1]);
            Assert.Contains(Gold + "  \"800\"", screens[1]);
            // No attack gem is left: refused, nothing is paid.
            Assert.True(Prompted(screens[2], "ERR_SYSTEM"));
            Assert.Contains(Compose + "/BagNumTips  \"ui_compose_havenum 1\"", screens[2]);
            Assert.Contains(Gold + "  \"800\"", screens[2]);
        }

        [Fact]
        public void J20_DecomposedEquipmentLeavesTheBagForOresThatComposeTheShoes()
        {
            const string Decompose = Top + "/DeComposePanelWidget(Clone)/bg";
            const string Tab = "click " + Top + "/LeftTabWidget(Clone)/element/ScrollView/Content/DefaultTab(Clone)#";
            const string Ores = Compose + "/NeedItemsPos/ComposeItemsWidget(Clone)/ScrollView/Viewport/Content/BagGridWidget(Clone)";
            string[] screens = LoginJobsTests.Play(LoginJobsTests.ToWorld("js20d"), Smithing(3),
                // The shoes' recipe: 5 iron ores, 2 silver ores and 500 gold; the role has 4 iron ores.
                new[] { "click " + Grid, "wait 20", "click " + Compose + "/btnUse", "wait 30", "show", Tab + "4", "wait 30",
                        "click " + Grid, "wait 20", "show", "click " + Decompose + "/btnUse", "wait 60", "show",
                        "click " + Grid, "wait 20", "click " + Decompose + "/btnUse", "wait 60", Tab + "3", "wait 30",
                        "click " + Grid, "wait 20", "show", "click " + Compose + "/btnUse", "wait 30", "show" });

            Assert.Contains(Compose + "/itemName  \"<color=ui_color_qtgreen>equip_shoes</color>\"", screens[0]);
            Assert.Contains(Ores + "/Count  \"4/5\"", screens[0]);
            Assert.True(Prompted(screens[0], "ERR_SYSTEM"));
            Assert.Contains(Gold + "  \"1000\"", screens[0]);
            // The weapon, then the clothes, leave the bag.
            Assert.Contains(Decompose + "/itemName  \"<color=ui_color_qtgreen>equip_ds_weapon</color>\"", screens[1]);
            Assert.Contains(Decompose + "/itemName  \"ui_decompose_select\"", screens[2]);
            // Each gave an iron and a silver ore (their drop group): 6 iron ores and 2 silver ores pay for the shoes.
            Assert.Contains(Ores + "/Count  \"6/5\"", screens[3]);
            Assert.Contains(Ores + "#2/Count  \"2/2\"", screens[3]);
            Assert.True(Prompted(screens[4], "ui_compose_success"));
            Assert.Contains(Ores + "/Count  \"1/5\"", screens[4]);
            Assert.Contains(Gold + "  \"500\"", screens[4]);
        }

        [Fact]
        public void J21_WearingTheWeaponRaisesTheAttackAndFightPowerTheAttributeTabLists()
        {
            const string Grid = Top + "/NewBagPageWidget(Clone)/bg/ScrollView/Content/BagGridWidget(Clone)";
            const string Attrs = Top + "/RoleBasicAttrWidget(Clone)/ScrollView/Viewport/Content/AttrGridWidget(Clone)";
            const string Power = Top + "/RolePanelWidget(Clone)/FightPower/TextValue";
            const string Tab = "click " + Top + "/LeftTabWidget(Clone)/element/ScrollView/Content/DefaultTab(Clone)#2";
            string[] screens = LoginJobsTests.Play(LoginJobsTests.ToWorld("js21"),
                new[] { "click " + Menu + "/btn_menu", "wait 30", "click " + Menu + "/FunctionButton_UP/bag", "wait 30", Tab, "wait 30", "show",
                        // The bag's sixth grid is the weapon (after the potions, stones, books and ores).
                        "click " + Top + "/LeftTabWidget(Clone)/element/ScrollView/Content/DefaultTab(Clone)", "wait 30", "click " + Grid + "#6", "wait 5",
                        "click Canvas/Top/BagTips(Clone)/EquipTips_bag/EquipTips(Clone)/ButtonList/BtnItem(Clone)", "wait 30", Tab, "wait 30", "show" });

            Assert.Contains(Power + "  \"100\"", screens[0]);
            Assert.Contains(Attrs + "/txtValue  \"50\"", screens[0]);
            // Every attribute of the tab is listed, the last the control degree.
            Assert.Contains(Attrs + "#8/txtName  \"ui_shortattr_at_control_degree\"", screens[0]);
            // The weapon's 20 physical and 20 magic attack count in.
            Assert.Contains(Power + "  \"140\"", screens[1]);
            Assert.Contains(Attrs + "/txtValue  \"70\"", screens[1]);
            Assert.Contains(Attrs + "#2/txtValue  \"70\"", screens[1]);
            Assert.Contains(Attrs + "#3/txtValue  \"20\"", screens[1]);
        }

        [Fact]
        public void J21_AnotherPlayersPanelFromTheRankListShowsTheWeaponHeWears()
        {
            const string Grid = Top + "/NewBagPageWidget(Clone)/bg/ScrollView/Content/BagGridWidget(Clone)";
            const string Tips = "Canvas/Top/BagTips(Clone)/EquipTips_bag/EquipTips(Clone)";
            string[] screens = LoginJobsTests.Play(LoginJobsTests.ToWorld("js21v"),
                // The first player wears his weapon and goes back to the login.
                new[] { "click " + Menu + "/btn_menu", "wait 30", "click " + Menu + "/FunctionButton_UP/bag", "wait 30", "click " + Grid + "#6", "wait 5",
                        "click " + Tips + "/ButtonList/BtnItem(Clone)", "wait 30",
                        "click " + Top + "/TopWidget(Clone)/ButtonBack", "wait 30", "click " + Menu + "/btn_menu", "wait 30",
                        "click " + Menu + "/FunctionButton_UP/set", "wait 30", "click " + Top + "/OptionBaseWidget(Clone)/bg/bg_bottom/Button_login", "wait 60" },
                // A second player finds him first on the level rank and views him.
                LoginJobsTests.LogIn("js21w"), LoginJobsTests.CreateRole("Hero_js21w"),
                new[] { "click " + LoginJobsTests.Select + "/start", "wait 200", "click " + Menu + "/btn_menu", "wait 30",
                        "click " + Menu + "/FunctionButton_UP/rank", "wait 60",
                        "click " + Top + "/RankList(Clone)/bg/ScrollView/Content/RankItem(Clone)", "wait 20", "show",
                        "click Canvas/Top/MenuListWidget(Clone)/root/tabList/MenuListWidgetTab(Clone)#2", "wait 60",
                        "click " + Top + "/EquipPanelWidget(Clone)/panel/weapon/BagGridWidget(Clone)", "wait 10", "show" });

            Assert.Contains(Top + "/RankList(Clone)/bg/ScrollView/Content/RankItem(Clone)/Text_name  \"Hero_js21v\"", screens[0]);
            Assert.Contains("Canvas/Top/MenuListWidget(Clone)/root/tabList/MenuListWidgetTab(Clone)#2/Text  \"ui_menu_charactor\"", screens[0]);
            // His weapon's tips: the server answered with his equipment.
            Assert.Contains(Tips + "/Name  \"<color=ui_color_qtgreen>equip_ds_weapon</color>\"", screens[1]);
            Assert.Contains(Tips + "/ScrollView/Viewport/Content/base_0  \"ui_attr_at_physicattackpower+20\"", screens[1]);
        }

        [Fact]
        public void J23_ALearnedNormalSkillPutOnTheBarsSecondSlotReachesTheHud()
        {
            const string Tree = Top + "/NomalSkillTreeWidget(Clone)";
            const string Content = Tree + "/SkillInfoWidget(Clone)/bg/ScrollView/Viewport/Content";
            const string Slots = Tree + "/NormalSkillConfigWidget(Clone)/bg/skills";
            const string Board = LoginJobsTests.Hud + "/SkillBoard(Clone)";
            string[] screens = LoginJobsTests.Play(LoginJobsTests.ToWorld("js23"),
                new[] { "click " + Menu + "/btn_menu", "wait 30", "click " + Menu + "/FunctionButton_UP/skill", "wait 30",
                        "click " + Top + "/LeftTabWidget(Clone)/element/ScrollView/Content/DefaultTab(Clone)#2", "wait 30",
                        "click " + Content + "/btnStudy", "wait 30", "click " + Content + "/btnConfig", "wait 10", "show",
                        "click " + Slots + "/skill2/mask/icon", "wait 30", "show", "click " + Top + "/TopWidget(Clone)/ButtonBack", "wait 30", "show" });

            // The bar's five slots are empty (their label shows); the learned whirl goes into the second.
            Assert.Contains(Slots + "/skill5/Text", screens[0]);
            Assert.Contains(Slots + "/skill2/Text", screens[0]);
            Assert.DoesNotContain(Slots + "/skill2/Text", screens[1]);
            Assert.Contains(Slots + "/skill1/Text", screens[1]);
            // On the HUD the second skill button (SkillB) holds it; the first is still empty.
            Assert.DoesNotContain(Board + "/btn_skill_bg_4/icon_empty", screens[2]);
            Assert.Contains(Board + "/btn_skill_bg_3/icon_empty", screens[2]);
        }
    }
}
