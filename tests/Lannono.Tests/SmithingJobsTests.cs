using Xunit;

namespace Lannono.Tests
{
    // Jobs J20-J23 of analysis/jobs.md (refine, compose, decompose; the role panel; repair; the normal skill bar), played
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

        // The mall's gem tab, where count of each goods (by its place) are bought, then back to the HUD.
        internal static string[] BuyGems(params string[] placeCounts)
        {
            const string Buy = Top + "/BuyItemPanel(Clone)/bg/bg_buy";
            var lines = new System.Collections.Generic.List<string>
            {
                "click " + Menu + "/btn_menu", "wait 30", "click " + Menu + "/FunctionButton_UP/mall", "wait 60",
                "click " + Top + "/ShopTabWidget(Clone)/element/ScrollView/Content/MyTeamWidgetTab(Clone)#2", "wait 30",
            };
            foreach (string placeCount in placeCounts)
            {
                string[] pc = placeCount.Split(' ');
                lines.AddRange(new[] { "click " + Top + "/ShopWidget(Clone)/bg/ScrollView/Content/ShopItem(Clone)" + pc[0] + "/Btn_buy", "wait 10",
                                       "type " + Buy + "/bg_number/UpDownWidget(Clone)/txtValue " + pc[1], "click " + Buy + "/Btn_accept", "wait 30" });
            }
            lines.AddRange(new[] { "click " + Top + "/TopWidget(Clone)/ButtonBack", "wait 30" });
            return lines.ToArray();
        }

        // The smithing screen at its tab'th tab.
        private static string[] Smithing(int tab)
        {
            return new[] { "click " + Menu + "/btn_menu", "wait 30", "click " + Menu + "/FunctionButton_UP/simthing", "wait 30",
                           "click " + Top + "/LeftTabWidget(Clone)/element/ScrollView/Content/DefaultTab(Clone)#" + tab, "wait 30" };
        }

        [Fact]
        public void J20_ARefineLineIsAddedUpgradedAndDeletedForItsStonesAndAStoneNotHeldOpensWhereToGetIt()
        {
            const string Refine = Top + "/RefineWidget(Clone)/bg/refineInfos";
            const string Gems = Top + "/RefineGemsWidget(Clone)";
            const string Line = "click " + Refine + "/bg/Refines/refine";
            const string Tab = "click " + Top + "/RefineTabWidget(Clone)/bg/element/ScrollView/Content/DefaultTabLevel2(Clone)";
            // The first line is chosen (from the second slot back to the first) before its tab opens.
            string[] choose = { Line + "2/RefineGridWidget(Clone)", "wait 5", Line + "1/RefineGridWidget(Clone)", "wait 5" };
            // An attack gem, an upgrade stone (to level 2) and a delete stone.
            string[] screens = LoginJobsTests.Play(LoginJobsTests.ToWorld("js20r"), BuyGems(" 1", "#3 1", "#4 1"), Smithing(2),
                new[] { "click " + Top + "/RefineBagPageWidget(Clone)/bg/ScrollView/Content/BagGridWidget(Clone)", "wait 30", "show",
                        "click " + Gems + "/btnCompulsion", "wait 30", "show" },
                choose, new[] { Tab + "#2", "wait 30", "click " + Gems + "/btnCompulsion", "wait 30", "show" },
                choose, new[] { Tab + "#4", "wait 30", "click " + Gems + "/btnCompulsion", "wait 30", "show",
                                "click " + Gems + "/btnCompulsion", "wait 30", "show" });

            // The weapon's three refine slots are shown, none filled; the bought gem is offered.
            Assert.Contains(Refine + "/itemName  \"<color=ui_color_qtgreen>equip_ds_weapon</color>\"", screens[0]);
            Assert.Contains(Refine + "/bg/Refines/refine3/RefineGridWidget(Clone)", screens[0]);
            Assert.DoesNotContain(Refine + "/bg/Refines/refine1/RefineGridWidget(Clone)/Level  \"+1\"", screens[0]);
            Assert.Contains(Gems + "/bg/Gems/RefineGemGridWidget(Clone)/count  \"1/1\"", screens[0]);
            // The gem is spent on a level-1 attack refine.
            Assert.Contains(Refine + "/bg/Refines/refine1/RefineGridWidget(Clone)/Level  \"+1\"", screens[1]);
            Assert.Contains(Refine + "/propertyPos/property1/RefineInfoText(Clone)  \"refine_11ui_text_level\"", screens[1]);
            Assert.Contains(Gems + "/bg/Gems/RefineGemGridWidget(Clone)/count  \"<color=red>0/1</color>\"", screens[1]);
            // The upgrade stone takes it to level 2.
            Assert.Contains(Refine + "/bg/Refines/refine1/RefineGridWidget(Clone)/Level  \"+2\"", screens[2]);
            Assert.Contains(Refine + "/propertyPos/property1/RefineInfoText(Clone)  \"refine_12ui_text_level\"", screens[2]);
            // The delete stone takes the line off: only adding is offered again, for the attack gem no longer held...
            Assert.DoesNotContain(Refine + "/bg/Refines/refine1/RefineGridWidget(Clone)/Level  \"+", screens[3]);
            Assert.Contains(Gems + "/btnCompulsion/Text  \"ui_refine_new\"", screens[3]);
            Assert.Contains(Gems + "/bg/Gems/RefineGemGridWidget(Clone)/count  \"<color=red>0/1</color>\"", screens[3]);
            // ...which opens where to get it.
            Assert.Contains(Top + "/GainsWidget(Clone)/itemName  \"<color=ui_color_qtgreen>item_gem_attack</color>\"", screens[4]);
            Assert.DoesNotContain(Refine + "/bg/Refines/refine1/RefineGridWidget(Clone)/Level  \"+", screens[4]);
        }

