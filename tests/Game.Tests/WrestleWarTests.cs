using System;
using System.Linq;
using UnityEngine;
using Xunit;
using GameScene = CationGameController.GameScene;

namespace Game.Tests
{
    // Jobs W1-W7 (Wrestle) and A1-A8 (War), as the seeded account reaches them from Home.
    public class WrestleWarTests : IDisposable
    {
        GameServer.Server server;
        public void Dispose() { server?.Stop(); }

        GameServer.Player Seeded => server.FindPlayer(100001);
        static bool SceneIs(GameScene s) => CationGameController.Instance.IsSceneNow(s) && !CationGameController.Instance.isChangingScene;

        void LogInToHome(Action<GameServer.Server> setUp = null)
        {
            server = Net.Start();
            setUp?.Invoke(server);
            Seeded.publish.Add(NetConf.PublishSession);
            ClientSettingData.Instance.nLicenseAgreeID = 1;
            Net.TitleTap();
            EngineHost.RunUntil(() => SceneIs(GameScene.CationHome), 3000);
            HostScreen.RunUntilIdle();
            Assert.True(SceneIs(GameScene.CationHome), HostScreen.Print());
            while (HostInput.Tap("Click") || HostInput.Tap("Cancel")) HostScreen.RunUntilIdle();
        }

        // The opening movie plays once per tournament or war; it ends by itself.
        static string AfterMovie()
        {
            EngineHost.RunUntil(() => UnityEngine.Object.FindObjectsOfType<FlashPlayingController>().Length == 0, 3000);
            HostScreen.RunUntilIdle();
            return HostScreen.Print();
        }

        string Tap(string name, GameScene? next = null)
        {
            Assert.True(HostInput.Tap(name), "no " + name + " on\n" + HostScreen.Print());
            if (next != null) EngineHost.RunUntil(() => SceneIs(next.Value), 3000);
            HostScreen.RunUntilIdle();
            if (next != null) Assert.True(SceneIs(next.Value), "not on " + next + ":\n" + HostScreen.Print());
            return HostScreen.Print();
        }

        // W1: while registration is open, the Home banner leads to the registration screen with the tournament's dates and theme.
        [Fact]
        public void EnteringWrestleDuringRegistrationShowsRegistration()
        {
            LogInToHome();
            Tap("eventBannerCanvasBasho", GameScene.WrestleRegist);
            string screen = AfterMovie();
            var info = GameWorkData.Instance.wrestleInfo;
            Assert.Equal(WrestleStatus.PREREGISTRATION, info.status);
            Assert.Equal(server.WrestleStart, info.startDate);
        }

        static bool RegistEnabled => !GameObject.Find("Regist").GetComponent<KTUIButton>().disable;

        // W2: a team that breaks the theme (spear units only) cannot be registered: the button stays off and nothing is sent.
        [Fact]
        public void ATeamThatBreaksTheThemeIsRefused()
        {
            LogInToHome();
            Tap("eventBannerCanvasBasho", GameScene.WrestleRegist);
            AfterMovie();
            Tap("RegistButton", GameScene.ManageDeck);
            Assert.False(RegistEnabled);
            Tap("Regist");
            Assert.DoesNotContain("dialog YesNo", HostScreen.Print());
            Assert.Null(Seeded.wr);
        }

        // W2: a team of spear units meets the theme: registered after the yes/no, back on the registration screen with its faces.
        [Fact]
        public void ATeamThatMeetsTheThemeIsRegistered()
        {
            LogInToHome(s =>
            {
                var d = s.FindPlayer(100001).gd.dd[0];
                d.cid1 = 1; d.cid2 = 2; d.cid3 = 7; d.cid4 = 9; d.cid5 = 0; d.ldr = 1;
            });
            Tap("eventBannerCanvasBasho", GameScene.WrestleRegist);
            AfterMovie();
            Tap("RegistButton", GameScene.ManageDeck);
            Assert.True(RegistEnabled);
            Tap("Regist");
            Tap("Decide", GameScene.WrestleRegist);
            Assert.Equal(1, Seeded.wr.reg);
            Assert.Equal(1, Seeded.wr.reg_ph);
            Assert.True(GameWorkData.Instance.wrestlePlayer.isRegisteredPhase(WrestlePhase.PHASE_FIRST_DAY));
            Assert.Equal(4, UnityEngine.Object.FindObjectsOfType<CardFace>().Length);
        }

        // A tournament on its first day, the seeded player registered for it with team 1.
        static void InSession(GameServer.Server s)
        {
            s.WrestleStart = DateTime.Today;
            var p = s.FindPlayer(100001);
            var d = p.gd.dd[0];
            p.wr = new WrestlePlayerData.NetworkData { uid = "100001", name = p.gd.slf.nm, reg = 1, reg_ph = 1, grade = 4, bp = 250, tbp = 250, stew = 20, fv_rm = 2, bcr = 3 };
            p.wrdd = new WrestleDeckData.NetworkData { ldr = d.ldr, fid = d.fid, cards = new[] { d.cid1, d.cid2, d.cid3, d.cid4, d.cid5 }
                .Select(id => p.gd.cd.FirstOrDefault(c => c.uid == id)).ToArray() };
        }

