using System;
using System.Linq;
using UnityEngine;
using Xunit;
using GameScene = CationGameController.GameScene;
using static Game.Tests.Seeded;

namespace Game.Tests
{
    // The shop, koban purchases with real money (the store stand-in), the lack prompt, food recovery.
    public class ShopTests : IDisposable
    {
        GameServer.Server server;
        public void Dispose() { server?.Stop(); }

        GameServer.Player Me => server.FindPlayer(100001);

        // The seeded player (koban as given) logs in, closes Home's popups and opens the shop.
        string LogInToShop(int koban = 1000)
        {
            server = Seeded.NewServer();
            Me.gd.slf.kb = Me.gd.slf.kbnp = koban;
            Me.gd.slf.kbp = 0;
            Seeded.Open(ref server, GameScene.CationHome);
            while (HostInput.Tap("Click") || HostInput.Tap("Cancel")) HostScreen.RunUntilIdle();
            return Tap("ShopButton", GameScene.ShopMain);
        }

        // The item list with prices; sorted by amount held the scout fish comes last; buying it takes its koban.
        [Fact]
        public void ItemShopListsPricesAndBuyingTakesKobanAndAddsTheItem()
        {
            LogInToShop();
            string screen = Tap("ItemShop");
            Assert.Contains("\"スカウト用の魚\"", screen);
            Assert.Contains("\"120\"", screen);
            Assert.True(screen.IndexOf("スカウト用の魚") < screen.IndexOf("技能巫女（特上）"));
            screen = Tap("Sort");                                    // by amount held: the fish (10 held) last
            Assert.True(screen.IndexOf("スカウト用の魚") > screen.IndexOf("技能巫女（特上）"));
            Assert.Contains("小判10枚で購入しますか", Tap("Koban_7/BuyBtn"));     // the fish's row (SCOUT_FEED)
            Assert.Contains("購入しました", Tap("Yes"));
            Assert.Equal(11, Me.gd.it.sf);
            Assert.Equal(990, Me.gd.slf.kb);
            Assert.Equal(990, GameData.Instance.playerData.nKoban);
        }

        // An item at its limit: "Add" stays at one pack, and a purchase past the limit is refused by the server.
        [Fact]
        public void AnItemPastItsLimitIsRefused()
        {
            LogInToShop();
            Me.gd.rtd[2] = 2;                                    // the top trainer (limit 3): one more can be bought
            Tap("ItemShop");
            Tap("Add");
            Assert.Equal(1, UnityEngine.Object.FindObjectsOfType<ShopItemDesc>().Count(d => d.transform.Find("amountText").GetComponent<TMPro.TMP_Text>().text == "1" && d.shopCommandData.nCid == (int)KobanCommandType.REFINE_TRAINER_SUPERRARE));
            Tap("BuyBtn");
            Me.gd.rtd[2] = 3;                                    // meanwhile the limit was reached
            string screen = Tap("Yes");
            Assert.DoesNotContain("購入しました", screen);
            Assert.Equal(1000, Me.gd.slf.kb);
            Assert.Equal(3, Me.gd.rtd[2]);
        }

        // Each expansion row buys its own: card storage raises the card limit, then a builder and a fire slot; the earth
        // slot's row, costing more than is left, offers to buy koban.
        [Fact]
        public void EachExpansionRowBuysItsOwnExpansion()
        {
            LogInToShop(koban: 200);
            int before = Me.gd.slf.cdl;
            var village = Me.more["vlg"];
            Assert.Contains("\"" + before + "/400\"", Tap("Expansion"));
            Tap("Koban_6/BuyBtn");
            Tap("Yes");
            Assert.Equal(before + 5, Me.gd.slf.cdl);
            Assert.Equal(before + 5, GameData.Instance.playerData.nCardLimit);
            Tap("Close");
            Tap("Koban_11/BuyBtn");
            Tap("Yes");
            Assert.Equal(3, (int)village["cl"]);
            Tap("Close");
            Tap("Koban_14/BuyBtn");
            Tap("Yes");
            Assert.Equal((3, 2), ((int)village["bnu"][2], (int)village["bnu"][3]));
            Assert.Equal(0, Me.gd.slf.kb);
            Tap("Close");
            Assert.Contains("(KobanLackConfirmYesNo)", Tap("Koban_15/BuyBtn"));
        }