        [Fact]
        public void J20_ComposingTakesTheRecipesItemsAndGoldAndIsRefusedWhenTheBagCannotPay()
        {
            string[] screens = LoginJobsTests.Play(LoginJobsTests.ToWorld("js20c"), BuyGems(" 2"), Smithing(3),
                // The other items' page holds the defense gem's recipe: 2 attack gems and 200 gold.
                new[] { "click " + SubTabs + "#4", "wait 20", "click " + Grid, "wait 20", "show",
                        "click " + Compose + "/btnUse", "wait 30", "show",
                        "click " + Compose + "/btnUse", "wait 30", "show",
                        // The consumables' page holds the large HP potion's: 3 small ones and 50 gold.
                        "click " + SubTabs + "#3", "wait 20", "click " + Grid, "wait 20", "click " + Compose + "/btnUse", "wait 30", "show" });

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
            Assert.Contains(Compose + "/itemName  \"<color=ui_color_qtgreen>item_hp_big</color>\"", screens[3]);
            Assert.Contains(Compose + "/NeedItemsPos/ComposeItemsWidget(Clone)/ScrollView/Viewport/Content/BagGridWidget(Clone)/Count  \"2/3\"", screens[3]);
            Assert.Contains(Compose + "/BagNumTips  \"ui_compose_havenum 1\"", screens[3]);
            Assert.Contains(Gold + "  \"750\"", screens[3]);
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
        public void J21_WearingTheWeaponRaisesTheAttackAndFightPowerTheAttributeTabsList()
        {
            const string Grid = Top + "/NewBagPageWidget(Clone)/bg/ScrollView/Content/BagGridWidget(Clone)";
            const string Attrs = Top + "/RoleBasicAttrWidget(Clone)/ScrollView/Viewport/Content/AttrGridWidget(Clone)";
            const string Advance = Top + "/RoleAdvanceAttrWidget(Clone)";
            const string Power = Top + "/RolePanelWidget(Clone)/FightPower/TextValue";
            const string Tab = "click " + Top + "/LeftTabWidget(Clone)/element/ScrollView/Content/DefaultTab(Clone)#2";
            string[] screens = LoginJobsTests.Play(LoginJobsTests.ToWorld("js21"),
                new[] { "click " + Menu + "/btn_menu", "wait 30", "click " + Menu + "/FunctionButton_UP/bag", "wait 30", Tab, "wait 30", "show",
                        // The bag's sixth grid is the weapon (after the potions, stones, books and ores).
                        "click " + Top + "/LeftTabWidget(Clone)/element/ScrollView/Content/DefaultTab(Clone)", "wait 30", "click " + Grid + "#6", "wait 5",
                        "click Canvas/Top/BagTips(Clone)/EquipTips_bag/EquipTips(Clone)/ButtonList/BtnItem(Clone)", "wait 30", "show", Tab, "wait 30", "show",
                        "click " + Top + "/NewRightTop4TabWidget(Clone)/element/ScrollView/Content/DefaultRight4Tab(Clone)#2", "wait 30", "show" });

            Assert.Contains(Power + "  \"100\"", screens[0]);
            Assert.Contains(Attrs + "/txtValue  \"50\"", screens[0]);
            // Every attribute of the tab is listed, the last the control degree.
            Assert.Contains(Attrs + "#8/txtName  \"ui_shortattr_at_control_degree\"", screens[0]);
            // The weapon's 20 physical and 20 magic attack count in, on the panel as soon as it is worn.
            Assert.Contains(Power + "  \"140\"", screens[1]);
            Assert.Contains(Power + "  \"140\"", screens[2]);
            Assert.Contains(Attrs + "/txtValue  \"70\"", screens[2]);
            Assert.Contains(Attrs + "#2/txtValue  \"70\"", screens[2]);
            Assert.Contains(Attrs + "#3/txtValue  \"20\"", screens[2]);
            // The advanced tab lists its attributes, from the max rage to the last magic one.
            Assert.Contains(Advance + "/duanluo_1/AttrGridWidget(Clone)#3/txtName  \"ui_shortattr_at_maxrage\"", screens[3]);
            Assert.Contains(Advance + "/ScrollView/Viewport/Content/AttrGridWidget(Clone)#7/txtValue  \"70\"", screens[3]);
            Assert.Contains(Advance + "/ScrollView/Viewport/Content/AttrGridWidget(Clone)#44/txtName  \"ui_shortattr_at_ignoremagicparryper\"", screens[3]);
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
                        "click " + Top + "/EquipPanelWidget(Clone)/panel/weapon/BagGridWidget(Clone)", "wait 10", "show",
                        "click " + Top + "/LeftTabWidget(Clone)/element/ScrollView/Content/DefaultTab(Clone)#2", "wait 30", "show" });

