/*
 * Plays the game through the host's command, tap and screen-print layer to check the in-game menu,
 * options, language switching, background notifications, install tracking and the title's side
 * menu. Each test instance owns one GameServer.Server, started in the constructor and stopped in
 * Dispose, and one temp save folder. Start boots the game into that folder, points it at the
 * server and registers the client's session on the server's first player, so this install logs in
 * as that player. Tests chain Start, ToHome, and then OpenMenu or OpenOptions. Calling Start a
 * second time in one test reboots on the same save, which shows what the first run stored.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    // The in-game menu, options, localization, background services and the title's side menu.
    public class OptionsTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new class instance for each test, so each test gets its own server and
        /// its own save folder.
        /// </summary>
        readonly GameServer.Server server = new GameServer.Server(GameServer.Server.DefaultDataDir);
        /// <summary>
        /// The folder name is unique per instance. A second Start in the same test reuses it, which
        /// is how settings survive a restart.
        /// </summary>
        readonly string save = Path.Combine(Path.GetTempPath(), "cation-test-" + Guid.NewGuid().ToString("N"));
        readonly int port;

        /// <summary>
        /// Start(0) returns the port in use, which Start below writes into the game's URLs.
        /// </summary>
        public OptionsTests() { port = server.Start(0); }
        public void Dispose() { server.Stop(); }

        // Starts (or restarts) the game in this test's save folder, pointed at this test's server; this install is the seeded player's.
        string Start()
        {
            Game.Reset();   // a restart is a new process
            // Boots from the Resources folder next to the test assembly, with this test's folder
            // as the save location.
            Player.Program.Boot(Path.Combine(AppContext.BaseDirectory, "Resources"), save);
            Game.PastFirstStart();
            string host = "http://127.0.0.1:" + port;
            NetConf.Instance.SetURL(host + "/");
            NetConf.Instance.SetDataURL(host);
            NetConf.Instance.SetBundleURL(host + "/bundle");
            // Adds the session to the first seeded player only if it is missing, so a second Start
            // in one test adds no duplicate.
            if (!server.Players[0].publish.Contains(NetConf.PublishSession)) server.Players[0].publish.Add(NetConf.PublishSession);
            return HostScreen.Print();
        }

        static string Do(params string[] commands)
        {
            // Command returns null on success. Any returned text fails the test at the command
            // that caused it, and later commands are not run.
            foreach (var c in commands) Assert.Null(Player.Program.Command(c));
            return HostScreen.Print();
        }

        static string Scene => SceneManager.GetActiveScene().name;

        /// <summary>
        /// First throws when no line contains the part, which also fails the test.
        /// </summary>
        static string Line(string screen, string part) => screen.Split('\n').First(l => l.Contains(part));

        // The title's tap text in the language now chosen, which must differ from the Japanese one.
        static string TapText(string japanese)
        {
            string now = LocalizationManager.GetValue("MSG_GENERAL_TAP_TO_START");
            // Call this only after switching to ZH_TW. It fails if the language is not ZH_TW or if
            // the text is still the Japanese one.
            Assert.Equal(Language.ZH_TW, LocalizationManager.GetLanguage());
            Assert.NotEqual(japanese, now);
            return now;
        }

        // From Title: tap to start, agree to the terms when asked, on to Home, past the login popups.
        static string ToHome()
        {
            Do("tap Tap");
            // The terms dialog appears only while the save has not agreed yet, so Agree is tapped
            // only when it is shown.
            if (HostScreen.Print().Contains("[Agree]")) Do("tap Agree");
            EngineHost.RunUntil(() => Scene == "CationHome", 3000);
            HostScreen.RunUntilIdle();
            // Passes the printed screen as the failure message, so a test stuck on another scene
            // shows where it stopped.
            Assert.True(Scene == "CationHome", HostScreen.Print());
            while (HostInput.Tap("Click") || HostInput.Tap("Cancel")) HostScreen.RunUntilIdle();   // the day's popups
            return HostScreen.Print();
        }

        // The in-game menu window: no script of the game opens it, so the test puts its prefab up as a scene would.
        static string OpenMenu()
        {
            // CreateBlank gives a CationMenu named masterCationMenu, and Instantiate puts a copy
            // of it into the running scene.
            UnityEngine.Object.Instantiate((CationMenu)EngineHost.CreateBlank(typeof(CationMenu), "masterCationMenu"));
            HostScreen.RunUntilIdle();
            return HostScreen.Print();
        }

        // From Home: the ring menu's Others, then Options.
        static string OpenOptions() => Do("tap Base_Open", "tap Button_Others", "tap BtnOption");

        [Fact]
        public void ReturnToTopAsksFirstThenShowsTitle()
        {
            Start();
            ToHome();
            OpenMenu();
            // Top only asks at first: the scene stays CationHome until Decide is tapped.
            Assert.Contains("トップに帰りますか？", Do("tap Top"));
            Assert.Equal("CationHome", Scene);
            Do("tap Decide");
            Assert.Equal("Title", Scene);
        }

        [Fact]
        public void TitleButtonGoesToTitleOnlyOnYes()
        {
            Start();
            ToHome();
            OpenMenu();
            // Cancel must leave the scene as it is. Only the second round, with Decide, moves to
            // Title.
            Do("tap BtnTitle", "tap Cancel");
            Assert.Equal("CationHome", Scene);
            Do("tap BtnTitle", "tap Decide");
            Assert.Equal("Title", Scene);
        }

        [Fact]
        public void OptionsAreSavedAndReadBackAfterARestart()
        {
            Start();
            ToHome();
            // The default volume shows as 0.5 on the slider, which matches the stored 50 that
            // Reset restores below.
            Assert.Contains("[bgmSlider] slider: 0.5", OpenOptions());
            // Dragging by 30 moves the slider from 0.5 to 0.8, which is stored as 80 out of 100.
            // The other taps set speed 2 and turn the food notification off, and Close keeps the
            // changes.
            Do("drag bgmSlider 30 0", "tap MessageSpeed_2", "tap RiceNotifyOff", "tap Close");

            // Start boots a new game on the same save folder, so the values below come from what
            // was saved rather than from memory.
            Start();
            Assert.Equal(80u, ClientSettingData.Instance.unBGMVolume);
            Assert.Equal(2, ClientSettingData.Instance.messageSpeed);
            Assert.False(ClientSettingData.Instance.isRiceNotify);
            // The loaded 80 is applied to the BGM source as 0.8, compared to two decimals.
            Assert.Equal(0.8f, SoundManager.Instance.BGM_SOURCES.volume, 2);
            ToHome();
            string options = OpenOptions();
            Assert.Contains("[bgmSlider] slider: 0.8", options);
            Assert.Contains("[MessageSpeed_2] on", options);
            Assert.Contains("[RiceNotifyOff] on", options);
        }

        [Fact]
        public void AutoProtectIsSetOnTheServer()
        {
            Start();
            ToHome();
            OpenOptions();
            Do("tap AutoProtectKiwamiOn");
            // The player's p_sr on the server and protectKiwami on the client both read 1, so the
            // tap both sent the change and applied it locally.
            Assert.Equal(1, server.Players[0].gd.slf.p_sr);
            Assert.Equal(1, GameData.Instance.playerData.protectKiwami);
        }

        [Fact]
        public void ResetRestoresTheDefaults()
        {
            Start();
            ToHome();
            OpenOptions();
            Do("drag bgmSlider -40 0", "tap MessageSpeed_0", "tap BattleReplayOff");
            // Reset asks first. After Decide the defaults are back: volume 50, speed 1, replays
            // shown, and the server's p_ur set to 1.
            Do("tap Reset", "tap Decide");
            Assert.Equal(50u, ClientSettingData.Instance.unBGMVolume);
            Assert.Equal(1, ClientSettingData.Instance.messageSpeed);
            Assert.True(ClientSettingData.Instance.isBattleReplayShow);
            Assert.Equal(1, server.Players[0].gd.slf.p_ur);
            Assert.Contains("[bgmSlider] slider: 0.5", HostScreen.Print());
        }

        [Fact]
        public void LanguageFromOptionsSwitchesTheTextsAndStays()
        {
            Start();
            string tapJp = LocalizationManager.GetValue("MSG_GENERAL_TAP_TO_START");
            // The Home line with the name Tester is kept as a sample of localized text, to compare
            // with the same line after the switch.
            string villageJp = Line(ToHome(), "Tester");
            OpenOptions();
            Do("tap TraditionalChinese");
            // Confirming the new language returns to Title, where the tap text is already in
            // Traditional Chinese.
            Do("tap Decide");
            Assert.Equal("Title", Scene);
            Assert.Contains(TapText(tapJp), HostScreen.Print());
            // The chosen language is also sent as a push tag, with the value zh_TW.
            Assert.Equal("zh_TW", OneSignal.SentTags["lang"]);

            // After a restart the language is still ZH_TW, so the choice was saved.
            Start();
            Assert.Equal(Language.ZH_TW, LocalizationManager.GetLanguage());
            string villageTw = Line(ToHome(), "Tester");
            Assert.NotEqual(villageJp, villageTw);
        }

        [Fact]
        public void LanguageChangeRefreshesLocalizedImages()
        {
            Start();
            // A blank LocalizationImage named masterLogo is created, and its copy's Image gets a
            // sprite for the current language when it is made.
            var prefab = (LocalizationImage)EngineHost.CreateBlank(typeof(LocalizationImage), "masterLogo");
            var image = UnityEngine.Object.Instantiate(prefab.gameObject).GetComponent<UnityEngine.UI.Image>();
            Sprite jp = image.sprite;
            Assert.NotNull(jp);
            // The same Image instance must hold a different, non-null sprite after the switch, so
            // the component follows a language change on its own.
            LocalizationManager.instance.changeLanguage(Language.ZH_TW, false);
            Assert.NotNull(image.sprite);
            Assert.NotSame(jp, image.sprite);
        }

        [Fact]
        public void PasteFromTheClipboardFillsTheTextDialog()
        {
            Start();
            GUIUtility.systemCopyBuffer = "CATION-CODE-1234";
            var wait = new KTUIInputText.Blocked();
            // Runs the blocking text input as a coroutine with a length limit of 8, and its result
            // is read back from wait.
            CationGameController.Instance.StartCoroutine(wait.InputText("P:コードを入力", 8));
            Assert.Contains("[Paste]", Do("screen"));
            Do("tap Paste", "tap Decide");
            Assert.True(wait.isDecide);
            // The 16-character clipboard text is cut to the limit of 8, which gives CATION-C.
            Assert.Equal("CATION-C", wait.text);
        }

        // Food 80 of 100, +1 each 6 minutes: the notification is booked for when the timer shown runs out 19 more times.
        [Fact]
        public void RiceNotificationIsBookedWhenTheGameGoesToTheBackground()
        {
            Start();
            // Takes the first m:ss time on the Home screen: the time left until the next point of
            // food.
            var timer = System.Text.RegularExpressions.Regex.Match(ToHome(), @"""(\d+):(\d\d)""").Groups;
            // The food is full when the timer shown runs out and 19 more whole periods of 360
            // seconds pass. For example, a timer of 3:05 gives 6840 + 185 = 7025 seconds from now.
            var full = DateTime.Now.AddSeconds(19 * 360 + int.Parse(timer[1].Value) * 60 + int.Parse(timer[2].Value));
            var booked = System.Text.RegularExpressions.Regex.Match(Do("key Home"), @"notification 1 at (\S+ \S+): ""兵糧回復""");
            // Allows three seconds either way for the time spent between reading the timer and
            // going to the background.
            Assert.InRange((DateTime.Parse(booked.Groups[1].Value) - full).TotalSeconds, -3, 3);
            // A second trip to the background books nothing new.
            Assert.DoesNotContain("notification", Do("key Home"));

            OpenOptions();
            Do("tap RiceNotifyOff", "tap Close");
            // With the notification turned off in options, going to the background books nothing.
            Assert.DoesNotContain("notification", Do("key Home"));
        }

        [Fact]
        public void InstallIsTrackedThroughTheAndroidPlugin()
        {
            // Clears the recorded plugin calls before Start, so the asserts see only the calls
            // made while booting.
            AndroidJavaObject.Calls.Clear();
            Start();
            Assert.Contains("co.cyberz.fox.FoxConfig.activate()", AndroidJavaObject.Calls);
            Assert.Contains("co.cyberz.fox.support.unity.Fox.trackInstall()", AndroidJavaObject.Calls);
            string screen = ToHome();
            // Home's screen lists the push tags sent, with lang=ja for the default language, and
            // the tracked install.
            Assert.Contains("push tags: lang=ja", screen);
            Assert.Contains("tracked: install", screen);
        }

        [Fact]
        public void TitleMenuShowsNoticesTermsAndTheEnquiryForm()
        {
            Start();
            Do("tap MenuButton");
            // Each web page shows on the screen with its address. The notices page carries
            // locale=jp while the default language is set.
            Assert.Contains("/announcement.htm?locale=jp", Do("tap InfoButton"));
            // Cancel closes the page, so no web: line remains on the screen.
            Assert.DoesNotContain("web:", Do("tap Cancel"));
            Assert.Contains("/license.html", Do("tap TOCButton"));
            Do("tap Cancel");
            // The enquiry address carries the seeded player's id 100001 and the name Tester.
            Assert.Contains("user-id=100001&name=Tester", Do("tap EnquiryButton"));
        }

        [Fact]
        public void LanguageChangeAsksThenReloadsTitleInTheNewLanguage()
        {
            Start();
            string tapJp = LocalizationManager.GetValue("MSG_GENERAL_TAP_TO_START");
            Do("tap MenuButton", "tap LanguageButton", "tap Confirm");
            Assert.DoesNotContain("Decide", HostScreen.Print());   // the same language: Confirm stays off
            Do("tap TraditionalChinese", "tap Confirm");
            Do("tap Decide");
            string screen = HostScreen.Print();
            Assert.Contains(TapText(tapJp), screen);
            // After the switch, Title shows the new tap text together with the language confirm
            // dialog.
            Assert.Contains("dialog languageConfirmPopup", screen);
            Assert.Contains("/license", Do("tap Terms"));
            // Cancel leaves the terms page and Yes closes the confirm dialog. The notices page
            // then uses locale=tw.
            Do("tap Cancel", "tap Yes", "tap MenuButton");
            Assert.Contains("announcement.htm?locale=tw", Do("tap InfoButton"));
        }

        [Fact]
        public void ClearingTheCacheKeepsTheSettings()
        {
            Start();
            ToHome();
            // Returns to Title, where the title menu and its cache-clear button can be reached.
            CationGameController.Instance.SceneReply_GotoTitle();
            HostScreen.RunUntilIdle();
            string files = Application.persistentDataPath;
            // Paths containing lcrep are left out both before and after the clear, so only the
            // other files count.
            Assert.NotEmpty(Directory.GetFiles(files, "*", SearchOption.AllDirectories).Where(f => !f.Contains("lcrep")));
            Do("tap MenuButton", "tap CacheClearButton", "tap Decide");
            Assert.Contains(LocalizationManager.GetValue("MSG_GENERAL_DIALOGBODY_CACHE_YN_YES"), HostScreen.Print());
            // Every other file under the data path is gone after the clear.
            Assert.Empty(Directory.GetFiles(files, "*", SearchOption.AllDirectories).Where(f => !f.Contains("lcrep")));

            Start();
            // After a restart the terms agreement is not -1, so the setting survived the clear,
            // and ToHome can still reach Home.
            Assert.NotEqual(-1, ClientSettingData.Instance.nLicenseAgreeID);
            ToHome();
        }

        [Fact]
        public void EndAsksThenQuits()
        {
            Start();
            Do("tap MenuButton", "tap EndButton", "tap Cancel");
            // Cancel must not request quitting. Only Decide sets QuitRequested.
            Assert.False(Application.QuitRequested);
            Do("tap EndButton", "tap Decide");
            Assert.True(Application.QuitRequested);
        }
    }
}
