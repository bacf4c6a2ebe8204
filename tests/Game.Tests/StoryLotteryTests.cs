/*
 * Drives the client through its screens with simulated taps against a local game server, then
 * checks the printed screen and the server's player record. Each test starts a server with
 * Net.Start and stops it in a finally block, so a failed assertion still shuts it down. LogIn
 * brings in a new player or the seeded account 100001. In the seeded tests, Seeded sets koban and
 * tickets before LogIn, and the client's later balances match those values. Tap and the Watch/Open
 * helpers step past intermediate windows in bounded loops and return the printed screen for
 * assertions.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using GameScene = CationGameController.GameScene;

namespace Game.Tests
{
    // The opening story, name registration and the lottery, driven with a player's taps.
    public class StoryLotteryTests
    {
        // The title tap of this install (Net.Start booted it), the terms agreed on an earlier run; seeded: the install is the
        // seeded account's (a new player otherwise). Returns the server's player.
        internal static GameServer.Player LogIn(GameServer.Server server, bool seeded)
        {
            // Only the seeded case looks the player up; a new player is read from the server after
            // the title tap instead.
            var player = seeded ? server.FindPlayer(100001) : null;
            // Adds the publish session to the seeded player before the title tap, so this install
            // logs in as that account rather than as a new player.
            if (seeded) player.publish.Add(NetConf.PublishSession);
            // License agreement ID 1 stands for terms agreed on an earlier run, so the title tap
            // is not stopped by the terms screen.
            ClientSettingData.Instance.nLicenseAgreeID = 1;
            Net.TitleTap();
            // For a new player, the last entry in the server's player list is taken to be the
            // account the title tap just created.
            return player ?? server.Players.Last();
        }

        static string Tap(string name)
        {
            // The failure message carries the whole printed screen, so a missing button shows what
            // was actually on screen.
            Assert.True(HostInput.Tap(name), "nothing to tap named " + name + "\n" + HostScreen.Print());
            // Running until idle lets the tap's requests and transitions finish, so the returned
            // print shows their result and not a half-built screen.
            HostScreen.RunUntilIdle();
            return HostScreen.Print();
        }

        // From Home (past its login bonus and notice windows) to the lottery, as the menu's button goes.
        static string OpenLottery()
        {
            // Dismisses at most 8 stacked windows: login bonuses with Click, web notices with
            // Cancel. The loop stops at the first screen with neither; if one remains after 8, the
            // lottery tap below fails its assertion.
            for (int i = 0; i < 8; i++)
            {
                string screen = HostScreen.Print();
                if (screen.Contains("(LoginBonusController)")) Tap("Click");
                else if (screen.Contains("(WebViewWindow)")) Tap("Cancel");
                else break;
            }
            // The menu's lottery button is expected on Home once the windows are gone.
            return Tap("Button_Lottery");
        }

        static bool IsScene(GameScene s) { return CationGameController.Instance.IsSceneNow(s); }

        // The story's intro (taps skip its chapters) up to the name window.
        static void WatchTheIntro()
        {
            // Presses Space and runs 20 frames per round, up to 15 rounds, until the skip button
            // is printed. If it never appears, the Tap below fails.
            for (int i = 0; i < 15 && !HostScreen.Print().Contains("[btnskip]"); i++) { HostInput.Key("Space"); EngineHost.RunFrames(20); }
            HostScreen.RunUntilIdle();
            Tap("btnskip");
        }

        // Taps "Continue" through the draw's animations until the result's menu shows (the tutorial: its screen block).
        static string WatchTheDraw(string until = null)
        {
            string screen = HostScreen.Print();
            // Taps Continue at most 30 times. With until given, it stops once that text shows,
            // even if Continue is still there (the tutorial's block appears beside it). Without
            // until, it stops once Continue disappears. In both cases it also stops when there is
            // no Continue to tap.
            for (int i = 0; i < 30 && !(until != null ? screen.Contains(until) : !screen.Contains("[Continue]")) && HostInput.Tap("Continue"); i++)
            {
                HostScreen.RunUntilIdle();
                screen = HostScreen.Print();
            }
            return screen;
        }

        /// <summary>
        /// A new player lands in the Story scene, registers a name, and reaches the lottery, where
        /// only the tutorial's three-card draw is offered.
        /// </summary>
        [Fact]
        public void NewPlayerWatchesTheStoryRegistersANameAndReachesTheFirstLottery()
        {
            var server = Net.Start();
            try
            {
                var player = LogIn(server, false);
                Assert.True(IsScene(GameScene.Story));
                WatchTheIntro();
                HostInput.Type("inputText", "Tama");
                // The confirmation quotes the typed name after a noparse tag, so markup in a name
                // is not interpreted.
                Assert.Contains("「<noparse>Tama」", Tap("Confirm"));
                Tap("Yes");
                Assert.Equal("Tama", player.gd.slf.nm);
                // The server's tutorial progress moves to REGISTERED only after Yes, not at
                // Confirm.
                Assert.Equal((int)TutorialState.REGISTERED, player.gd.slf.ppt);
                Tap("btnskip");
                Assert.True(IsScene(GameScene.Lottery));
                Assert.Contains("[TutorialDrawThreeButton]", HostScreen.Print());
                Assert.DoesNotContain("[DrawOneButton]", HostScreen.Print());     // only the tutorial's draw is offered
            }
            finally { server.Stop(); }
        }

        /// <summary>
        /// Confirm with no text does nothing. A name with an emoji gets the unusable-character
        /// notice, and the tutorial stays at INIT.
        /// </summary>
        [Fact]
        public void EmptyNameIsIgnoredAndANameWithACharacterTheFontsLackIsRefused()
        {
            var server = Net.Start();
            try
            {
                var player = LogIn(server, false);
                WatchTheIntro();
                string screen = Tap("Confirm");
                Assert.DoesNotContain("[Yes]", screen);
                HostInput.Type("inputText", "Tama\U0001F431");
                screen = Tap("Confirm");
                Assert.Contains("使用できない文字が含まれています", screen);
                Assert.DoesNotContain("[Yes]", screen);
                Assert.Equal((int)TutorialState.INIT, player.gd.slf.ppt);
            }
            finally { server.Stop(); }
        }

        /// <summary>
        /// The tutorial draw can be redrawn. The redraw replaces all three cards (no uid is shared
        /// with the first draw), and declining a further redraw leads to confirmation.
        /// </summary>
        [Fact]
        public void TutorialThreeCardDrawIsRedrawnOnceThenConfirmed()
        {
            var server = Net.Start();
            try
            {
                var player = LogIn(server, false);
                WatchTheIntro();
                HostInput.Type("inputText", "Tama");
                Tap("Confirm");
                Tap("Yes");
                Tap("btnskip");
                Tap("TutorialDrawThreeButton");
                Assert.True(IsScene(GameScene.LotteryResult));
                // The tutorial's screen block appears while Continue may still be present, so the
                // wait is on the block, not on Continue vanishing.
                WatchTheDraw("[TutorialScreenBlock]");
                var first = player.gd.cd.Select(c => c.uid).ToArray();
                Assert.Equal(3, first.Length);
                Tap("TutorialScreenBlock");
                Tap("RedrawYes");
                Tap("RedrawConfirmYes");
                WatchTheDraw("[TutorialScreenBlock]");
                Assert.Equal(3, player.gd.cd.Length);
                Assert.Empty(player.gd.cd.Select(c => c.uid).Intersect(first));
                Tap("TutorialScreenBlock");
                var screen = Tap("RedrawNo");
                Assert.Contains("を仲間にしますか？", screen);
                Tap("ConfirmYes");
                Assert.Equal((int)TutorialState.CARDS_CONFIRMED, player.gd.slf.ppt);
                // The client holds exactly the three confirmed cards, matching the server's three.
                Assert.Equal(3, GameData.Instance.cardData.Count(c => c != null));
            }
            finally { server.Stop(); }
        }

        // The seeded account with this koban (all of it free koban) and tickets.
        static GameServer.Player Seeded(GameServer.Server server, int koban, short kichi = 0, short fuku = 0)
        {
            var p = server.FindPlayer(100001);
            // Every koban is set as free (kbnp equals kb) and the paid count kbp is zero. The
            // paid-lottery test relies on this.
            p.gd.slf.kb = p.gd.slf.kbnp = koban;
            p.gd.slf.kbp = 0;
            // Creates the item data when the account has none, so the ticket counts can be
            // written.
            if (p.gd.it == null) p.gd.it = new PlayerItemData.NetworkData();
            p.gd.it.kc = kichi;
            p.gd.it.fc = fuku;
            return p;
        }

        /// <summary>
        /// Both lottery banners show their descriptions and their single and ten-draw prices.
        /// Dragging the banner scroll 400 to the left brings the second lottery, with its end time,
        /// into view.
        /// </summary>
        [Fact]
        public void LotteryScreenListsTheRunningLotteriesWithTheirPrices()
        {
            var server = Net.Start();
            try
            {
                Seeded(server, 1000);
                LogIn(server, true);
                string screen = OpenLottery();
                Assert.True(IsScene(GameScene.Lottery));
                Assert.Contains("\"Every card of the season.\"", screen);
                Assert.Contains("\"50\"", screen);
                Assert.Contains("\"500\"", screen);
                Assert.True(HostInput.Drag("bannerScroll", -400, 0));
                HostScreen.RunUntilIdle();
                screen = HostScreen.Print();
                Assert.Contains("\"A kirameki card in every ten.\"", screen);
                Assert.Contains("\"100\"", screen);
                Assert.Contains("\"1,000\"", screen);
                Assert.Contains("12/31 23:59", screen);
            }
            finally { server.Stop(); }
        }

        [Fact]
        public void SingleDrawWithKobanAsksThenShowsTheCardAndDrawsAgain()
        {
            var server = Net.Start();
            try
            {
                var player = Seeded(server, 1000);
                LogIn(server, true);
                OpenLottery();
                string screen = Tap("DrawOneButton");
                Assert.Contains("小判50枚で1回引きますか？", screen);
                Assert.Contains("\"1,000\"", screen);
                // The prompt shows the balance before and after, 1,000 and 950, for a 50-koban
                // draw.
                Assert.Contains("\"950\"", screen);
                Tap("Yes");
                Assert.True(IsScene(GameScene.LotteryResult));
                screen = WatchTheDraw();
                var drawn = GameWorkData.Instance.dataLotteryGacha.LotteryGachaResultData.cardIDList.Single();
                Assert.Contains("\"" + ConstData.Instance.cardData[drawn].GetCatName() + "\"", screen);
                Assert.Equal(950, player.gd.slf.kb);
                Assert.Equal(950, GameData.Instance.playerData.nKoban);
                // The seeded account holds 10 cards, so the drawn card is the eleventh, with
                // unique ID 11.
                Assert.Equal(11, GameData.Instance.cardData.Count(c => c != null));
                Assert.Contains(GameData.Instance.cardData, c => c != null && c.uniqueID == 11 && c.id == drawn);
                // The detail shows half the card's cost to one decimal; a cost of 5 would print
                // "2.5".
                Assert.Contains("\"" + (ConstData.Instance.cardData[drawn].nCost / 2.0f).ToString("N1") + "\"", Tap("Button"));     // its detail
                Tap("Back");
                Assert.Null(UnityEngine.Object.FindObjectOfType<CardDetail>());

                // Again's prompt shows the balance after a second draw: 950 - 50 = 900.
                Assert.Contains("\"900\"", Tap("Again"));
                Tap("Yes");
                WatchTheDraw();
                Assert.True(IsScene(GameScene.LotteryResult));
                Assert.Equal(900, player.gd.slf.kb);
                Assert.Equal(12, GameData.Instance.cardData.Count(c => c != null));
            }
            finally { server.Stop(); }
        }

        /// <summary>
        /// A ten draw costs 500 and shows 11 stills, and the account goes from 10 to 21 cards, so
        /// eleven cards are added. The tapped card face's detail is checked against the result
        /// list's last card, its name and initial skill.
        /// </summary>
        [Fact]
        public void TenDrawShowsElevenCardsAndATappedCardsDetail()
        {
            var server = Net.Start();
            try
            {
                var player = Seeded(server, 1000);
                LogIn(server, true);
                OpenLottery();
                Assert.Contains("小判500枚で10回引きますか？", Tap("DrawTenButton"));
                Tap("Yes");
                WatchTheDraw();
                Assert.Equal(11, UnityEngine.Object.FindObjectsOfType<LotteryStill>().Length);
                Assert.Equal(500, player.gd.slf.kb);
                Assert.Equal(21, GameData.Instance.cardData.Count(c => c != null));
                var last = GameWorkData.Instance.dataLotteryGacha.LotteryGachaResultData.cardIDList.Last();
                var skill = ConstData.Instance.skillData[ConstData.Instance.cardData[last].nInitSkill];
                var detail = Tap("cardFacePrefab(Clone)");
                Assert.Contains("\"" + ConstData.Instance.cardData[last].GetCatName() + "\"", detail);
                Assert.Contains("\"" + ConstData.Instance.skillBaseData[skill.nSkillBaseId].name + "\"", detail);
                Tap("Back");
                Assert.Null(UnityEngine.Object.FindObjectOfType<CardDetail>());
                Assert.True(IsScene(GameScene.LotteryResult));
            }
            finally { server.Stop(); }
        }

        /// <summary>
        /// The single draw offers kichi tickets first, with their count shown (5). After one draw
        /// the kichi count is used up and the fuku ticket is offered, then koban, while the koban
        /// balance stays at 1000.
        /// </summary>
        [Fact]
        public void SingleDrawPaysFiveKichiThenOneFukuThenKoban()
        {
            var server = Net.Start();
            try
            {
                var player = Seeded(server, 1000, kichi: 5, fuku: 1);
                LogIn(server, true);
                OpenLottery();
                Assert.Contains("吉くじをもう1回引きますか？（5）", Tap("DrawOneButton"));
                Tap("Yes");
                WatchTheDraw();
                Tap("Back");
                Assert.Contains("福くじをもう1回引きますか？（1）", Tap("DrawOneButton"));
                Tap("Yes");
                WatchTheDraw();
                Tap("Back");
                Assert.Contains("小判50枚で1回引きますか？", Tap("DrawOneButton"));
                Assert.Equal(0, player.gd.it.kc);
                Assert.Equal(0, player.gd.it.fc);
                Assert.Equal(1000, player.gd.slf.kb);
            }
            finally { server.Stop(); }
        }

        /// <summary>
        /// With 30 koban, under the 50 a single draw costs, the shortage prompt replaces the
        /// yes/no. The scene, the balance and the server's draw list stay unchanged.
        /// </summary>
        [Fact]
        public void DrawWithTooLittleKobanShowsTheShortagePrompt()
        {
            var server = Net.Start();
            try
            {
                var player = Seeded(server, 30);
                LogIn(server, true);
                OpenLottery();
                string screen = Tap("DrawOneButton");
                Assert.Contains("(KobanLackConfirmYesNo)", screen);
                Assert.DoesNotContain("(KTUIYesNo)", screen);
                Assert.True(IsScene(GameScene.Lottery));
                Assert.Equal(30, player.gd.slf.kb);
                Assert.Empty(player.draws);
            }
            finally { server.Stop(); }
        }

        // A paid-koban lottery checks the paid koban, not the free: with none paid its single draw shows the paid shortage prompt.
        [Fact]
        public void SingleDrawOnThePaidLotteryWithNoPaidKobanShowsThePaidShortagePrompt()
        {
            // The second banner's lottery checks paid koban. Seeded leaves paid koban at zero, so
            // the paid-lacking header shows despite 1000 free koban, and nothing is drawn.
            var server = Net.Start();
            try
            {
                var player = Seeded(server, 1000);
                LogIn(server, true);
                OpenLottery();
                Assert.True(HostInput.Drag("bannerScroll", -400, 0));          // to the Kirameki lottery (paid koban)
                HostScreen.RunUntilIdle();
                string screen = Tap("DrawOneButton");
                Assert.Contains(LocalizationManager.GetValue("MSG_SHOP_DIALOGHEADER_KOBAN_PAID_LACKING"), screen);
                Assert.True(IsScene(GameScene.Lottery));
                Assert.Empty(player.draws);
            }
            finally { server.Stop(); }
        }
    }
}