            Assert.Contains(Top + "/RankList(Clone)/bg/ScrollView/Content/RankItem(Clone)/Text_name  \"Hero_js21v\"", screens[0]);
            Assert.Contains("Canvas/Top/MenuListWidget(Clone)/root/tabList/MenuListWidgetTab(Clone)#2/Text  \"ui_menu_charactor\"", screens[0]);
            // His weapon's tips: the server answered with his equipment.
            Assert.Contains(Tips + "/Name  \"<color=ui_color_qtgreen>equip_ds_weapon</color>\"", screens[1]);
            Assert.Contains(Tips + "/ScrollView/Viewport/Content/base_0  \"ui_attr_at_physicattackpower+20\"", screens[1]);
            // His amulet tab: its bars, beside his attributes.
            Assert.Contains(Top + "/AmuletPanelWidget(Clone)/bg/ScrollView/Viewport/Content/AmuletBarWidget(Clone)", screens[2]);
        }

        [Fact]
        public void J23_ALearnedNormalSkillPutOnTheBarsSecondSlotIsUsedFromTheHud()
        {
            const string Tree = Top + "/NomalSkillTreeWidget(Clone)";
            const string Content = Tree + "/SkillInfoWidget(Clone)/bg/ScrollView/Viewport/Content";
            const string Slots = Tree + "/NormalSkillConfigWidget(Clone)/bg/skills";
            const string Board = LoginJobsTests.Hud + "/SkillBoard(Clone)";
            string[] screens = LoginJobsTests.Play(LoginJobsTests.ToWorld("js23"),
                new[] { "click " + Menu + "/btn_menu", "wait 30", "click " + Menu + "/FunctionButton_UP/skill", "wait 30",
                        "click " + Top + "/LeftTabWidget(Clone)/element/ScrollView/Content/DefaultTab(Clone)#2", "wait 30",
                        "click " + Content + "/btnStudy", "wait 30", "click " + Content + "/btnConfig", "wait 10", "show",
                        "click " + Slots + "/skill2/mask/icon", "wait 30", "show", "click " + Top + "/TopWidget(Clone)/ButtonBack", "wait 30", "show" },
                // In the field, with the slime chosen, SkillB's key (I) uses it.
                FightJobsTests.ToField,
                new[] { "click " + Board + "/bg_switch/btn_switch", "wait 30", "show", "key I 2", "wait 100", "show" });

            // The bar's five slots are empty (their label shows); the learned whirl goes into the second.
            Assert.Contains(Slots + "/skill5/Text", screens[0]);
            Assert.Contains(Slots + "/skill2/Text", screens[0]);
            Assert.DoesNotContain(Slots + "/skill2/Text", screens[1]);
            Assert.Contains(Slots + "/skill1/Text", screens[1]);
            // On the HUD the second skill button (SkillB) holds it; the first is still empty.
            Assert.DoesNotContain(Board + "/btn_skill_bg_4/icon_empty", screens[2]);
            Assert.Contains(Board + "/btn_skill_bg_3/icon_empty", screens[2]);
            // The whirl hits the slime (100 HP) for 30.
            Assert.Contains(LoginJobsTests.Hud + "/UIHead(Clone)#2/head/HpSlider/Text_percent  \"100%\"", screens[3]);
            Assert.Contains(LoginJobsTests.Hud + "/UIHead(Clone)#2/head/HpSlider/Text_percent  \"70%\"", screens[4]);
        }

        private const string QuestRow = LoginJobsTests.Hud + "/LeftTabWidget(Clone)/show/Quest(Clone)/VerticalScrollRect/Container/QuestItem(Clone)";
        private const string Dialog = "Canvas/Middle/LayoutDialogWidget(Clone)/DialogWidget(Clone)";
        private const string DialogButton = Dialog + "/dialoginfo/button/npc/NPCDialogDefaultTab(Clone)";

        // The elder's branch quest (the second row) is accepted: its row then walks to the smith.
        private static readonly string[] AcceptSmithQuest =
        {
            "click " + QuestRow + "#2/desc/Button", "wait 300", "click " + DialogButton + "#2", "wait 30", "click " + DialogButton, "wait 30",
            "click " + Dialog + "/QuestDialogWidget(Clone)/panel/questEnd/NPCDialogDefaultTab(Clone)", "wait 60",
        };

        [Fact]
        public void J22_ASlimesBlowWearsTheWeaponWhichTheSmithRepairsForAGoldPiece()
        {
            const string Tips = "Canvas/Top/BagTips(Clone)/EquipTips_wear/EquipTips(Clone)";
            const string Durable = "Canvas/Top/EquipDurableWidget(Clone)";
            const string Skills = LoginJobsTests.Hud + "/SkillBoard(Clone)";
            string[] toWeapon = { "click " + Menu + "/btn_menu", "wait 30", "click " + Menu + "/FunctionButton_UP/bag", "wait 30",
                                  "click " + Top + "/EquipPanelWidget(Clone)/panel/weapon/BagGridWidget(Clone)", "wait 10", "show" };
            string[] screens = LoginJobsTests.Play(LoginJobsTests.ToWorld("js22"), AcceptSmithQuest,
                new[] { "click " + Menu + "/btn_menu", "wait 30", "click " + Menu + "/FunctionButton_UP/bag", "wait 30",
                        "click " + Top + "/NewBagPageWidget(Clone)/bg/ScrollView/Content/BagGridWidget(Clone)#6", "wait 5",
                        "click Canvas/Top/BagTips(Clone)/EquipTips_bag/EquipTips(Clone)/ButtonList/BtnItem(Clone)", "wait 30",
                        "click " + Top + "/TopWidget(Clone)/ButtonBack", "wait 30" },
                // In the field the slime is chosen and hit once; it strikes back once.
                FightJobsTests.ToField,
                new[] { "click " + Skills + "/bg_switch/btn_switch", "wait 30", "click " + Skills + "/btn_skill_bg_0", "wait 100" },
                toWeapon, new[] { "click Canvas/Top/BagTips(Clone)/Mask", "click " + Top + "/TopWidget(Clone)/ButtonBack", "wait 30",
                                  "click " + QuestRow + "#2/desc/Button", "wait 600", "show", "click " + DialogButton + "#2", "wait 30", "show",
                                  "click " + Durable + "/btn", "wait 10", "show", "click Canvas/Top/MessageBox(Clone)/Panel/Ok", "wait 5", "show" },
                toWeapon);

            Assert.Contains(Tips + "/Durability/content  \"99\"", screens[0]);
            // The smith's dialog offers the repair; a point lost costs a gold piece.
            Assert.Contains(Dialog + "/dialoginfo/name  \"npc_smith\"", screens[1]);
            Assert.Contains(DialogButton + "#2/Text  \"ui_bag_equip_durable\"", screens[1]);
            Assert.Contains(Durable + "/consume/text  \"1\"", screens[2]);
            Assert.Contains("Canvas/Top/MessageBox(Clone)/Panel/Content  \"ui_bag_equip_need_money:1\"", screens[3]);
            Assert.True(Prompted(screens[4], "ui_bag_equip_succeed"));
            Assert.Contains(Tips + "/Durability/content  \"100\"", screens[5]);
            Assert.Contains(Gold + "  \"999\"", screens[5]);
        }

        [Fact]
        public void J22_WithNothingWornDownTheSmithSaysNoRepairIsNeeded()
        {
            string[] screens = LoginJobsTests.Play(LoginJobsTests.ToWorld("js22n"), AcceptSmithQuest,
                new[] { "click " + QuestRow + "#2/desc/Button", "wait 300", "click " + DialogButton + "#2", "wait 10", "show" });

            Assert.True(Prompted(screens[0], "ui_bag_equip_no_need_repair"));
            Assert.DoesNotContain("EquipDurableWidget", screens[0]);
        }

        [Fact]
        public void J22_UntickingBothWornDownPiecesLeavesNothingToPay()
        {
            const string Durable = "Canvas/Top/EquipDurableWidget(Clone)";
            const string Check = Durable + "/bg/bg/ScrollView/Content/BagGridWidget(Clone)";
            const string Skills = LoginJobsTests.Hud + "/SkillBoard(Clone)";
            // The bag's first piece of equipment is worn, twice: a weapon, then the piece that takes its place.
            string[] wear = { "click " + Top + "/NewBagPageWidget(Clone)/bg/ScrollView/Content/BagGridWidget(Clone)#6", "wait 5",
                              "click Canvas/Top/BagTips(Clone)/EquipTips_bag/EquipTips(Clone)/ButtonList/BtnItem(Clone)", "wait 30" };
            string[] screens = LoginJobsTests.Play(LoginJobsTests.ToWorld("js22u"), AcceptSmithQuest,
                new[] { "click " + Menu + "/btn_menu", "wait 30", "click " + Menu + "/FunctionButton_UP/bag", "wait 30" }, wear, wear,
                new[] { "click " + Top + "/TopWidget(Clone)/ButtonBack", "wait 30" }, FightJobsTests.ToField,
                new[] { "click " + Skills + "/bg_switch/btn_switch", "wait 30", "click " + Skills + "/btn_skill_bg_0", "wait 100",
                        "click " + QuestRow + "#2/desc/Button", "wait 600", "click " + DialogButton + "#2", "wait 30", "show",
                        "click " + Check + "/togCheck", "wait 5", "click " + Check + "#2/togCheck", "wait 5", "show" });

            // The slime's blow wore both worn pieces a point; with neither ticked the repair costs nothing.
            Assert.Contains(Durable + "/consume/text  \"2\"", screens[0]);
            Assert.Contains(Durable + "/consume/text  \"0\"", screens[1]);
        }
    }
}
