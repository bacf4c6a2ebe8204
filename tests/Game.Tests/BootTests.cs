/*
 * Drives the game's start-up through text commands ("tap", "type", "wait", "key") and reads each
 * result back as a printed screen. Each printed screen starts with its scene name. Offline tests
 * start from Game.Boot or Game.NewInstall. The others start a local game server through Net.Start
 * or Seeded.Open and stop it in a finally block. Assertions check both what the screen shows and
 * the state held by the client or the server, so a test can see whether a step really changed data
 * or only changed the display.
 */
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;
using static Player.Program;

namespace Game.Tests
{
    public class BootTests
    {
        [Fact]
        public void BootsThroughTheSceneTableToTheTitle()
        {
            string screen = Game.Boot();
            Assert.StartsWith("== Title", screen);
            Assert.Contains("\"Ver.1.000.000\"", screen);
            Assert.Contains("\"画面をタップしてください\"", screen);
            Assert.Contains("[MenuButton]", screen);
            // A plain boot opens no popup, unlike the new install below.
            Assert.DoesNotContain("dialog", screen);
        }

        // A new install chooses its language (it cannot cancel), then the start-up warning shows in that language for
        // its five seconds; the next start asks no more, and a tap ends the warning at once.
        [Fact]
        public void ANewInstallChoosesItsLanguageThenSeesTheStartUpWarning()
        {
            string screen = Game.NewInstall();
            Assert.Contains("dialog languageSelectPopup", screen);
            // With no Cancel button, the language popup can only be left by confirming a language.
            Assert.DoesNotContain("[Cancel]", screen);
            Command("tap TraditionalChinese");
            Command("tap Confirm");
            Assert.Contains("以中文（繁體字）繼續游戲。", HostScreen.Print());
            Command("tap Decide");
            Assert.Equal(Language.ZH_TW, LocalizationManager.GetLanguage());
            Assert.Contains("\"本遊戲內容純屬虛構。 / 與真實人物及團體無關。\"", HostScreen.Print());
            // Six seconds outlasts the warning's five, so the warning must be gone on its own.
            Command("wait 6");
            Assert.DoesNotContain("本遊戲內容純屬虛構", HostScreen.Print());

            // The save folder is read before Reset so the second Boot reuses it; the language
            // chosen above is found there, which is why no popup opens next time.
            string save = EngineHost.SaveFolder;
            Game.Reset();
            Boot(System.IO.Path.Combine(System.AppContext.BaseDirectory, "Resources"), save);
            screen = HostScreen.Print();
            Assert.DoesNotContain("dialog", screen);
            Assert.Contains("本遊戲內容純屬虛構", screen);
            Command("tap Notice");
            Assert.DoesNotContain("本遊戲內容純屬虛構", HostScreen.Print());
        }

        // A paid purchase whose check with the server failed (the connection dropped) is checked again on the title,
        // and credited then.
        [Fact]
        public void APaidPurchaseLeftUncheckedIsCreditedOnTheTitle()
        {
            // Seeded.Open assigns the server through ref, and the finally block relies on that to
            // stop it.
            GameServer.Server server = null;
            Seeded.Open(ref server, CationGameController.GameScene.CationHome);
            try
            {
                server.FindPlayer(100001).birthYear = 2000;
                while (HostInput.Tap("Click") || HostInput.Tap("Cancel")) HostScreen.RunUntilIdle();
                Command("tap KobanBuyButton");
                Command("tap Close");
                Command("tap Buy");
                string url = NetConf.Instance.URL;
                // Nothing listens on port 1 on loopback, so the purchase check with the server
                // fails to connect.
                NetConf.Instance.SetURL("http://127.0.0.1:1/");
                // The store stub reports the next purchase as paid.
                UnityEngine.Purchasing.StandardPurchasingModule.TestPaysNextPurchase = true;
                Command("tap Decide");
                Command("tap Cancel");                  // no retry: the purchase stays unchecked, the game heads for the title
                // The player still holds the seeded 1000 koban: the failed check credited nothing.
                Assert.Equal(1000, server.FindPlayer(100001).gd.slf.kb);
                NetConf.Instance.SetURL(url);
                Command("tap Decide");                  // the koban list's own reload, retried
                Command("tap Decide");                  // "back to the title"
                string screen = HostScreen.Print();
                Assert.StartsWith("== Title", screen);
                Assert.Contains("\"小判500枚を購入しました\"", screen);
                // The rise from 1000 shows the credit arrived only on the title, after the URL was
                // restored.
                Assert.Equal(1600, server.FindPlayer(100001).gd.slf.kb);
                // The store saw this product confirmed once, after the server credited it.
                Assert.Equal(new[] { "jp.cation.koban500" }, UnityEngine.Purchasing.StandardPurchasingModule.ConfirmedProductIds);
            }
            finally { server.Stop(); }
        }

