using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Lannono.Tests
{
    // Jobs J14, J33, J34 and J35 of analysis/jobs.md (options, welfare, opening-server activity, story and guide), played through the host example.
    public class ActivityJobsTests
    {
        private const string Hud = LoginJobsTests.Hud;
        private const string Top = "Canvas/Middle/LayoutTopWidget(Clone)";
        private const string OpenOptions = Hud + "/MenuWidget(Clone)/TopBtnNodes";
        private const string Sound = Top + "/OptionBaseWidget(Clone)/bg/Text_sound/Toggle";
        private const string Welfare = Hud + "/ButtonWidget(Clone)/Btn_welfare";
        private const string FirstTopUp = Top + "/FirstRechargeWidget(Clone)";
        private const string QuestRow = Hud + "/LeftTabWidget(Clone)/show/Quest(Clone)/VerticalScrollRect/Container/QuestItem(Clone)/desc/Button";
        private const string Dialog = "Canvas/Middle/LayoutDialogWidget(Clone)/DialogWidget(Clone)";
        private const string NpcButton = Dialog + "/dialoginfo/button/npc/NPCDialogDefaultTab(Clone)";
        private const string QuestEnd = Dialog + "/QuestDialogWidget(Clone)/panel/questEnd/NPCDialogDefaultTab(Clone)";
        private const string Gift = Top + "/UpgradeGameWidget(Clone)/bg/scroll/content/OpenSuitGiftWidget(Clone)";
        private const string WelfareTab = Top + "/LeftTabWidget(Clone)/element/ScrollView/Content/MyTeamWidgetTab(Clone)";
        private const string OpenSuit = Hud + "/ButtonWidget(Clone)/Btn_openSuit";
        private const string Prompt = "Canvas/Top/PromptBox(Clone)/Text  ";

        // A GM command typed in the chat and sent.
        private static string[] Gm(string command)
        {
            string chat = Hud + "/ChatMainWidget(Clone)/bg/input";
            return new[] { "type " + chat + "/InputField " + command, "click " + chat + "/btn_send", "wait 30" };
        }

        private static readonly string[] ToOptions =
        {
            "click " + OpenOptions + "/btn_menu", "wait 30", "click " + OpenOptions + "/FunctionButton_UP/set", "wait 30",
        };

        [Fact]
        public void J14_TheSoundSwitchTheNumberOfRolesShownAndThe25DViewStayAsSetWhenTheOptionsOpenAgain()
        {
            string quality = "click " + Top + "/LeftTabWidget(Clone)/element/ScrollView/Content/DefaultTab(Clone)#2";
            string number = Top + "/OptionVedioWidget(Clone)/bg/Text_number/Slider/Handle Slide Area/Handle/Text_value";
            string[] screens = LoginJobsTests.Play(LoginJobsTests.ToWorld("j14"), ToOptions, new[] { "show", "click " + Sound,
                quality, "wait 30", "show", "slide " + Top + "/OptionVedioWidget(Clone)/bg/Text_number/Slider 5",
                "click " + Top + "/OptionVedioWidget(Clone)/bg/Text_view/Toggle_2.5D", "click " + Top + "/TopWidget(Clone)/ButtonBack", "wait 30", "show" },
                ToOptions, new[] { "show", quality, "wait 30", "show" });

            Assert.Contains(Top + "/TopWidget(Clone)/Title  \"ui_text_setting\"", screens[0]);
            Assert.Contains(Top + "/OptionBaseWidget(Clone)/bg/bg_bottom/Text_number/Text_value  \"j14\"", screens[0]);
            // Sound is on by default: its switch shows no "off" background.
            Assert.Contains(Sound, screens[0]);
            Assert.DoesNotContain(Sound + "/Background", screens[0]);
            Assert.Contains("\nCanvas/SimpleMove\n", screens[0]);
            // The quality tab shows the saved number of roles shown (10 by default); it is dragged to 5 and the 2.5D view
            // is chosen, which hides the 3D view's touch controls.
            Assert.Contains(number + "  \"10\"", screens[1]);
            Assert.DoesNotContain(Top, screens[2]);
            Assert.DoesNotContain("Canvas/SimpleMove", screens[2]);
            // Opened again, the switch is loaded from the saved option: off; the number and the view are kept.
            Assert.Contains(Sound + "/Background", screens[3]);
            Assert.Contains(number + "  \"5\"", screens[4]);
            Assert.DoesNotContain("Canvas/SimpleMove", screens[4]);
        }

        // The rows of a list share a name; these tests tell them apart by their order in the listing.
        private static string Unnumbered(string screen)
        {
            return Regex.Replace(screen, @"#\d+", "");
        }

        [Fact]
        public void J33_TheFirstTopUpGiftShowsItsPrizesAndIsRefusedWhileNothingIsPaid()
        {
            string[] screens = LoginJobsTests.Play(LoginJobsTests.ToWorld("j33"), new[] { "click " + Welfare, "wait 60", "show",
                "click " + FirstTopUp + "/bg/recharge/bg/btn", "wait 10", "show" }).Select(Unnumbered).ToArray();

            Assert.Contains(Top + "/TopWidget(Clone)/Title  \"ui_main_welfare\"", screens[0]);
            Assert.Contains(FirstTopUp + "/bg/recharge/bg/scroll/content/BagGridWidget(Clone)/Count  \"100\"", screens[0]);
            Assert.DoesNotContain("PromptBox", screens[0]);
            // No purchase is made: billing has no paid top-up, the server refuses the gift and the panel stays.
            Assert.Contains("Canvas/Top/PromptBox(Clone)/Text  \"RechargeUnpaid\"", screens[1]);
            Assert.Contains(FirstTopUp + "/bg/recharge/bg/btn", screens[1]);
        }

        [Fact]
        public void J34_ALevelRaceGiftTheRoleReachedIsClaimedOnceAndTheHigherOnesStayLocked()
        {
            string[] open = { "click " + Hud + "/ButtonWidget(Clone)/Btn_openSuit", "wait 60" };
            string[] screens = LoginJobsTests.Play(LoginJobsTests.ToWorld("j34"), open, new[] { "show", "click " + Gift + "/btns/get", "wait 30",
                "click " + Top + "/TopWidget(Clone)/ButtonBack", "wait 30" }, open, new[] { "show" }).Select(Unnumbered).ToArray();

            // A level-1 role: the level-1 gift can be taken, the level-10 one is below target; the activity's clock runs.
            Assert.Contains(Top + "/OpenSuitWidget(Clone)/element/title/timerText  \"167：", screens[0]);
            int level1 = screens[0].IndexOf(Gift + "/limintText  \"1ui_text_level\"");
            int level10 = screens[0].IndexOf(Gift + "/limintText  \"10ui_text_level\"");
            int get = screens[0].IndexOf(Gift + "/btns/get");
            Assert.True(level1 >= 0 && level1 < get && get < level10);
            Assert.Contains(Gift + "/btns/no/text  \"ui_phase_open_suit_belowTarget\"", screens[0]);
            // Opened again, the list comes from the server: the gift is taken and listed after the locked ones.
            Assert.DoesNotContain(Gift + "/btns/get", screens[1]);
            Assert.True(screens[1].IndexOf(Gift + "/btns/received") > screens[1].IndexOf(Gift + "/limintText  \"30ui_text_level\""));
            Assert.True(screens[1].IndexOf(Gift + "/limintText  \"1ui_text_level\"") > screens[1].IndexOf(Gift + "/limintText  \"30ui_text_level\""));
        }

        [Fact]
        public void J35_TheHudTipsTheNextFeatureAndTheNextQuestBringsItsGuideWhichItsTargetAdvances()
        {
            string[] screens = LoginJobsTests.Play(LoginJobsTests.ToWorld("j35"), new[] { "show",
                "click " + QuestRow, "wait 300", "click " + NpcButton, "wait 30", "click " + NpcButton, "wait 30", "click " + QuestEnd, "wait 60", "show",
                "click " + QuestRow, "wait 400", "click " + Dialog + "/dialoginfo/closezone", "wait 30", "click " + QuestRow, "wait 100",
                "click " + QuestEnd, "wait 60", "show", "click " + Hud + "/ButtonWidget(Clone)/Btn_adventure", "wait 60", "show",
                "click " + Top + "/TopWidget(Clone)/ButtonBack", "wait 30", "click " + Top + "/TopWidget(Clone)/ButtonBack", "wait 30",
                "click " + Hud + "/PKModeWidget(Clone)/bg/pk", "wait 30", "show", "click " + Hud + "/PKModeWidget(Clone)/bg/pk", "wait 30",
                "click " + OpenOptions + "/btn_menu", "wait 30", "show", "click " + OpenOptions + "/btn_menu", "wait 30", "show",
                "click " + OpenOptions + "/btn_menu", "wait 30", "click " + Hud + "/ButtonWidget(Clone)/Btn_adventure", "wait 60", "show" });

            // From the start the HUD tips the next feature's level (the dungeon at level 5).
            Assert.Contains(Hud + "/TipWidget(Clone)/bg/content  \"tip_desc_dungeon\"", screens[0]);
            Assert.DoesNotContain("GuideWidget", screens[0]);
            // Accepting the first quest brings no guide; handing it in brings quest 101, whose guide opens with its dialog.
            Assert.DoesNotContain("GuideWidget", screens[1]);
            Assert.Contains("Canvas/Top/GuideWidget(Clone)/GuideDialogWidget(Clone)/dialoginfo/desc  \"dialog_guide_1\"", screens[2]);
            // Clicking its target, the adventure button, advances the guide to its next step, which has no dialog.
            Assert.Contains("Canvas/Top/GuideWidget(Clone)/hw/GuideTips", screens[3]);
            Assert.DoesNotContain("dialog_guide_1", screens[3]);
            // Another button leaves it waiting; its target, the menu button, ends it. The buttons it pointed at are
            // buttons still: the menu opens, and so does the adventure panel.
            Assert.Contains("Canvas/Top/GuideWidget(Clone)/hw/GuideTips", screens[4]);
            Assert.DoesNotContain("GuideWidget", screens[5]);
            Assert.Contains(OpenOptions + "/FunctionButton_UP", screens[6]);
            Assert.Contains(Top + "/TopWidget(Clone)/Title  \"ui_text_adventure\"", screens[7]);
        }

        // The sign-in tab is the welfare panel's 2nd tab.
        [Fact]
        public void J33_SigningInGivesTheDaysGift()
        {
            string days = Top + "/SignInWidget(Clone)/bg/scroll/content/WelfareSignInGridWidget(Clone)";
            string[] screens = LoginJobsTests.Play(LoginJobsTests.ToWorld("j33s"), new[] { "click " + Welfare, "wait 60",
                "click " + WelfareTab + "#2", "wait 60", "show", "click " + days, "wait 10", "show" });

            Assert.Contains(Top + "/SignInWidget(Clone)/bg/title/text  \"ui_welfare_signin_title 1\"", screens[0]);
            Assert.Contains("Canvas/Top/PromptBox(Clone)/Text  \"ui_rolemsg_additem item_hp_small * 1\"", screens[1]);
        }

        // The online gifts (4th tab) and the seven-day gifts (6th) a new role has reached are claimed once each.
        [Fact]
        public void J33_TheOnlineAndSevenDayGiftsANewRoleHasReachedAreClaimedOnce()
        {
            string online = Top + "/OnlineGiftWidget(Clone)/bg/scroll/content/WelfareGiftWidget(Clone)";
            string seven = Top + "/SevenDayWidget(Clone)/bg";
            string[] screens = LoginJobsTests.Play(LoginJobsTests.ToWorld("j33o"), new[] { "click " + Welfare, "wait 60",
                "click " + WelfareTab + "#4", "wait 60", "show", "click " + online + "/btns/get", "wait 30", "show",
                "click " + WelfareTab + "#6", "wait 60", "show", "click " + seven + "/content/SevenDayGridWidget(Clone)#2/icon/BagGridWidget(Clone)", "wait 30",
                "click " + seven + "/bg2/get", "wait 30", "show", "click " + seven + "/content/SevenDayGridWidget(Clone)/icon/BagGridWidget(Clone)", "wait 30",
                "click " + seven + "/bg2/get", "wait 30", "show" }).Select(Unnumbered).ToArray();

            // Just online: the gift of minute 0 is reached, the one of minute 5 is not.
            int minute0 = screens[0].IndexOf(online + "/limintText  \"ui_welfare_online_time 0\"");
            int get = screens[0].IndexOf(online + "/btns/get");
            Assert.True(minute0 >= 0 && minute0 < get && get < screens[0].IndexOf(online + "/limintText  \"ui_welfare_online_time 5\""));
            Assert.Contains(online + "/btns/no/text  \"ui_welfare_online_notintime\"", screens[0]);
            Assert.Contains(online + "/scroll/content/BagGridWidget(Clone)/Icon", screens[0]);
            // Claimed: its prize reaches the bag and the server lists it taken, after the locked ones.
            Assert.Contains(Prompt + "\"ui_rolemsg_additem item_mp_small * 1\"", screens[1]);
            Assert.DoesNotContain(online + "/btns/get", screens[1]);
            Assert.True(screens[1].IndexOf(online + "/btns/received") > screens[1].IndexOf(online + "/limintText  \"ui_welfare_online_time 30\""));
            // The first login day counts one: day 1's gift is claimed once.
            Assert.Contains(seven + "/title/text  \"ui_welfare_seven_title 1\"", screens[2]);
            Assert.Contains(seven + "/bg2/get/text  \"ui_mail_accept\"", screens[2]);
            // Day 2's grid chooses that day, whose prize shows; it is not reached, so its gift is not given.
            Assert.Contains(seven + "/bg2/upTips  \"ui_welfare_seven_addup 2\"", screens[3]);
            Assert.Contains(seven + "/bg2/content/BagGridWidget(Clone)/Icon", screens[3]);
            Assert.DoesNotContain("item_strength_stone * 2", screens[3]);
            Assert.Contains(Prompt + "\"ui_rolemsg_additem item_hp_small * 1\"", screens[4]);
            Assert.Contains(seven + "/bg2/get/text  \"ui_mail_accepted\"", screens[4]);
        }

        // The lucky draw (5th tab) and the mystical shop (8th, its present price) take their price, their prizes shown with
        // their items; the growth fund (7th) and a dear good are refused to a new role's 100 diamonds. With diamonds and
        // levels from GM commands the fund is bought and gives the gift of a level the role reached.
        [Fact]
        public void J33_TheLuckyDrawTheMysticalShopAndTheGrowthFundTakeTheirPriceTooLittleMoneyIsRefusedAndTheFundGivesTheLevelsReached()
        {
            string lucky = Top + "/LuckyWidget(Clone)/bg/bg2/pray";
            string fund = Top + "/GrowthFundWidget(Clone)/bg";
            string shop = Top + "/MysticalShopWidget(Clone)/bg/scroll/content/MysticalShopGridWidget(Clone)";
            string money = Top + "/TopWidget(Clone)/ScrollView/Content/GoldItem(Clone)";
            string[] screens = LoginJobsTests.Play(LoginJobsTests.ToWorld("j33m"), new[] { "click " + Welfare, "wait 60",
                "click " + WelfareTab + "#5", "wait 60", "show", "click " + lucky + "/btn1", "wait 20", "show", "wait 300", "show",
                "click " + WelfareTab + "#7", "wait 60", "click " + fund + "/title/btn", "wait 30", "show",
                "click " + WelfareTab + "#8", "wait 60", "click " + shop + "/btn", "wait 30", "show", "click " + shop + "#4/btn", "wait 30", "show",
                "click " + Top + "/TopWidget(Clone)/ButtonBack", "wait 30", "click " + Hud + "/ChatWidget(Clone)/mask/bg_talk/VerticalScrollRect/openmainchat", "wait 30" },
                Gm("-AddPoint 1000"), Gm("-SetLevel 15"), new[] { "click " + Welfare, "wait 60", "click " + WelfareTab + "#7", "wait 60",
                "click " + fund + "/title/btn", "wait 30", "show", "click " + fund + "/scroll/content/GrowthFundTabWidget(Clone)/btns/get", "wait 30", "show" });

            Assert.Contains(lucky + "/keyInfo/luckyCount  \"1000\"", screens[0]);
            Assert.Contains(lucky + "/consumeOnce/luckyCount  \"100\"", screens[0]);
            Assert.Contains(Top + "/LuckyWidget(Clone)/bg/content/1/LuckyGridWidget(Clone)/item/BagGridWidget(Clone)/Icon", screens[0]);
            // One draw costs 100 gold; the item drawn reaches the bag and the wheel stops on it.
            Assert.Contains(lucky + "/keyInfo/luckyCount  \"900\"", screens[1]);
            Assert.Contains(money + "#2/text  \"900\"", screens[1]);
            Assert.Matches("PromptBox\\(Clone\\)(#\\d+)?/Text  \"ui_rolemsg_additem (item|equip)_", screens[1]);
            Assert.Contains(Top + "/WelfareLottoAwardWidget(Clone)/things/items/BagGridWidget(Clone)", screens[2]);
            // The growth fund costs 1000 diamonds: refused, its gifts stay unbought.
            Assert.Contains(Prompt + "\"MoneyUnenough\"", screens[3]);
            Assert.Contains(fund + "/scroll/content/GrowthFundTabWidget(Clone)/btns/no/text  \"ui_welfare_growth_no_buy\"", screens[3]);
            Assert.Contains(money + "/text  \"100\"", screens[3]);
            // The shop's first good, shown with its item, costs 10 diamonds, down from 20: bought once into the bag; the 4th
            // (200) is refused.
            Assert.Contains(shop + "/icon/BagGridWidget(Clone)/Icon", screens[4]);
            Assert.Contains(shop + "/source/value  \"20\"", screens[4]);
            Assert.Contains(shop + "/now/value  \"10\"", screens[4]);
            Assert.Contains(Prompt + "\"ui_rolemsg_additem item_hp_big * 5\"", screens[4]);
            Assert.Contains(money + "/text  \"90\"", screens[4]);
            Assert.Contains(shop + "/btn/cantBuy", screens[4]);
            Assert.Contains(Prompt + "\"MoneyUnenough\"", screens[5]);
            Assert.Contains(money + "/text  \"90\"", screens[5]);
            Assert.DoesNotContain(shop + "#4/btn/cantBuy", screens[5]);
            // Given 1000 diamonds and level 15: the fund is bought (the buy button masked), the level-10 gift can be taken.
            string gift = fund + "/scroll/content/GrowthFundTabWidget(Clone)";
            Assert.Contains(money + "/text  \"90\"", screens[6]);
            Assert.Contains(fund + "/title/btn/mask", screens[6]);
            Assert.Contains(gift + "/limintText  \"10ui_text_level\"", screens[6]);
            Assert.Contains(gift + "/btns/get", screens[6]);
            // Its rebate (50% of the price) comes as gift money once and it is listed taken, after level 20, which is not
            // reached and stays locked, and level 30.
            Assert.Contains(Prompt + "\"ui_rolemsg_addmoney 500 ui_money_mtcoupon\"", screens[7]);
            Assert.DoesNotContain("/btns/get", screens[7]);
            Assert.Contains(gift + "/limintText  \"20ui_text_level\"", screens[7]);
            Assert.Contains(gift + "/btns/no/text  \"ui_welfare_lv_lvlow\"", screens[7]);
            Assert.Contains(gift + "#3/limintText  \"10ui_text_level\"", screens[7]);
            Assert.Contains(gift + "#3/btns/received", screens[7]);
        }

        // The fighting-compare (2nd) and survival-competition (3rd) tabs of the opening-server activity; the survival
        // competition counts the role's match score, which a cleared survival arena run raises.
        [Fact]
        public void J34_AFightingCompareGiftThePowerReachedAndASurvivalGiftTheArenaScoreReachedAreClaimedOnce()
        {
            string tabs = Top + "/OpenSuitWidget(Clone)/element/ScrollView/Content/OpenSuitMenuBtn(Clone)";
            string fight = Top + "/FightingCompareWidget(Clone)/bg/scroll/content/OpenSuitGiftWidget(Clone)";
            string survival = Top + "/SurvivalCompetitionWidget(Clone)/bg/scroll/content/OpenSuitGiftWidget(Clone)";
            string[] screens = LoginJobsTests.Play(LoginJobsTests.ToWorld("j34f"), new[] { "click " + OpenSuit, "wait 60",
                "click " + tabs + "#2", "wait 60", "show", "click " + fight + "/btns/get", "wait 30", "show",
                "click " + tabs + "#3", "wait 60", "show", "click " + Top + "/TopWidget(Clone)/ButtonBack", "wait 30" },
                PlayingJobsTests.ToGuard, PlayingJobsTests.Enter("#4", 1300), PlayingJobsTests.KillTheBoss,
                new[] { "click " + PlayingJobsTests.Clearing + "/accept", "wait 200", "click " + OpenSuit, "wait 60", "click " + tabs + "#3", "wait 60", "show",
                "click " + survival + "/btns/get", "wait 30", "show" }).Select(Unnumbered).ToArray();

            // A new role's power is 100: the 100 gift can be taken, the 1000 one is below target.
            int power100 = screens[0].IndexOf(fight + "/limintText  \"100ui_phase_open_suit_attack\"");
            Assert.True(power100 >= 0 && power100 < screens[0].IndexOf(fight + "/btns/get"));
            Assert.Contains(fight + "/tipsText  \"ui_fighting_unReach\"", screens[0]);
            Assert.Contains(Prompt + "\"ui_rolemsg_additem item_gem_defense * 1\"", screens[1]);
            Assert.DoesNotContain(fight + "/btns/get", screens[1]);
            Assert.Contains(fight + "/btns/received", screens[1]);
            // Its match score is 0: every survival gift is below target.
            Assert.Contains(survival + "/limintText  \"1ui_phase_open_suit_dungeOn\"", screens[2]);
            Assert.DoesNotContain(survival + "/btns/get", screens[2]);
            Assert.DoesNotContain("ui_integral_reach", screens[2]);
            // The arena won once: the score is 1, the gift of 1 can be taken, the one of 3 is below target.
            int score1 = screens[3].IndexOf(survival + "/limintText  \"1ui_phase_open_suit_dungeOn\"");
            int get = screens[3].IndexOf(survival + "/btns/get");
            Assert.True(score1 >= 0 && score1 < get && get < screens[3].IndexOf(survival + "/limintText  \"3ui_phase_open_suit_dungeOn\""));
            Assert.Contains(survival + "/tipsText  \"ui_integral_reach\"", screens[3]);
            Assert.Contains(survival + "/btns/no/text  \"ui_phase_open_suit_belowTarget\"", screens[3]);
            // Claimed: its prize reaches the bag and it is listed taken, after the locked ones.
            Assert.Contains(Prompt + "\"ui_rolemsg_additem item_amulet_jade * 1\"", screens[4]);
            Assert.DoesNotContain(survival + "/btns/get", screens[4]);
            Assert.True(screens[4].IndexOf(survival + "/btns/received") > screens[4].IndexOf(survival + "/limintText  \"5ui_phase_open_suit_dungeOn\""));
        }

        // The pray tab (2nd of the activity): gold pays each pray, the prays add up to the luck value and its boxes.
        [Fact]
        public void J34_PrayingOnceAndFiveTimesRaisesTheLuckUntilTheAddUpGiftIsReachedAndTheGoldRunsOut()
        {
            string pray = Top + "/PrayWidget(Clone)/bg";
            string box = pray + "/cumulativeRewards/AddUpPrayCount/PrayAddUpCumulativeGridWidget(Clone)/btn";
            string[] screens = LoginJobsTests.Play(LoginJobsTests.ToWorld("j34p"), new[] { "click " + OpenSuit, "wait 60",
                "click " + Top + "/LeftTabWidget(Clone)/element/ScrollView/Content/DefaultTab(Clone)#2", "wait 60", "click " + box, "wait 10", "show",
                "click " + pray + "/bg2/pray/btn1", "wait 300", "click " + pray + "/bg2/pray/btn2", "wait 400", "show",
                "click " + pray + "/bg2/pray/btn2", "wait 400", "click " + box, "wait 10", "show", "click " + pray + "/bg2/pray/btn1", "wait 30", "show" }).Select(Unnumbered).ToArray();

            // 10 prays are not reached yet: the box shows what it holds.
            Assert.Contains(Prompt + "\"ui_phase_pray_addUpPray_insufficient\"", screens[0]);
            Assert.Contains(pray + "/bg2/pray/keyInfo/luckyCount  \"1000\"", screens[0]);
            Assert.Contains(pray + "/cumulativeRewards/tipsCoutBg/tipsCount  \"0\"", screens[0]);
            // Once (100 gold) and five times (450): the luck value is 6, the items drawn are shown.
            Assert.Contains(pray + "/bg2/pray/keyInfo/luckyCount  \"450\"", screens[1]);
            Assert.Contains(pray + "/cumulativeRewards/tipsCoutBg/tipsCount  \"6\"", screens[1]);
            Assert.Contains(Top + "/WelfarePrayAwardWidget(Clone)/things/items/BagGridWidget(Clone)", screens[1]);
            // Five more: 11 prays reach the box of 10, whose gift reaches the bag.
            Assert.Contains(pray + "/cumulativeRewards/tipsCoutBg/tipsCount  \"11\"", screens[2]);
            Assert.Contains("ui_rolemsg_additem item_gem_attack * 1", screens[2]);
            Assert.Contains("ui_phase_pray_addUpPray_received", screens[2]);
            // The gold is spent: one more pray is refused.
            Assert.Contains(Prompt + "\"MoneyUnenough\"", screens[3]);
            Assert.Contains(pray + "/cumulativeRewards/tipsCoutBg/tipsCount  \"11\"", screens[3]);
        }
    }
}