        string EnterWrestleMain()
        {
            LogInToHome(InSession);
            Tap("eventBannerCanvasBasho", GameScene.WrestleMain);
            return AfterMovie();
        }

        // W4: in session the banner leads to the main screen: the league by points with the player's row, the promotion line
        // after rank grade_up and the demotion line after the rank the rule gives; theme, dates, the matches still required.
        [Fact]
        public void TheMainScreenShowsTheLeagueWithItsLines()
        {
            string screen = EnterWrestleMain();
            var lines = screen.Split('\n').Select(l => l.Trim()).ToList();
            int Row(string name) => lines.IndexOf("\"" + name + "\"");
            int up = lines.IndexOf("\"" + LocalizationManager.GetValue("MSG_WRESTLE_RANK_UP_HERE") + "\"");
            int down = lines.IndexOf("\"" + LocalizationManager.GetValue("MSG_WRESTLE_RANK_DOWN_HERE") + "\"");
            Assert.True(up > Row("Ikeda") && up < Row("Niwa"), screen);                  // grade 4: top 2 go up
            Assert.True(Row(Seeded.gd.slf.nm) > Row("Niwa") && Row(Seeded.gd.slf.nm) < Row("Sassa"), screen);   // 250 points: 4th
            Assert.True(down > Row("Maeda") && down < Row("Kanamori"), screen);          // after rank max(8 - 2, 2 + 2) = 6
            Assert.Contains("\"" + string.Format(LocalizationManager.GetValue("MSG_WRESTLE_MATCHES_REQUIRED"), 3) + "\"", screen);
            Assert.Equal(4, GameWorkData.Instance.wrestlePlayer.rank);
        }

        // W5: koban buy the fever gauge full (dialog with koban before and after), then a full gauge starts fever.
        [Fact]
        public void BuyingFeverFillsTheGaugeAndStartsFever()
        {
            EnterWrestleMain();
            int koban = Seeded.gd.slf.kb;
            Tap("BillingFever");
            string dialog = HostScreen.Print();
            Assert.Contains("\"" + koban.ToString("N0") + "\"", dialog);
            Assert.Contains("\"" + (koban - 10).ToString("N0") + "\"", dialog);
            string screen = Tap("Yes");
            Assert.Equal(koban - 10, Seeded.gd.slf.kb);
            Assert.Contains("\"20/20\"", screen);
            Tap("FeverBase");
            Tap("Decide");
            Assert.True(GameWorkData.Instance.wrestlePlayer.fever);
            Assert.Equal(1, Seeded.wr.fv_rm);
            Assert.True(CationWrestleController.Instance.inFeverText.activeInHierarchy);
        }

        // W3: on the first day the toggle opts in or out of the second day; it shows what the server keeps.
        [Fact]
        public void TheDayToggleOptsInAndOutOfTheNextDay()
        {
            EnterWrestleMain();
            Tap("Regist", GameScene.WrestleRegist);
            var reg = UnityEngine.Object.FindObjectOfType<CationWrestleRegistController>();
            Assert.False(reg.registeredOn.activeSelf);
            Tap("RegistToggle");
            Assert.Equal(3, Seeded.wr.reg_ph);
            Assert.True(reg.registeredOn.activeSelf);
            Tap("RegistToggle");
            Assert.Equal(1, Seeded.wr.reg_ph);
            Assert.False(reg.registeredOn.activeSelf);
        }

        // W7: the first main screen after a day ends shows that day's place and tier change; its koban went to the present box.
        [Fact]
        public void TheDayEndNoticeShowsPlacementAndReward()
        {
            LogInToHome(s =>
            {
                InSession(s);
                s.WrestleStart = DateTime.Today.AddDays(-1);
                s.FindPlayer(100001).wr.reg_ph = 3;
            });
            int presents = Seeded.prs.Count;
            Tap("eventBannerCanvasBasho", GameScene.WrestleMain);
            string screen = AfterMovie();
            Assert.Contains(string.Format(LocalizationManager.GetValue("MSG_WRESTLE_DIALOGBODY_REWARD_PLACEMENT"), LocalizationManager.GetValue("MSG_WRESTLE_TIER_4"),
                string.Format(LocalizationManager.GetValue("MSG_GENERAL_NTH_PLACE"), "4")), screen);
            Assert.Contains(LocalizationManager.GetValue("MSG_WRESTLE_DIALOGBODY_REWARD_PLACEMENT_UNCHANGED"), screen);
            Assert.Equal(presents + 1, Seeded.prs.Count);
            Assert.Equal(50, Seeded.prs.Last().rn);
            Tap("Close");
            Assert.Empty(UnityEngine.Object.FindObjectsOfType<WrestlePhaseRewardController>());
        }