        // From Home's koban "+" through the birth date (year and month) to the billing list.
        string OpenBillingAsNewBuyer()
        {
            LogInToShop();
            Tap("Back", GameScene.CationHome);
            Assert.Contains("小判が足りません。購入しますか？", Tap("KobanBuyButton"));
            Assert.Contains("[yearDropdown] dropdown: " + DateTime.Now.Year, Tap("Close"));
            Assert.True(HostInput.Type("yearDropdown", "2000") && HostInput.Type("monthDropdown", "5"));
            Assert.Contains("生年月日は2000年5月でよろしいですか？", Tap("Yes"));
            return Tap("Decide");
        }

        // The birth date first, then the billing list; the store answers not paid: no koban, nothing confirmed.
        [Fact]
        public void BuyingKobanAsksTheBirthDateThenTheStoreAnswersNotPaid()
        {
            string screen = OpenBillingAsNewBuyer();
            Assert.Equal((2000, 5), (Me.birthYear, Me.birthMonth));
            Assert.Contains("(BillingDialogController)", screen);
            Assert.Contains("\"500枚\"", screen);
            Tap("Buy");
            Tap("Decide");
            Assert.Equal(1000, Me.gd.slf.kb);
            Assert.Equal(1000, GameData.Instance.playerData.nKoban);
            Assert.Empty(UnityEngine.Purchasing.StandardPurchasingModule.ConfirmedProductIds);
            Assert.Empty(Me.receipts);
            // with the birth date registered, the list opens at once
            Tap("Cancel");
            Assert.Contains("(BillingDialogController)", Tap("KobanBuyButton"));
        }

        // A paid purchase (the store stand-in's test hook) is credited once by the server and confirmed to the store.
        [Fact]
        public void APaidPurchaseIsCreditedAndConfirmed()
        {
            OpenBillingAsNewBuyer();
            Tap("Buy");
            UnityEngine.Purchasing.StandardPurchasingModule.TestPaysNextPurchase = true;
            string screen = Tap("Decide");
            Assert.Contains("小判500枚を購入しました", screen);
            Assert.Equal(1600, Me.gd.slf.kb);
            Assert.Equal(new[] { "jp.cation.koban500" }, UnityEngine.Purchasing.StandardPurchasingModule.ConfirmedProductIds);
        }

        // Too little koban for an item: the lack prompt offers to buy, and "Yes" leads to the birth date notice.
        [Fact]
        public void TooLittleKobanOffersToBuySome()
        {
            LogInToShop(koban: 5);
            Tap("ItemShop");
            Assert.Contains("(KobanLackConfirmYesNo)", Tap("BuyBtn"));
            Assert.Contains("(BillingAgeConfirmController)", Tap("Yes") + Tap("Close"));
            Assert.Equal(5, Me.gd.slf.kb);
        }

        // Food recovered with koban (10 food for 5 koban) and with a medium ticket (20 food, as its row says).
        [Fact]
        public void FoodIsRecoveredWithKobanOrATicket()
        {
            LogInToShop();
            Tap("Back", GameScene.CationHome);
            Me.gd.slf.fo = 20;
            Assert.Contains("\"兵糧を20回復\"", Tap("FoodRecoverButton"));
            Tap("Koban_13/Btn");
            Assert.Contains("兵糧が10回復しました", Tap("Yes"));
            Assert.Equal(995, Me.gd.slf.kb);
            Assert.Equal(30, Me.gd.slf.fo);
            Tap("Ticket_8/Btn");
            Tap("Yes");
            Assert.Equal(1, Me.gd.it.frm);
            Assert.Equal(50, Me.gd.slf.fo);
        }

        // Too little koban for a food pack: the koban row's button opens the lack prompt and nothing is spent.
        [Fact]
        public void TooLittleKobanForFoodOffersToBuySome()
        {
            LogInToShop(koban: 3);
            Tap("Back", GameScene.CationHome);
            Tap("FoodRecoverButton");
            Assert.Contains("(KobanLackConfirmYesNo)", Tap("Koban_13/Btn"));
            Assert.Equal(3, Me.gd.slf.kb);
        }

        // A builder costs the same in the shop's expansions as the village asks for it.
        [Fact]
        public void ABuilderCostsTheSameInTheShopAndTheVillage()
        {
            LogInToShop();
            Tap("Expansion");
            int price = UnityEngine.Object.FindObjectsOfType<ShopItemDesc>().Single(d => d.shopCommandData.nCid == (int)KobanCommandType.INCREASE_BUILD_CAT).shopCommandData.nPrice;
            Tap("Cancel");
            Tap("Back", GameScene.CationHome);
            Tap("Village");
            Assert.Contains("小判" + price + "枚で大工猫を増やしますか？", Tap("AddBuilder"));
        }
    }
}