        // Refusing the terms goes back to the title, and the loading stops there (no progress left on the title).
        [Fact]
        public void CancelOnTheTermsReturnsToTheTitleAndLoadsNothing()
        {
            var server = Net.Start();
            try
            {
                Command("tap Tap");
                Assert.Contains("[Agree]", HostScreen.Print());
                Command("tap Cancel");
                Command("wait 3");
                string screen = HostScreen.Print();
                Assert.StartsWith("== Title", screen);
                // No percent sign means no loading progress is left on the title.
                Assert.DoesNotContain("%", screen);
                // Cancelling leaves the agreed terms version unset, so the terms will be asked
                // again.
                Assert.NotEqual(NetConf.AgreeVer, ClientSettingData.Instance.nLicenseAgreeID);
                Assert.False(CationGameController.Instance.isLogin);
            }
            finally { server.Stop(); }
        }

        // The title's take-over shows this install's transfer id and password ("-" for an install with no account yet).
        [Fact]
        public void TheTitleShowsThisAccountsTransferCode()
        {
            var server = Net.Start();
            try
            {
                Command("tap DataButton");
                Command("tap Check");
                // This install has no account on the server yet, so the expiry shows "-".
                Assert.Contains("有効期限：<#ff3a25>-</color>", HostScreen.Print());
                Command("tap Close");

                // Adding this install's session to the player's publish list gives it an account,
                // so the id and password now show.
                server.FindPlayer(100001).publish.Add(NetConf.PublishSession);
                Command("tap DataButton");
                Command("tap Check");
                string screen = HostScreen.Print();
                Assert.Contains("\"100001\"", screen);
                Assert.Contains("\"cation01\"", screen);
                Assert.Contains("有効期限：<#ff3a25>", screen);
            }
            finally { server.Stop(); }
        }

        // Loading another account: a wrong password asks again; the right one ties this install to that account,
        // and the next title tap logs in as it.
        [Fact]
        public void TakeOverAsksAgainOnAWrongPasswordAndLoadsTheAccountOnTheRightOne()
        {
            var server = Net.Start();
            try
            {
                Command("tap DataButton");
                Command("tap Load");
                Command("type playerIdIF 100001");
                // The password has an extra trailing character, so it is wrong.
                Command("type passwordIF cation01x");
                Command("tap Confirm");
                Assert.Contains("もう一度入力してください。", HostScreen.Print());
                // A wrong password must not tie this install to the account.
                Assert.DoesNotContain(NetConf.PublishSession, server.FindPlayer(100001).publish);
                Command("type passwordIF cation01");
                Command("tap Confirm");
                Assert.Contains("\"Tester\"", HostScreen.Print());
                Command("tap Confirm");
                Command("tap Close");
                Assert.Equal("100001", NetConf.PlayerID);

                // Marking the terms as agreed lets the title tap go straight to login.
                ClientSettingData.Instance.nLicenseAgreeID = 1;   // terms agreed
                Net.TitleTap();
                Assert.Equal("CationHome", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
                Assert.Equal("Tester", GameData.Instance.playerData.name);
            }
            finally { server.Stop(); }
        }

        [Fact]
        public void EscapeOnTheTitleAsksToEndTheGameAndCancelCloses()
        {
            Game.Boot();
            Command("key Escape");
            string screen = HostScreen.Print();
            Assert.Contains("dialog YesNo", screen);
            Assert.Contains("\"ゲームを終了しますか？\"", screen);
            Command("tap Cancel");
            Assert.DoesNotContain("dialog", HostScreen.Print());
            // Cancel only closes the dialog; no quit is requested.
            Assert.False(Application.QuitRequested);
        }

        [Fact]
        public void TapOnTheTitleGoesOnToGameDataLoadWhichOffersARetryWithoutAServer()
        {
            Game.Boot();
            // The listener binds port 0 to get a free port and is stopped at once, so the URL
            // points at a port where nothing listens.
            var closed = new TcpListener(IPAddress.Loopback, 0);
            closed.Start();
            string url = "http://127.0.0.1:" + ((IPEndPoint)closed.LocalEndpoint).Port + "/";
            closed.Stop();
            NetConf.Instance.SetURL(url);
            Command("tap Tap");
            string screen = HostScreen.Print();
            // Even with the load failing, the tap leaves the title for GameDataLoad, which asks
            // whether to retry.
            Assert.StartsWith("== GameDataLoad", screen);
            Assert.Contains("\"通信に失敗しました。 / 再試行しますか？\"", screen);
        }
    }
}