        // The theme check registration rests on: every unit of the team is of the theme's arm; no theme takes any team.
        [Fact]
        public void TheThemeCheckWantsEveryUnitOfTheThemesArm()
        {
            LogInToHome();
            var deck = GameData.Instance.deckData[0];
            Assert.True(WrestleTheme.checkWrestleTheme(deck, WrestleMainTheme.NONE));
            Assert.False(WrestleTheme.checkWrestleTheme(deck, WrestleMainTheme.YARI_ONLY));
            deck.SetCardUniqueID(2, 7);
            deck.SetCardUniqueID(3, 9);
            deck.SetCardUniqueID(4, 0);
            Assert.True(WrestleTheme.checkWrestleTheme(deck, WrestleMainTheme.YARI_ONLY));
            Assert.False(WrestleTheme.checkWrestleTheme(deck, WrestleMainTheme.KIBA_ONLY));
        }

        // A1: the war field shows both camps (their players and points) and the 18-cell map while the player is neutral.
        [Fact]
        public void TheWarFieldShowsBothCampsAndTheMap()
        {
            LogInToHome();
            Tap("eventBannerCanvasKassen", GameScene.WarMain);
            string screen = AfterMovie();
            var sides = server.Pvp.war.sides;
            Assert.Contains("\"" + (sides[0].cnt_1 + sides[0].cnt_2 + sides[0].cnt_3) + "人\"", screen);
            Assert.Contains("\"" + sides[1].twp.ToString("N0") + "\"", screen);
            var info = GameWorkData.Instance.warInfo;
            Assert.Equal(WarStatus.IN_SESSION, info.status);
            Assert.Contains("\"" + info.GetTerritoryCount(1) + "\"", screen);
            Assert.Contains("\"" + info.GetTerritoryCount(2) + "\"", screen);
            Assert.Equal(18, info.GetTerritoryCount(1) + info.GetTerritoryCount(2));
        }

        // A2, A3: joining a side, then a lane, goes to battle preparation.
        [Fact]
        public void JoiningASideThenALaneGoesToBattlePreparation()
        {
            LogInToHome();
            Tap("eventBannerCanvasKassen", GameScene.WarMain);
            AfterMovie();
            Tap("Daimyo_2/Join");
            Assert.Contains("dialog YesNo", HostScreen.Print());
            string screen = Tap("Decide");
            Assert.Equal(2, Seeded.war.side);
            Assert.DoesNotContain("[Join]", screen);
            Tap("Lane_2/Gauge");
            Tap("Decide", GameScene.WarPrep);
            Assert.Equal(2, Seeded.war.ln);
            Assert.Equal(WarLane.LANE_2, GameWorkData.Instance.warPlayer.lane);
        }

        // A war day is 23 hours of battle and an hour of rest: in the rest hour the field says so, shows the rest window and
        // refuses to take part.
        [Fact]
        public void TheRestHourShowsTheRestWindowAndRefusesBattle()
        {
            LogInToHome(s => s.WarStart = DateTime.Today.AddHours(DateTime.Now.Hour - 23));
            Tap("eventBannerCanvasKassen", GameScene.WarMain);
            string screen = AfterMovie();
            var info = GameWorkData.Instance.warInfo;
            Assert.True(info.status > WarStatus.IN_SESSION && info.status != WarStatus.FINISHED);
            Assert.Contains(LocalizationManager.GetValue("MSG_GENERAL_REST_BATTLE"), screen);
            var rest = info.startDate.AddHours(24 * ((int)info.phase - 1) + 23);
            Assert.Contains(string.Format(LocalizationManager.GetValue("MSG_GENERAL_DATES"), rest.ToYearlessShortString(), rest.AddHours(1).ToYearlessShortString()), screen);
            Assert.Contains(LocalizationManager.GetValue("MSG_WAR_DIALOGBODY_CANNOT_PARTICIPATE"), screen);
        }

        // Stew comes back one per 600 s of the server's clock (srs) up to 20; riceballs one per 1800 s up to 8.
        [Fact]
        public void StewAndRiceballsRegenerateUpToTheirCaps()
        {
            Game.Reset();
            var w = new WrestlePlayerData();
            w.RecieveData(new WrestlePlayerData.NetworkData { stew = 5, srs = 1250 });
            Assert.Equal(7, w.stew);
            w.RecieveData(new WrestlePlayerData.NetworkData { stew = 19, srs = 6000 });
            Assert.Equal(20, w.stew);
            w.RecieveData(new WrestlePlayerData.NetworkData { stew = 22, srs = 6000 });
            Assert.Equal(22, w.stew);
            var r = new WarPlayerData();
            r.RecieveData(new WarPlayerData.NetworkData { rb = 1, rbrs = 3700 });
            Assert.Equal(3, r.riceball);
            r.RecieveData(new WarPlayerData.NetworkData { rb = 7, rbrs = 9000 });
            Assert.Equal(8, r.riceball);
        }
    }
}
