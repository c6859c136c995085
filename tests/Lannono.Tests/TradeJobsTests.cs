/*
 * Tests for the market, mall and face-to-face trade drive the host example as a separate process.
 * They write text commands (click, type, wait, show, quit) to its standard input and split its
 * standard output into one screen dump per "show". Each assertion looks for a line of a dump: a UI
 * path, two spaces, then the quoted text. Some tests use LoginJobsTests.Play or
 * SocialJobsTests.LiveHost. PlayWith adds a second player as a raw TCP client (Enter, then Sell or
 * Trade), which talks in framed messages through Request, and starts that player only after the
 * host's HUD has shown. Request sends one message and skips incoming frames until one matches, so
 * unrelated server pushes are passed over.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Herm;
using Lannono.Proto.Com;
using Lannono.Proto.CS;
using ProtoBuf;
using ProtoBuf.Meta;
using Xunit;

namespace Lannono.Tests
{
    // Jobs J30-J32 of analysis/jobs.md (market, shops, face-to-face trade), played through the host example.
    public class TradeJobsTests
    {
        /// <summary>
        /// Path prefixes used to build the dump lines the assertions search for; Top is the layer
        /// the mall, market, bag and trade panels open under.
        /// </summary>
        private const string Menu = LoginJobsTests.Menu;
        private const string Top = "Canvas/Middle/LayoutTopWidget(Clone)";
        /// <summary>
        /// Text of the first money item in the top bar; the tests read different amounts through it
        /// depending on the open panel, for example 100 in the mall and 1000 in the recharge shop.
        /// </summary>
        private const string Money = Top + "/TopWidget(Clone)/ScrollView/Content/GoldItem(Clone)/text";
        /// <summary>
        /// A path with no "#n" suffix names the first clone of that name; "#2" and on name later
        /// ones, as in Bag + "#7" below.
        /// </summary>
        private const string ShopItem = Top + "/ShopWidget(Clone)/bg/ScrollView/Content/ShopItem(Clone)";
        /// <summary>
        /// The mall's buy panel sits under Top; the recharge shop's opens under Canvas/Top, so J31
        /// writes that path out in full.
        /// </summary>
        private const string BuyPanel = Top + "/BuyItemPanel(Clone)/bg/bg_buy";
        /// <summary>
        /// The buy tab's goods list; its element holds the category toggles (tog_…) and sub-toggles
        /// (subtog_…) that the tests click before listing goods.
        /// </summary>
        private const string Goods = Top + "/BuyWidget(Clone)/bgGoodsList";
        /// <summary>
        /// Left tabs of the market: the first is the buy tab, "#2" the sale tab and "#3" the log
        /// tab, as the tests below use them.
        /// </summary>
        private const string Tabs = Top + "/LeftTabWidget(Clone)/element/ScrollView/Content/DefaultTab(Clone)";
        /// <summary>
        /// The role's own listings on the sale tab; they are clicked to open a listing's action
        /// panel.
        /// </summary>
        private const string Mine = Top + "/SaleWidget(Clone)/bg/ScrollView/Viewport/Content/MiniGoodsInfoGridWidget(Clone)";
        /// <summary>
        /// Cells of the bag page; "Count" lines under them give stack sizes.
        /// </summary>
        private const string Bag = Top + "/NewBagPageWidget(Clone)/bg/ScrollView/Content/BagGridWidget(Clone)";
        /// <summary>
        /// Prompts are checked through SocialJobsTests.Count with this prefix and the expected text
        /// line, not through Contains.
        /// </summary>
        private const string Prompt = "Canvas/Top/PromptBox(Clone)";

        // Opens the first goods' buy panel, asks for count and accepts.
        private static string[] Buy(int count)
        {
            // The type command writes count into the panel's number field before accept, so the
            // amount bought is count and not the panel's default; the closing show adds one screen
            // per call.
            return new[] { "click " + ShopItem + "/Btn_buy", "wait 10", "type " + BuyPanel + "/bg_number/UpDownWidget(Clone)/txtValue " + count,
                           "click " + BuyPanel + "/Btn_accept", "wait 30", "show" };
        }

        /// <summary>
        /// Six shows give screens 0 to 5: mall opened, after buying 2, after trying 99, recharge
        /// panel with 100 typed, after accepting it, and the bag.
        /// </summary>
        [Fact]
        public void J31_BuyingInTheMallPaysTheDiamondsIntoTheBagUnlessThePriceIsAboveThemAndGoldBecomesBindGold()
        {
            // Play logs the account into the world first; each later "show" adds one entry to
            // screens, in order.
            string[] screens = LoginJobsTests.Play(LoginJobsTests.ToWorld("j31"),
                new[] { "click " + Menu + "/btn_menu", "wait 30", "click " + Menu + "/FunctionButton_UP/mall", "wait 60", "show" },
                Buy(2), Buy(99),
                // The diamonds' top-up opens the recharge shop, whose gold top-up converts gold to bind gold.
                new[] { "click " + Money.Replace("/text", "/add"), "wait 60", "click " + Money.Replace("/text", "/add"), "wait 30",
                        "type Canvas/Top/BuyItemPanel(Clone)/bg/bg_buy/bg_number/UpDownWidget(Clone)/txtValue 100", "show",
                        "click Canvas/Top/BuyItemPanel(Clone)/bg/bg_buy/Btn_accept", "wait 30", "show" },
                new[] { "click " + Top + "/TopWidget(Clone)/ButtonBack", "wait 30", "click " + Top + "/TopWidget(Clone)/ButtonBack", "wait 30",
                        "click " + Menu + "/btn_menu", "wait 30", "click " + Menu + "/FunctionButton_UP/bag", "wait 30", "show" });

            // A new role's 100 diamonds; the first goods cost 5 each.
            Assert.Contains(Money + "  \"100\"", screens[0]);
            Assert.Contains(ShopItem + "/Text_name  \"item_hp_small\"", screens[0]);
            Assert.Contains(ShopItem + "/bg_cash/Text_price  \"5\"", screens[0]);
            // Two at 5 each: 100 - 2 × 5 = 90.
            Assert.Contains(Money + "  \"90\"", screens[1]);
            // The add-item prompt names the item and the count bought.
            Assert.NotEqual(0, SocialJobsTests.Count(screens[1], Prompt, "Text  \"ui_rolemsg_additem item_hp_small * 2\""));
            // 99 cost 495: the server refuses, nothing is paid.
            Assert.NotEqual(0, SocialJobsTests.Count(screens[2], Prompt, "Text  \"MoneyUnenough\""));
            // 99 × 5 = 495 is above 90, so the balance is unchanged.
            Assert.Contains(Money + "  \"90\"", screens[2]);
            // No add-item prompt for 99 appears.
            Assert.DoesNotContain("item_hp_small * 99", screens[2]);
            // 100 gold make 150 bind gold (GoldToBindGold 1500 thousandths); the gold is paid.
            Assert.Contains(Money + "  \"1000\"", screens[3]);
            // The cost shown for 100 typed is 100 × 1500 / 1000 = 150.
            Assert.Contains("Canvas/Top/BuyItemPanel(Clone)/bg/bg_buy/bg_tips/bg_cost/Text_cost  \"150\"", screens[3]);
            // Accepting pays the 100: 1000 - 100 = 900.
            Assert.Contains(Money + "  \"900\"", screens[4]);
            // The recharge panel has closed after the accept.
            Assert.DoesNotContain("Canvas/Top/BuyItemPanel(Clone)", screens[4]);
            // The bought stack is in the bag beside the starting ones (5, 5, 3, 4).
            Assert.NotEqual(0, SocialJobsTests.Count(screens[5], Bag, "Count  \"2\""));
        }

        /// <summary>
        /// The seller's listings exist before the host opens the market. Thirteen shows give
        /// screens 0 to 12. On the buy tab, the action panel's btnOffSale button is the one that
        /// buys, as screens 2 and 6 show.
        /// </summary>
        [Fact]
        public async Task J30_AnotherPlayersListingIsBoughtUnlessTooDearAnOwnListingIsPulledOffAndTheLogHoldsThePurchase()
        {
            // Sell runs to completion inside the delegate, before Task.CompletedTask is returned,
            // so every listing is placed before the remaining commands are sent.
            string[] screens = await PlayWith("j30", () => { Sell("j30_seller", 60, 500); return Task.CompletedTask; },
                new[] { "click " + Menu + "/btn_menu", "wait 30", "click " + Menu + "/FunctionButton_UP/sale", "wait 60",
                        "click " + Goods + "/element/ScrollView/Content/tog_7_0", "wait 30", "click " + Goods + "/element/ScrollView/Content/subtog_7_1", "wait 30",
                        "click " + Goods + "/ScrollView/Viewport/Content/GoodsTypeGridWidget(Clone)", "wait 30", "show",
                        "click " + Goods + "/ScrollView/Viewport/Content/GoodsInfoGridWidget(Clone)", "wait 30", "show",
                        "click " + Top + "/GoodsActWidget(Clone)/Left/btnOffSale", "wait 30", "show",
                        "click " + Goods + "/ScrollView/Viewport/Content/GoodsInfoGridWidget(Clone)", "wait 30",
                        "click " + Top + "/GoodsActWidget(Clone)/Left/btnOffSale", "wait 30", "show",
                        // The equipment menu's first level lists the strengthened weapon, bought; the Effect menu the wing, too dear.
                        "click " + Goods + "/element/ScrollView/Content/tog_1_0", "wait 10", "click " + Goods + "/element/ScrollView/Content/subtog_1_1", "wait 10",
                        "click " + Goods + "/ScrollView/Viewport/Content/GoodsTypeGridWidget(Clone)", "wait 5", "show",
                        "click " + Goods + "/ScrollView/Viewport/Content/GoodsInfoGridWidget(Clone)", "wait 5", "click " + Top + "/GoodsActWidget(Clone)/Left/btnOffSale", "wait 10",
                        "click " + Goods + "/element/ScrollView/Content/tog_12_0", "wait 10", "click " + Goods + "/ScrollView/Viewport/Content/GoodsTypeGridWidget(Clone)", "wait 5", "show",
                        "click " + Goods + "/ScrollView/Viewport/Content/GoodsInfoGridWidget(Clone)", "wait 5", "click " + Top + "/GoodsActWidget(Clone)/Left/btnOffSale", "wait 10", "show",
                        // The bag shows the bought weapon, which is worn.
                        "click " + Top + "/TopWidget(Clone)/ButtonBack", "wait 10", "click " + Menu + "/btn_menu", "wait 10", "click " + Menu + "/FunctionButton_UP/bag", "wait 20", "show",
                        "click " + Bag + "#7", "wait 5", "click Canvas/Top/BagTips(Clone)/EquipTips_bag/EquipTips(Clone)/ButtonList/BtnItem(Clone)", "wait 10",
                        "click " + Top + "/TopWidget(Clone)/ButtonBack", "wait 10", "click " + Menu + "/btn_menu", "wait 10", "click " + Menu + "/FunctionButton_UP/sale", "wait 30",
                        // The sale tab's equipment page: a piece goes on sale at 80 and is pulled off; then a consumable at 25, pulled off too.
                        "click " + Tabs + "#2", "wait 30", "show", "click " + Top + "/BagPageWidget(Clone)/bg/ScrollView/Content/BagGridWidget(Clone)", "wait 10",
                        "type " + Top + "/OnSaleWidget(Clone)/Left/imgPrice/txtType/UpDownPos/UpDownWidget(Clone)/txtValue 80",
                        "click " + Top + "/OnSaleWidget(Clone)/Left/btnOnSale", "wait 20", "show",
                        "click " + Mine, "wait 10", "click " + Top + "/GoodsActWidget(Clone)/Left/btnOffSale", "wait 20",
                        "click " + Top + "/RightTop4TabWidget(Clone)/element/ScrollView/Content/DefaultRight4Tab(Clone)#3", "wait 30",
                        "click " + Top + "/BagPageWidget(Clone)/bg/ScrollView/Content/BagGridWidget(Clone)", "wait 30",
                        "type " + Top + "/OnSaleWidget(Clone)/Left/imgPrice/txtType/UpDownPos/UpDownWidget(Clone)/txtValue 25",
                        "click " + Top + "/OnSaleWidget(Clone)/Left/btnOnSale", "wait 60", "show",
                        "click " + Mine, "wait 30", "click " + Top + "/GoodsActWidget(Clone)/Left/btnOffSale", "wait 60", "show",
                        // The log tab.
                        "click " + Tabs + "#3", "wait 60", "show" });
            // The listing's action panel, shared by buying, pulling off and collecting income.
            string act = Top + "/GoodsActWidget(Clone)/Left";

            // The potions' classify, then its tab, lists the two potions on sale; the cheaper opens first.
            Assert.Contains(Goods + "/ScrollView/Viewport/Content/GoodsInfoGridWidget(Clone)", screens[0]);
            // The cheaper listing, 60, is the one opened first.
            Assert.Contains(act + "/imgPrice/txtType/MoneyPos/CostItemWidget(Clone)/txtItem  \"60\"", screens[1]);
            // 100 - 60 = 40 after the purchase.
            Assert.Contains(Money + "  \"40\"", screens[2]);
            Assert.NotEqual(0, SocialJobsTests.Count(screens[2], Prompt, "Text  \"ui_rolemsg_additem item_hp_small * 1\""));
            // Besides the add-item prompt, a purchase-success prompt is shown.
            Assert.NotEqual(0, SocialJobsTests.Count(screens[2], Prompt, "Text  \"ui_buy_text_buysuccess\""));
            // The one left costs 500: refused, nothing paid, nothing gained.
            Assert.NotEqual(0, SocialJobsTests.Count(screens[3], Prompt, "Text  \"MoneyUnenough\""));
            // 500 is above 40, so the balance stays.
            Assert.Contains(Money + "  \"40\"", screens[3]);
            // No success prompt for the refused purchase.
            Assert.DoesNotContain("ui_buy_text_buysuccess", screens[3]);
            // The equipment menu lists the weapon at 30 with its strengthening; bought, the 30 are paid. The Effect menu
            // lists the wing at 500: refused, nothing paid.
            string listing = Goods + "/ScrollView/Viewport/Content/GoodsInfoGridWidget(Clone)";
            // The listed weapon keeps its strengthening level, shown as "+1".
            Assert.Contains(listing + "/txtName  \"equip_ds_weapon\"", screens[4]);
            Assert.Contains(listing + "/ItemPos/BagGridWidget(Clone)/Level  \"+1\"", screens[4]);
            // screens[5] is the Effect category's list after clicking tog_12_0.
            Assert.Contains(listing + "/txtName  \"equip_wing\"", screens[5]);
            Assert.Contains(listing + "/bgPrice/Text  \"500\"", screens[5]);
            // 500 is above the 10 left, so the wing is refused.
            Assert.NotEqual(0, SocialJobsTests.Count(screens[6], Prompt, "Text  \"MoneyUnenough\""));
            // The weapon's 30 paid: 40 - 30 = 10.
            Assert.Contains(Money + "  \"10\"", screens[6]);
            // The bag holds the weapon as it was listed, strengthened (after the potions, stones, books and ores).
            Assert.Contains(Bag + "#7/Level  \"+1\"", screens[7]);
            // Worn, it is not on the sale tab's equipment page, which holds the six other pieces; one of them listed
            // at 80 leaves the page for the own sales.
            string page = Top + "/BagPageWidget(Clone)/bg/ScrollView/Content/BagGridWidget(Clone)";
            // The equipment page has a sixth cell but no seventh.
            Assert.Contains(page + "#6/Icon", screens[8]);
            Assert.DoesNotContain(page + "#7/Icon", screens[8]);
            // No "+1" anywhere on the page, so the strengthened weapon is not among its pieces.
            Assert.DoesNotContain("/Level  \"+1\"", screens[8]);
            // The piece listed at 80 appears among the own sales.
            Assert.Contains(Mine + "/txtName  \"equip_ds_weapon\"", screens[9]);
            Assert.Contains(Mine + "/bgPrice/Text  \"80\"", screens[9]);
            // Listing removed it from the page, so the sixth cell is gone.
            Assert.DoesNotContain(page + "#6/Icon", screens[9]);
            // Listed: the own sales show the consumable alone on offer at 25 (the piece was pulled off); pulled off: none left.
            Assert.Contains(Mine + "/txtName  \"item_hp_small\"", screens[10]);
            // Only the consumable is on offer at this point.
            Assert.Contains(Mine + "/bgPrice/Text  \"25\"", screens[10]);
            // The on-sale counter's first number is 1 with one listing and 0 after it is pulled
            // off.
            Assert.Contains(Top + "/SaleWidget(Clone)/bg/bgOnsaleInfo/txtOnSaleInfo/Text  \"1/8\"", screens[10]);
            // After pulling off there is no own listing left.
            Assert.DoesNotContain(Mine, screens[11]);
            Assert.Contains(Top + "/SaleWidget(Clone)/bg/bgOnsaleInfo/txtOnSaleInfo/Text  \"0/8\"", screens[11]);
            // The log holds both purchases, the weapon with its strengthening.
            string log = Top + "/TradeLogWidget(Clone)/Panel/ScrollView/Viewport/Content/MiniGoodsInfoGridWidget(Clone)";
            // The first log entry is the weapon, still "+1".
            Assert.Contains(log + "/ItemPos/BagGridWidget(Clone)/Level  \"+1\"", screens[12]);
            // The second entry is the potion bought at 60, tagged as bought.
            Assert.Contains(log + "#2/bgPrice/Text  \"60\"", screens[12]);
            Assert.Contains(log + "#2/bgTag/Text  \"ui_buy_text_havebought\"", screens[12]);
        }

        /// <summary>
        /// The host lists a stone; bob, a raw client, buys it. The host then opens the sold listing
        /// and collects its income through btnOffSale.
        /// </summary>
        [Fact]
        public async Task J30_AMaterialSoldToAnotherPlayerShowsTheTaxThatIsChargedWhenItsIncomeIsCollected()
        {
            // Right-hand tabs of the sale tab's bag pages: the first is equipment, "#2" materials
            // and "#3" consumables, as the tests use them.
            const string Pages = Top + "/RightTop4TabWidget(Clone)/element/ScrollView/Content/DefaultRight4Tab(Clone)";
            // Both the live host and bob are disposed at the end of the block, bob first.
            using (var host = await SocialJobsTests.LiveHost.InWorld("j30m"))
            using (var bob = new SocialJobsTests.OtherPlayer("j30n"))
            {
                // Two shows: the material page before listing and the own sales after listing at
                // 30.
                string[] listed = await host.Run("click " + Menu + "/btn_menu", "wait 30", "click " + Menu + "/FunctionButton_UP/sale", "wait 60",
                                                 "click " + Tabs + "#2", "wait 60", "click " + Pages + "#2", "wait 30", "show",
                                                 "click " + Top + "/BagPageWidget(Clone)/bg/ScrollView/Content/BagGridWidget(Clone)", "wait 30",
                                                 "type " + Top + "/OnSaleWidget(Clone)/Left/imgPrice/txtType/UpDownPos/UpDownWidget(Clone)/txtValue 30",
                                                 "click " + Top + "/OnSaleWidget(Clone)/Left/btnOnSale", "wait 60", "show");
                // bob asks for the market list of type 2 and takes the first entry as the host's
                // stone.
                bob.Send(MsgNo.ExchangeListReq, new ExchangeListReq { type = 2 });
                ExchangeInfo stone = bob.Receive<ExchangeListRes>(MsgNo.ExchangeListRes).infos[0];
                // bob buys the whole stack, its overlap_count, by the listing's item id.
                bob.Send(MsgNo.ExchangeBuyReq, new ExchangeBuyReq { buy_info = new IdCount { id = stone.item_info.id, count = stone.item_info.overlap_count } });
                // Waiting for the buy answer means the sale is done before the host goes on.
                bob.Receive<ExchangeBuyRes>(MsgNo.ExchangeBuyRes);
                // The host goes to the buy tab and back to the sale tab, so the dump comes from a
                // sale tab opened after bob's purchase.
                string[] sold = await host.Finish("click " + Tabs, "wait 30", "click " + Tabs + "#2", "wait 60", "click " + Mine, "wait 30", "show",
                                                  "click " + Top + "/GoodsActWidget(Clone)/Left/btnOffSale", "wait 60", "show");
                string act = Top + "/GoodsActWidget(Clone)/Left";

                // The material page holds the starting stones (3) and skill books (4); a stone goes on sale at 30.
                Assert.Contains(Top + "/BagPageWidget(Clone)/bg/ScrollView/Content/BagGridWidget(Clone)/Count  \"3\"", listed[0]);
                // The second cell holds the stack of 4.
                Assert.Contains(Top + "/BagPageWidget(Clone)/bg/ScrollView/Content/BagGridWidget(Clone)#2/Count  \"4\"", listed[0]);
                // The listed stone appears among the own sales.
                Assert.Contains(Mine + "/txtName  \"item_strength_stone\"", listed[1]);
                // Sold to bob: the income panel shows the 30 and the tax of 5% (exchange_tax_rate 500), 1; 29 are credited.
                Assert.Contains(Mine + "/bgTag/Text  \"ui_buy_text_besold\"", sold[0]);
                // The income panel's charge line shows the price, 30.
                Assert.Contains(act + "/imgCharge/txtType/MoneyPos/CostItemWidget(Clone)/txtItem  \"30\"", sold[0]);
                // The tax line: 30 × 500 / 10000 = 1.5, shown as 1.
                Assert.Contains(act + "/imgSellInfo/txtType/MoneyPos/CostItemWidget(Clone)/txtItem  \"1\"", sold[0]);
                // Before collection the balance is still the starting 100.
                Assert.Contains(Money + "  \"100\"", sold[0]);
                // After collection: 100 + 30 - 1 = 129.
                Assert.Contains(Money + "  \"129\"", sold[1]);
            }
        }

        /// <summary>
        /// Two shows: the buy tab's potion category with the own listing, then the same category
        /// asked again after pulling it off.
        /// </summary>
        [Fact]
        public void J30_AnOwnPotionListedShowsOnTheBuyTabUntilItIsPulledOff()
        {
            // The potion sub-toggle, clicked twice in the last sequence.
            const string Potions = Goods + "/element/ScrollView/Content/subtog_7_1";
            // The listing is made from the consumables page ("#3") at 25, then the buy tab's
            // potion category is opened.
            string[] screens = LoginJobsTests.Play(LoginJobsTests.ToWorld("j30p"),
                new[] { "click " + Menu + "/btn_menu", "wait 30", "click " + Menu + "/FunctionButton_UP/sale", "wait 60", "click " + Tabs + "#2", "wait 30",
                        "click " + Top + "/RightTop4TabWidget(Clone)/element/ScrollView/Content/DefaultRight4Tab(Clone)#3", "wait 30",
                        "click " + Top + "/BagPageWidget(Clone)/bg/ScrollView/Content/BagGridWidget(Clone)", "wait 30",
                        "type " + Top + "/OnSaleWidget(Clone)/Left/imgPrice/txtType/UpDownPos/UpDownWidget(Clone)/txtValue 25",
                        "click " + Top + "/OnSaleWidget(Clone)/Left/btnOnSale", "wait 60",
                        "click " + Tabs, "wait 30", "click " + Goods + "/element/ScrollView/Content/tog_7_0", "wait 30", "click " + Potions, "wait 30", "show",
                        "click " + Tabs + "#2", "wait 30", "click " + Mine, "wait 30", "click " + Top + "/GoodsActWidget(Clone)/Left/btnOffSale", "wait 60",
                        // The potion page asked again: the server's list of potions is empty now.
                        "click " + Tabs, "wait 30", "click " + Potions, "wait 10", "click " + Potions, "wait 30", "show" });

            // The own potion listing is shown as a goods type on the buy tab.
            Assert.Contains(Goods + "/ScrollView/Viewport/Content/GoodsTypeGridWidget(Clone)/txtName  \"item_hp_small\"", screens[0]);
            Assert.DoesNotContain("GoodsTypeGridWidget", screens[1]);
            // With nothing left, the list is replaced by a hint.
            Assert.Contains(Goods + "/imgHint/Text  \"ui_buy_text_noclassifycommodity\"", screens[1]);
        }

        /// <summary>
        /// Trade runs on a thread pool task through Task.Run, alongside the host's commands; the
        /// opening "wait 300" gives it time to log in and ask. Five shows give screens 0 to 4:
        /// request box, both offers, both locked, after the swap, and the bag.
        /// </summary>
        [Fact]
        public async Task J32_ATradeAskedByAnotherPlayerSwapsBothOffersOnceBothConfirm()
        {
            // Root of the trade window; left is the other side's offer, right the host's.
            string swap = Top + "/FTFSwapWidget(Clone)/bg";
            // Clicking the first bag cell while the window is open offers from it, and the buy
            // panel's accept confirms the amount.
            string[] screens = await PlayWith("j32", () => Task.Run(() => Trade("j32_trader", "Hero_j32")),
                new[] { "wait 300", "show", "click Canvas/Top/MessageBox(Clone)/Panel/Ok", "wait 60",
                        "click " + Bag, "wait 20",
                        "click " + BuyPanel + "/Btn_accept", "wait 60", "show",
                        "click " + swap + "/lockBtn", "wait 60", "show",
                        "click " + swap + "/swapBtn", "wait 20", "click Canvas/Top/MessageBox(Clone)/Panel/Ok", "wait 100", "show",
                        "click " + Menu + "/btn_menu", "wait 30", "click " + Menu + "/FunctionButton_UP/bag", "wait 30", "show" });

            // The request box carries the trader's name and level.
            Assert.Contains("Canvas/Top/MessageBox(Clone)/Panel/Content  \"j32_trader Lv1向您发起交易请求\"", screens[0]);
            // The trader's offer on the left, the first bag stack (one potion of five) on the right.
            Assert.Contains(swap + "/left/name  \"j32_trader\"", screens[1]);
            Assert.Contains(swap + "/left/items/FTFSwapItemWidget(Clone)/itemName  \"item_mp_small\"", screens[1]);
            Assert.Contains(swap + "/right/items/FTFSwapItemWidget(Clone)/itemName  \"item_hp_small\"", screens[1]);
            // Both sides show locked: the host clicked lock, and Trade locks once the host's offer
            // arrives.
            Assert.Contains(swap + "/myState/state  \"ui_ftf_trade_state_lock\"", screens[2]);
            Assert.Contains(swap + "/targetState/state  \"ui_ftf_trade_state_lock\"", screens[2]);
            // Nothing moves before both confirm.
            Assert.Contains(Money + "  \"1000\"", screens[2]);
            // After swap and the confirmation box, the window has closed.
            Assert.DoesNotContain("FTFSwapWidget", screens[3]);
            // Two mana potions and 50 diamonds came in, the gold stays; one of the five health potions went out (one stack
            // of five is left).
            Assert.NotEqual(0, SocialJobsTests.Count(screens[4], Bag, "Count  \"2\""));
            // Exactly one stack of 5 is left.
            Assert.Equal(1, SocialJobsTests.Count(screens[4], Bag, "Count  \"5\""));
            // 100 + 50 = 150 after the swap.
            Assert.Contains(Money + "  \"150\"", screens[4]);
            // The second money item, read as "GoldItem(Clone)#2", keeps its 1000.
            Assert.Contains(Money.Replace("GoldItem(Clone)", "GoldItem(Clone)#2") + "  \"1000\"", screens[4]);
        }

        /// <summary>
        /// The host asks bob for a trade from the chat; bob refuses once, then agrees. Offers are
        /// checked against the host's 100, and both sides' amounts move once both lock and enter.
        /// </summary>
        [Fact]
        public async Task J32_ATradeIAskForIsRefusedOrOpensTheWindowAndMovesTheDiamondsTheOfferIsCheckedAgainst()
        {
            // Path from bob's chat line to the button on his name.
            const string Chat = LoginJobsTests.Hud + "/ChatMainWidget(Clone)/bg";
            const string Name = Chat + "/input/content/ScrollView/Content/ChatMainItem(Clone)/other/Text_name/Button";
            // The first entry of the menu that opens on a name, clicked to ask for the trade.
            const string Trade = "Canvas/Top/MenuListWidget(Clone)/root/tabList/MenuListWidgetTab(Clone)";
            string swap = Top + "/FTFSwapWidget(Clone)/bg";
            // The host is a live process and bob a raw client; the test alternates between them,
            // and each host Run returns the screens of its shows.
            using (var host = await SocialJobsTests.LiveHost.InWorld("j32a"))
            using (var bob = new SocialJobsTests.OtherPlayer("j32b"))
            {
                // The host asks bob, from the name of bob's line in the chat: bob refuses, then agrees.
                bob.Chat(ChannelType.World, "trade?");
                // Opens the main chat, then bob's name on his "trade?" line, then the trade entry.
                await host.Run("click " + LoginJobsTests.Hud + "/ChatWidget(Clone)/mask/bg_talk/VerticalScrollRect/openmainchat", "wait 30",
                               "click " + Name, "wait 10", "click " + Trade, "wait 30");
                // bob reads the start-up push; its user1_id is the asker, the host, used in both
                // answers.
                ulong hostId = bob.Receive<FTFSwapStartUpTrap>(MsgNo.FTFSwapStartUpTrap).user1_id;
                // Refusal first.
                bob.Send(MsgNo.FTFSwapAgreeReq, new FTFSwapAgreeReq { user1_id = hostId, agree = false });
                // Shows the refusal, then asks again the same way.
                string[] refused = await host.Run("wait 30", "show", "click " + Name, "wait 10", "click " + Trade, "wait 30");
                // bob waits for the second request before agreeing.
                bob.Receive<FTFSwapStartUpTrap>(MsgNo.FTFSwapStartUpTrap);
                // Agreeing opens the window on the host.
                bob.Send(MsgNo.FTFSwapAgreeReq, new FTFSwapAgreeReq { user1_id = hostId, agree = true });
                // The host offers more diamonds than its 100 (refused), then 30; bob offers 20 and locks.
                string[] opened = await host.Run("wait 60", "show", "type " + swap + "/right/money/InputField 500", "wait 10", "show",
                                                 "type " + swap + "/right/money/InputField 30", "wait 30");
                // bob's offer: 20 money, no item.
                bob.Send(MsgNo.FTFSwapUpdateGoodsReq, new FTFSwapUpdateGoodsReq { money = 20 });
                // The lock request has no body.
                bob.Send(MsgNo.FTFSwapLockReq, null);
                // Receive<object> only waits for the answer; its body is not used.
                bob.Receive<object>(MsgNo.FTFSwapLockRes);
                // The host locks after seeing bob's offer.
                await host.Run("wait 30", "click " + swap + "/lockBtn", "wait 30");
                // bob waits for the host's lock before entering.
                bob.Receive<object>(MsgNo.FTFSwapLockTrap);
                // bob enters first; the host's swap and confirmation finish the trade.
                bob.Send(MsgNo.FTFSwapEnterReq, new FTFSwapEnterReq());
                // After the swap the host returns to the mall, where the money item shows
                // diamonds.
                string[] done = await host.Finish("wait 30", "click " + swap + "/swapBtn", "wait 20", "click Canvas/Top/MessageBox(Clone)/Panel/Ok", "wait 60",
                                                  "click " + Top + "/TopWidget(Clone)/ButtonBack", "wait 30", "click " + Menu + "/btn_menu", "wait 30",
                                                  "click " + Menu + "/FunctionButton_UP/mall", "wait 60", "show");

                // The refusal prompt names bob's role, and no window opened.
                Assert.Contains("Canvas/Top/PromptBox(Clone)/Text  \"ui_ftf_trade_refuse Hero_j32b\"", refused[0]);
                Assert.DoesNotContain("FTFSwapWidget", refused[0]);
                // The window shows bob's role on the left and the host's on the right.
                Assert.Contains(swap + "/left/name  \"Hero_j32b\"", opened[0]);
                Assert.Contains(swap + "/right/name  \"Hero_j32a\"", opened[0]);
                // 500 is above the host's 100, so this prompt appears.
                Assert.Contains("Canvas/Top/PromptBox(Clone)/Text  \"ui_ftf_undercoin\"", opened[1]);
                // 30 diamonds went to bob and 20 came back: bob 100 - 20 + 30, the host 100 - 30 + 20 (the mall shows diamonds).
                Assert.Equal(110L, bob.Receive<RoleInfoTrap>(MsgNo.RoleInfoTrap).role_infos[0].money_infos.Find(m => m.m_type == 3).m_val);
                // The host: 100 - 30 + 20 = 90.
                Assert.Contains(Money + "  \"90\"", done[0]);
            }
        }

        // Plays the account's first role into the world, then starts the other player (a raw client of its own: what it
        // does before its task is returned is done before the rest) and plays the rest; its failure fails the run.
        private static async Task<string[]> PlayWith(string account, Func<Task> other, string[] rest)
        {
            // The host process is disposed when this block ends, after the kill below.
            using (Process host = HostRun.Start())
            {
                // Standard error is drained in the background, so a full pipe cannot stall the
                // host while standard output is read.
                Task<string> errors = host.StandardError.ReadToEndAsync();
                try
                {
                    // The login commands end with a show, whose dump contains the HUD line that is
                    // waited for below.
                    foreach (string command in LoginJobsTests.ToWorld(account).Append("show"))
                    {
                        host.StandardInput.WriteLine(command);
                    }
                    // Flushing sends the commands before the read loop starts.
                    host.StandardInput.Flush();
                    // Standard output is read line by line on a thread pool task until a line
                    // equal to the HUD path, or end of stream.
                    bool inWorld = await Task.Run(() =>
                    {
                        string line;
                        while ((line = host.StandardOutput.ReadLine()) != null && line != LoginJobsTests.Hud) { }
                        // True only if the HUD line was seen before the stream ended.
                        return line != null;
                    }).WaitAsync(TimeSpan.FromSeconds(60));
                    Assert.True(inWorld, "the HUD never showed");

                    // The other player starts only now, with the host's role already in the world.
                    Task otherDone = other();
                    // "quit" is appended so the host ends after the last command.
                    foreach (string command in rest.Append("quit"))
                    {
                        host.StandardInput.WriteLine(command);
                    }
                    // Closing input marks the end of the commands.
                    host.StandardInput.Close();
                    // The rest of the output, read after the HUD line, up to the host's exit.
                    string output = await host.StandardOutput.ReadToEndAsync().WaitAsync(TimeSpan.FromSeconds(60));
                    // Any exception from the other player is thrown here and fails the run.
                    await otherDone.WaitAsync(TimeSpan.FromSeconds(60));
                    // Each dump begins with a line that is exactly "Canvas". Skip(1) drops the
                    // text before the first one, which is the rest of the login dump after the HUD
                    // line, so screens[0] is the first show of rest.
                    return Regex.Split(output, "^Canvas$", RegexOptions.Multiline).Skip(1).ToArray();
                }
                finally
                {
                    // A host still running, after a timeout or a failed assertion, is killed along
                    // with its child processes.
                    if (!host.HasExited)
                    {
                        host.Kill(true);
                    }
                }
            }
        }

        // A new account's role (named as the account) on a connection of its own, in the world: the connection.
        private static TcpClient Enter(string account)
        {
            // Connects to the server at the port Frames exposes on this machine.
            var client = new TcpClient("127.0.0.1", Frames.Port);
            NetworkStream stream = client.GetStream();
            // Each step waits for its own answer through Request before the next is sent.
            Request(stream, MsgNo.LoginReq, new LoginReq { account = account }, MsgNo.LoginRes);
            // The role is named after the account, which Sell and Trade rely on.
            Request(stream, MsgNo.RoleCreateReq, new RoleCreateReq { login_role_info = new LoginRoleInfo { name = account, classes = 1, gender = 1 } }, MsgNo.RoleCreateRes);
            // The list request has no body; the first role listed is the one just created.
            ulong roleId = Request(stream, MsgNo.LoginListReq, null, MsgNo.LoginListRes).GetValue<LoginListRes>(MsgNo.LoginListRes).login_role_infos[0].id;
            // Entering the world with that role.
            Request(stream, MsgNo.LoginEnterReq, new LoginEnterReq { active_role_id = roleId }, MsgNo.LoginEnterRes);
            // The caller owns and disposes the connection.
            return client;
        }

        // Another player lists one item_hp_small of its starting bag at each price, then its weapon, strengthened once,
        // at 30 and its wing at 500.
        private static void Sell(string account, params int[] prices)
        {
            // The connection, and with it the role's session, is disposed when the block ends.
            using (TcpClient client = Enter(account))
            {
                NetworkStream stream = client.GetStream();
                // One listing per price, each of count 1.
                foreach (int price in prices)
                {
                    // Each listing's stack shrinks by one, so the bag is asked again for the item's id.
                    ItemInfo potion = Request(stream, MsgNo.ItemSortReq, null, MsgNo.ItemGetRes).GetValue<ItemGetRes>(MsgNo.ItemGetRes).item_infos.First(i => i.data_id == 20001);
                    // The listing's price in money type 3.
                    Request(stream, MsgNo.ExchangePutOnReq, new ExchangePutOnReq { item_id = potion.id, count = 1, price = new MoneyInfo { m_type = 3, m_val = price } }, MsgNo.ExchangePutOnRes);
                }
                // The role's own id, found by its name.
                ulong me = Request(stream, MsgNo.SocialMappingIdReq, new SocialMappingIdReq { type = (int)SocialIdType.ROLE_NAME, name = account }, MsgNo.SocialMappingIdRes)
                           .GetValue<SocialMappingIdRes>(MsgNo.SocialMappingIdRes).id;
                // Asking to view the equipment of its own id gives the worn pieces.
                var equips = Request(stream, MsgNo.EquipViewOtherReq, new EquipViewOtherReq { role_id = me }, MsgNo.EquipViewOtherRes).GetValue<EquipViewOtherRes>(MsgNo.EquipViewOtherRes).Equips;
                ulong weapon = equips.First(e => e.info.item_info.data_id == 10101).info.item_info.id;
                // One strengthening of the weapon, so its listing carries "+1".
                Request(stream, MsgNo.EquipStrengthReq, new EquipStrengthReq { equip_id = weapon }, MsgNo.EquipStrengthRes);
                // The weapon and the piece with data_id 10911 are listed in turn.
                foreach (ulong id in new[] { weapon, equips.First(e => e.info.item_info.data_id == 10911).info.item_info.id })
                {
                    // 30 for the weapon, 500 for the other.
                    Request(stream, MsgNo.ExchangePutOnReq, new ExchangePutOnReq { item_id = id, count = 1, price = new MoneyInfo { m_type = 3, m_val = id == weapon ? 30 : 500 } },
                            MsgNo.ExchangePutOnRes);
                }
            }
        }

        // Another player asks the partner for a trade, offers two item_mp_small and 50 diamonds, locks once the partner
        // has offered something and enters once the partner has locked.
        private static void Trade(string account, string partner)
        {
            // The connection is disposed once the trade has ended.
            using (TcpClient client = Enter(account))
            {
                NetworkStream stream = client.GetStream();
                // The stack with data_id 20002, whose id is offered below.
                ItemInfo potion = Request(stream, MsgNo.ItemSortReq, null, MsgNo.ItemGetRes).GetValue<ItemGetRes>(MsgNo.ItemGetRes).item_infos.First(i => i.data_id == 20002);
                var ask = new SocialInfoGetReq();
                // Social info is asked for role ids 1 to 20; the partner is found by name among
                // them, so its id must fall in that range.
                ask.role_ids.AddRange(Enumerable.Range(1, 20).Select(i => (ulong)i));
                ulong partnerId = Request(stream, MsgNo.SocialInfoGetReq, ask, MsgNo.SocialInfoGetRes).GetValue<SocialInfoGetRes>(MsgNo.SocialInfoGetRes)
                                  .social_infos.First(i => i.name == partner).id;
                // Returns once the agree push arrives, after the partner accepts the request.
                Request(stream, MsgNo.FTFSwapStartUpReq, new FTFSwapStartUpReq { user2_id = partnerId }, MsgNo.FTFSwapAgreeTrap);
                // The predicate waits for an update push about the partner, not the one about this
                // player, so the lock is sent only after the partner has offered.
                Request(stream, MsgNo.FTFSwapUpdateGoodsReq, new FTFSwapUpdateGoodsReq { item_id = potion.id, item_count = 2, money = 50 },
                        m => m.msg_id == MsgNo.FTFSwapUpdateGoodsTrap && m.GetValue<FTFSwapUpdateGoodsTrap>(MsgNo.FTFSwapUpdateGoodsTrap).user_id == partnerId);
                // Returns at the first lock push.
                Request(stream, MsgNo.FTFSwapLockReq, null, MsgNo.FTFSwapLockTrap);
                // Returns when the trade's ending push arrives.
                Request(stream, MsgNo.FTFSwapEnterReq, new FTFSwapEnterReq(), MsgNo.FTFSwapEnddingTrap);
            }
        }

        /// <summary>
        /// Waits for the first frame whose msg_id equals answer.
        /// </summary>
        private static MsgBody Request(NetworkStream stream, int id, object msg, int answer)
        {
            // The predicate compares only the message id.
            return Request(stream, id, msg, m => m.msg_id == answer);
        }

        // Sends msg as id (null: no body) and reads frames until the answer arrives.
        private static MsgBody Request(NetworkStream stream, int id, object msg, Func<MsgBody, bool> answer)
        {
            // Writes one frame with the id and msg as its body.
            Frames.Write(stream, new MsgBody { msg_id = id }, msg);
            // Frames that fail the predicate, such as pushes for other events, are dropped.
            while (true)
            {
                // Blocks until a whole frame has been read from the stream.
                MsgBody got = Frames.Read(stream);
                if (answer(got))
                {
                    // The matching frame is returned whole; callers pull its body with GetValue.
                    return got;
                }
            }
        }
    }
}
