using System;
using System.Linq;
using UnityEngine;
using Xunit;
using GameScene = CationGameController.GameScene;
using static Game.Tests.Seeded;

namespace Game.Tests
{
    // Wrestle and War, as the seeded account reaches them from Home.
    public class WrestleWarTests : IDisposable
    {
        GameServer.Server server;
        public void Dispose() { server?.Stop(); }

        GameServer.Player Me => server.FindPlayer(100001);

        // The seeded player at Home (the server set up first), Home's popups closed.
        void LogInToHome(Action<GameServer.Server> setUp = null)
        {
            server = Seeded.NewServer();
            server.WarStart = DateTime.Now.AddHours(-1);    // an hour into the war's first day, whatever the clock (23:00 is the rest hour)
            setUp?.Invoke(server);
            Seeded.Open(ref server, GameScene.CationHome);
            while (HostInput.Tap("Click") || HostInput.Tap("Cancel")) HostScreen.RunUntilIdle();
        }

        // The opening movie plays once per tournament or war; it ends by itself.
        static string AfterMovie()
        {
            EngineHost.RunUntil(() => UnityEngine.Object.FindObjectsOfType<FlashPlayingController>().Length == 0, 3000);
            HostScreen.RunUntilIdle();
            return HostScreen.Print();
        }

        // While registration is open, the Home banner leads to the registration screen with the tournament's dates and theme.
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

        // A team that breaks the theme (spear units only) cannot be registered: the button stays off and nothing is sent.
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
            Assert.Null(Me.wr);
        }

        // Registration open, team 1 of spear units (the theme's): the registration screen's button opens the team editor.
        void ToRegistrationWithSpearTeam()
        {
            LogInToHome(s =>
            {
                var d = s.FindPlayer(100001).gd.dd[0];
                d.cid1 = 1; d.cid2 = 2; d.cid3 = 7; d.cid4 = 9; d.cid5 = 0; d.ldr = 1;
            });
            Tap("eventBannerCanvasBasho", GameScene.WrestleRegist);
            AfterMovie();
            Tap("RegistButton", GameScene.ManageDeck);
        }

        // A team of spear units meets the theme: registered after the yes/no, back on the registration screen with its faces.
        [Fact]
        public void ATeamThatMeetsTheThemeIsRegistered()
        {
            ToRegistrationWithSpearTeam();
            Assert.True(RegistEnabled);
            Tap("Regist");
            Tap("Decide", GameScene.WrestleRegist);
            Assert.Equal(1, Me.wr.reg);
            Assert.Equal(1, Me.wr.reg_ph);
            Assert.True(GameWorkData.Instance.wrestlePlayer.isRegisteredPhase(WrestlePhase.PHASE_FIRST_DAY));
            Assert.Equal(4, UnityEngine.Object.FindObjectsOfType<CardFace>().Length);
        }

        // A registration that the server refuses (the tournament over meanwhile) shows the error on the team screen, then the title.
        [Fact]
        public void ARefusedRegistrationShowsTheErrorThenTheTitle()
        {
            ToRegistrationWithSpearTeam();
            server.WrestleStart = DateTime.Today.AddDays(-60);
            Tap("Regist");
            string screen = Tap("Decide");
            Assert.Contains("(" + (int)E_ERROR.WRESTLE_NO_MORE_REGISTRATION + ")", screen);
            Assert.True(SceneIs(GameScene.ManageDeck), screen);
            Tap("Decide", GameScene.Title);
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

        // In session the banner leads to the main screen: the league by points with the player's row, the promotion line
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
            Assert.True(Row(Me.gd.slf.nm) > Row("Niwa") && Row(Me.gd.slf.nm) < Row("Sassa"), screen);   // 250 points: 4th
            Assert.True(down > Row("Maeda") && down < Row("Kanamori"), screen);          // after rank max(8 - 2, 2 + 2) = 6
            Assert.Contains("\"" + string.Format(LocalizationManager.GetValue("MSG_WRESTLE_MATCHES_REQUIRED"), 3) + "\"", screen);
            Assert.Equal(4, GameWorkData.Instance.wrestlePlayer.rank);
        }

        // The league ranking popup lists the player's league by points, a page at a time (first the player's), and closes.
        [Fact]
        public void TheLeagueRankingPopupPagesThroughTheLeagueAndCloses()
        {
            EnterWrestleMain();
            Tap("RankDetail");
            string Popup() { var s = HostScreen.Print(); return s.Substring(s.IndexOf("(WrestlePhaseRankingController)")); }
            string page = Popup();
            Assert.True(page.IndexOf("\"Tester\"") > page.IndexOf("\"4\"") && page.IndexOf("\"Tester\"") < page.IndexOf("\"Sassa\""), page);   // 250 points: 4th
            Assert.Contains("\"Maeda\"", page);
            Tap("LeftMost");
            page = Popup();
            Assert.Contains("\"Hachisuka\"", page);
            Assert.Contains("\"420\"", page);
            Assert.DoesNotContain("\"Tester\"", page);
            Tap("Close");
            Assert.Empty(UnityEngine.Object.FindObjectsOfType<WrestlePhaseRankingController>());
        }

        // Koban buy the fever gauge full (dialog with koban before and after), then a full gauge starts fever.
        [Fact]
        public void BuyingFeverFillsTheGaugeAndStartsFever()
        {
            EnterWrestleMain();
            int koban = Me.gd.slf.kb;
            Tap("BillingFever");
            string dialog = HostScreen.Print();
            Assert.Contains("\"" + koban.ToString("N0") + "\"", dialog);
            Assert.Contains("\"" + (koban - 10).ToString("N0") + "\"", dialog);
            string screen = Tap("Yes");
            Assert.Equal(koban - 10, Me.gd.slf.kb);
            Assert.Contains("\"20/20\"", screen);
            Tap("FeverBase");
            Tap("Decide");
            Assert.True(GameWorkData.Instance.wrestlePlayer.fever);
            Assert.Equal(1, Me.wr.fv_rm);
            Assert.True(CationWrestleController.Instance.inFeverText.activeInHierarchy);
        }

        // A team edited in the editor and registered without saving is the player's team 1: the prep screen shows it and
        // lets it fight (the theme check passes); the prep screen's team button opens the editor.
        [Fact]
        public void TheRegisteredTeamIsThePrepScreensTeam()
        {
            LogInToHome(s => s.WrestleStart = DateTime.Today);
            Tap("eventBannerCanvasBasho", GameScene.WrestleRegist);
            AfterMovie();
            Tap("RegistButton", GameScene.ManageDeck);
            Tap("Deck_0/Card_2");                                               // spear units only: 1, 2 and 7 for 3, 5 and 6
            Tap("cardList/" + CardList.Instance.cardStillList.First(c => c.cardData.uniqueID == 7).name);
            Tap("Deck_0/Card_3");
            Tap("Remove");
            Tap("Deck_0/Card_4");
            Tap("Remove");
            Tap("Regist");
            Tap("Decide", GameScene.WrestleMain);
            AfterMovie();
            Assert.Equal(new uint[] { 1, 2, 7, 0, 0 }, new[] { Me.gd.dd[0].cid1, Me.gd.dd[0].cid2, Me.gd.dd[0].cid3, Me.gd.dd[0].cid4, Me.gd.dd[0].cid5 });
            Tap("StartButton", GameScene.DaimyoPrep);
            var prep = UnityEngine.Object.FindObjectOfType<CationDaimyoPrepController>();
            Assert.Equal(7u, GameData.Instance.deckData[0].cid3);
            Assert.False(prep.wrestleStartButton.disable);
            Tap("ManageDeck", GameScene.ManageDeck);
        }

        // The registered team's save that does not reach the server (no retry) shows the error on the team screen, then the title.
        [Fact]
        public void AFailedSaveOfTheRegisteredTeamShowsTheErrorThenTheTitle()
        {
            ToMatch(p => { });
            Tap("ManageDeck", GameScene.ManageDeck);
            server.Stop();
            Tap("Save");
            string screen = Tap("Cancel");
            Assert.Contains("dialog Message", screen);
            Assert.True(SceneIs(GameScene.ManageDeck), screen);
            Tap("Decide", GameScene.Title);
        }

        // In session with a team of spear units (the theme's) registered: the main screen's start button, the prep screen.
        void ToMatch(Action<GameServer.Player> setUp)
        {
            LogInToHome(s =>
            {
                InSession(s);
                var d = s.FindPlayer(100001).gd.dd[0];
                d.cid1 = 1; d.cid2 = 2; d.cid3 = 7; d.cid4 = 9; d.cid5 = 0;
                setUp(s.FindPlayer(100001));
            });
            Tap("eventBannerCanvasBasho", GameScene.WrestleMain);
            AfterMovie();
            Tap("StartButton", GameScene.DaimyoPrep);
        }

        // The start button leads to the prep screen against the rival placed below, with the rival's own team; a match takes
        // stew, plays the fight of the registered team against that team, shows its result and the main screen the new standing.
        [Fact]
        public void AMatchTakesStewPlaysAndShowsItsResultAndTheNewStanding()
        {
            ToMatch(p => p.wr.bp = p.wr.tbp = 295);                             // 4th, 5 points behind Niwa
            string prep = HostScreen.Print();
            prep = prep.Substring(prep.IndexOf("\"Sassa\""));
            prep = prep.Substring(0, prep.IndexOf("[PrevButton]"));
            Assert.Equal(new[] { "\"/900\"", "\"/600\"", "\"/600\"" }, prep.Split('\n').Select(l => l.Trim()).Where(l => l.StartsWith("\"/")));  // her cards 1, 2, 2
            Tap("Battle");
            Seeded.RunUntil(() => HostScreen.Print().Contains("CationBattleReplayEndController"));
            Assert.Equal(new[] { 1, 2, 7, 2, 0, 1, 2, 2, 0, 0 }, CationBattleReplayFactory.cbrd.stats.Select(u => u.cat));
            Assert.True(CationBattleReplayFactory.cbrd.total_turn > 0);
            Tap("Back", GameScene.CationBattleResult);
            Assert.Equal(19, Me.wr.stew);
            var result = UnityEngine.Object.FindObjectOfType<CationBattleResultController>();
            var done = typeof(CationBattleResultController).GetField("finishAnim", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            Seeded.RunUntil(() => (bool)done.GetValue(result));
            Assert.True(result.winResult.activeSelf);
            Assert.Equal("10", result.battlePointValue.text);
            Assert.Equal("305", result.bottom3Value.text);
            string screen = HostScreen.Print();
            Assert.Contains(string.Format(LocalizationManager.GetValue("MSG_MOCKBATTLE_OPPONENT_NAME"), "Sassa"), screen);
            Assert.Contains("\"" + string.Format(LocalizationManager.GetValue("MSG_GENERAL_NTH_PLACE"), 3) + "\"", screen);
            var lines = Tap("InviNext", GameScene.WrestleMain).Split('\n').Select(l => l.Trim()).ToList();
            int me = lines.IndexOf("\"" + Me.gd.slf.nm + "\"");
            Assert.True(me > lines.IndexOf("\"Ikeda\"") && me < lines.IndexOf("\"Niwa\""), string.Join("\n", lines));
        }

        // The fight decides the match, not the points: first, 10 points ahead of Hachisuka, the player loses to her stronger team.
        [Fact]
        public void TheFightDecidesTheMatch()
        {
            ToMatch(p => p.wr.bp = p.wr.tbp = 430);
            Tap("Battle");
            Seeded.RunUntil(() => HostScreen.Print().Contains("CationBattleReplayEndController"));
            Assert.Equal(2, CationBattleResultController.battleResult);
            Assert.Equal(433, Me.wr.bp);
        }

        // A powered-up match costs 3 stew (2 in fever) and triples the points.
        [Fact]
        public void APoweredUpMatchCostsThreeStewAndTriplesThePoints()
        {
            ToMatch(p => { });
            Tap("PowerUpBattle");
            Seeded.RunUntil(() => HostScreen.Print().Contains("CationBattleReplayEndController"));
            Assert.Equal(17, Me.wr.stew);
            Assert.Equal(280, Me.wr.bp);                                        // 250 and a win's 10 x 3
            Assert.Equal(1, Me.wr.fv_gg);
        }

        // With no stew a match offers the stew recovery; stew bought there with koban is added.
        [Fact]
        public void WithNoStewAMatchOffersItForKoban()
        {
            ToMatch(p => p.wr.stew = 0);
            int koban = Me.gd.slf.kb;
            Tap("Battle");
            Assert.Contains(LocalizationManager.GetValue("MSG_WRESTLE_DIALOGBODY_STEW_LACKING"), HostScreen.Print());
            Tap("Decide");
            Seeded.RunUntil(() => HostScreen.Print().Contains("[Btn]"));
            Tap("Btn");
            Tap("Yes");
            Assert.Equal(1, Me.wr.stew);
            Assert.Equal(koban - 5, Me.gd.slf.kb);
            Assert.Equal(1, GameWorkData.Instance.wrestlePlayer.stew);
            Tap("Close");                                                       // the "recovered" dialog, the list; then the match starts
            Tap("Cancel");
            Tap("Battle");
            Seeded.RunUntil(() => HostScreen.Print().Contains("CationBattleReplayEndController"));
            Assert.Equal(0, Me.wr.stew);
        }

        // On the first day the toggle opts in or out of the second day; it shows what the server keeps.
        [Fact]
        public void TheDayToggleOptsInAndOutOfTheNextDay()
        {
            EnterWrestleMain();
            Assert.Contains("[RegistToggle] off", Tap("Regist", GameScene.WrestleRegist));
            Assert.Contains("[RegistToggle] on", Tap("RegistToggle"));
            Assert.Equal(3, Me.wr.reg_ph);
            Assert.Contains("[RegistToggle] off", Tap("RegistToggle"));
            Assert.Equal(1, Me.wr.reg_ph);
        }

        // The first main screen after a day ends shows that day's place and tier change (first place: up, by grade 4's lines,
        // to grade 5), then the league of the new grade; its koban went to the present box.
        [Fact]
        public void TheDayEndNoticeShowsPlacementAndReward()
        {
            LogInToHome(s =>
            {
                InSession(s);
                s.WrestleStart = DateTime.Today.AddDays(-1);
                var w = s.FindPlayer(100001).wr;
                w.reg_ph = 3;
                w.bp = w.tbp = 430;
            });
            int presents = Me.prs.Count;
            Tap("eventBannerCanvasBasho", GameScene.WrestleMain);
            string screen = AfterMovie();
            Assert.Contains("幕下で1位でした", screen);                         // grade 4's name
            Assert.Contains(string.Format(LocalizationManager.GetValue("MSG_WRESTLE_DIALOGBODY_REWARD_PLACEMENT_RISE"), "十両"), screen);
            Assert.Equal(5, Me.wr.grade);
            Assert.Contains("\"Hachisuka\"", screen);
            Assert.Equal(presents + 1, Me.prs.Count);
            Assert.Equal(80, Me.prs.Last().rn);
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

        // The war field shows both camps (their players and points) and the 18-cell map while the player is neutral.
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

        // Coming back from the background, the war field reloads the war data.
        [Fact]
        public void ComingBackReloadsTheWarField()
        {
            LogInToHome();
            Tap("eventBannerCanvasKassen", GameScene.WarMain);
            AfterMovie();
            server.Pvp.war.sides[1].twp = 4321;
            Assert.Null(Player.Program.Command("key Home"));
            Assert.Null(Player.Program.Command("key Home"));
            Assert.Contains("\"4,321\"", HostScreen.Print());
        }

        // Joining a side, then a lane, goes to battle preparation.
        [Fact]
        public void JoiningASideThenALaneGoesToBattlePreparation()
        {
            LogInToHome();
            Tap("eventBannerCanvasKassen", GameScene.WarMain);
            AfterMovie();
            Tap("Daimyo_2/Join");
            Assert.Contains("dialog YesNo", HostScreen.Print());
            string screen = Tap("Decide");
            Assert.Equal(2, Me.war.side);
            Assert.DoesNotContain("[Join]", screen);
            Tap("Lane_2/Gauge");
            Tap("Decide", GameScene.WarPrep);
            Assert.Equal(2, Me.war.ln);
            Assert.Equal(WarLane.LANE_2, GameWorkData.Instance.warPlayer.lane);
        }

        // Joins side 2, then lane 2, from the war field: battle preparation.
        void JoinWar()
        {
            Tap("eventBannerCanvasKassen", GameScene.WarMain);
            AfterMovie();
            Tap("Daimyo_2/Join");
            Tap("Decide");
            Tap("Lane_2/Gauge");
            Tap("Decide", GameScene.WarPrep);
        }

        static string Battle(string button)
        {
            var prep = CationWarPrepController.Instance;
            Tap(button);
            if (button != "StartButton") Tap("Decide");
            Seeded.RunUntil(() => prep.nextButton.gameObject.activeInHierarchy);
            Assert.True(prep.nextButton.gameObject.activeInHierarchy, HostScreen.Print());
            return HostScreen.Print();
        }

        // A battle against the middle opponent takes a riceball and is fought: ReplayBattle plays the team against Kotaro's,
        // and the hp the team has left there goes on to the next battle of the chain, where only the units still standing fight;
        // a lost battle ends the chain, whose result then lists each battle and the streak of wins.
        [Fact]
        public void AChainOfWarBattlesEndsInItsResultWithTheStreak()
        {
            LogInToHome();
            JoinWar();
            var prep = CationWarPrepController.Instance;
            string screen = Battle("NormalPower");
            Assert.Equal(7, Me.war.rb);
            Assert.Contains(string.Format(LocalizationManager.GetValue("MSG_WAR_POINTS_EARNED"), 20), screen);
            Assert.Equal("1", prep.streakValue.text);
            Tap("ReplayBattle");
            Seeded.RunUntil(() => HostScreen.Print().Contains("CationBattleReplayEndController"));
            Assert.Equal(new[] { 1, 2, 3, 5, 6, 5 }, CationBattleReplayFactory.cbrd.stats.Take(6).Select(u => u.cat));      // the team, then Kotaro's card
            Assert.Equal(Me.warDeck.cards.Select(u => (int)u.hp), CationBattleReplayFactory.healths.Take(5));
            Assert.True(Me.warDeck.cards[0].hp < 900);
            Tap("Back");
            Tap("NextBattle");
            Seeded.RunUntil(() => prep.startButton.gameObject.activeInHierarchy);
            Assert.Contains("\"" + Me.warDeck.cards[0].hp + "\"", HostScreen.Print());
            foreach (var u in Me.warDeck.cards) u.hp = 0;                          // the team worn down to its leader's last 10 hp
            Me.warDeck.cards[0].hp = 10;
            Battle("StartButton");
            Assert.Equal(WarBattlePlayerStatus.CONSEC_BTL_ENDED, GameWorkData.Instance.warPlayer.battleStatus);
            Assert.Equal(0, Me.warDeck.cards[0].hp);
            Assert.Equal(7, Me.war.rb);
            Tap("NextBattle", GameScene.WarResult);
            Seeded.RunUntil(() => CationWarResultController.Instance.centerGrp.blocksRaycasts);
            Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<WarBattleResultItemController>().Length);
            Assert.Equal("1", CationWarResultController.Instance.streakValue.text);
            Assert.Equal(20, GameWorkData.Instance.warPlayer.totalWarPoint);
            Tap("ToWar", GameScene.WarMain);
            Assert.Equal(WarBattlePlayerStatus.NONE, GameWorkData.Instance.warPlayer.battleStatus);
        }

        // With fewer than 3 riceballs a full-power departure offers the recovery list; a riceball bought there takes its
        // koban, its dialog closes and the departure then goes.
        [Fact]
        public void WithTooFewRiceballsTheDepartureOffersThemForKoban()
        {
            LogInToHome(s => s.FindPlayer(100001).war = new WarPlayerData.NetworkData { rb = 2 });
            JoinWar();
            int koban = Me.gd.slf.kb;
            Tap("FullPower");
            Tap("Decide");
            Assert.Contains(LocalizationManager.GetValue("MSG_WAR_DIALOGBODY_RICEBALL_LACKING"), HostScreen.Print());
            Tap("Decide");
            Seeded.RunUntil(() => HostScreen.Print().Contains("[Btn]"));
            Tap("Btn");
            Assert.Contains("おにぎりが1回復しました", Tap("Yes"));
            Assert.Equal(3, Me.war.rb);
            Assert.Equal(koban - 10, Me.gd.slf.kb);
            Assert.Equal(3, GameWorkData.Instance.warPlayer.riceball);
            Tap("Close");
            Tap("Cancel");
            Battle("FullPower");
            Assert.Equal(0, Me.war.rb);
        }

        // Full power asks, takes 3 riceballs and doubles the points; the next battle of the chain goes on at full power. The
        // opponents each bring their own player's team.
        [Fact]
        public void FullPowerTakesThreeRiceballsAndDoublesThePoints()
        {
            LogInToHome();
            JoinWar();
            Assert.Equal(new[] { 3, 5, 2 }, GameWorkData.Instance.warOpponentList.Select(o => (int)o.deck.cards[0].id));    // Hanako's, Kotaro's, Mikan's
            string screen = Battle("FullPower");
            Assert.Equal(5, Me.war.rb);
            Assert.Contains(string.Format(LocalizationManager.GetValue("MSG_WAR_POINTS_EARNED"), 40), screen);
            Tap("NextBattle");
            var prep = CationWarPrepController.Instance;
            Seeded.RunUntil(() => prep.startButton.gameObject.activeInHierarchy);
            Assert.Equal(LocalizationManager.GetValue("MSG_WAR_FULL_POWER"), prep.startButtonText.text);
        }

        // The war ranking lists the side's players by war points, with the war's period and the player's place, and the
        // war field shows that place: second behind Hanako (15) on joining, first once a won battle's points put the player above her.
        [Fact]
        public void TheWarRankingFollowsTheWarPoints()
        {
            LogInToHome();
            JoinWar();
            Assert.Equal(2, GameWorkData.Instance.warPlayer.rank);
            Battle("NormalPower");
            Tap("Back", GameScene.WarMain);
            AfterMovie();
            Assert.Equal(1, GameWorkData.Instance.warPlayer.rank);
            string screen = Tap("RankingList", GameScene.CationRanking);
            var lines = screen.Split('\n').Select(l => l.Trim()).ToList();
            Assert.True(lines.IndexOf("\"Tester\"") < lines.IndexOf("\"Hanako\""), screen);
            Assert.Contains("\"" + LocalizationManager.GetValue("MSG_GENERAL_PLACEMENT") + "：1\"", screen);
            Assert.Contains("\"" + LocalizationManager.GetValue("MSG_WAR_POINTS") + "：20\"", screen);
            var info = GameWorkData.Instance.warInfo;
            Assert.Contains(string.Format(LocalizationManager.GetValue("MSG_GENERAL_DATES"), info.startDate.ToYearlessShortString(), info.endDate.ToYearlessShortString()), screen);
        }

        // The first visit after a war day ended shows that day's rewards page by page: the top-seven reward of the side's
        // daimyo, then the occupation reward for the cells the side holds; both went to the present box.
        [Fact]
        public void AWarDaysEndShowsItsRewards()
        {
            LogInToHome(s =>
            {
                s.WarStart = s.WarStart.AddDays(-1);
                s.FindPlayer(100001).war = new WarPlayerData.NetworkData { side = 2, rnk = 3, rb = 8 };
            });
            int presents = Me.prs.Count;
            Tap("eventBannerCanvasKassen", GameScene.WarMain);
            string screen = AfterMovie();
            string side = LocalizationManager.GetValue("MSG_DAIMYO_NAME_2");
            Assert.Contains(string.Format(LocalizationManager.GetValue("MSG_WAR_DIALOGBODY_REWARD_TOP_SEVEN"), side), screen);
            Assert.Contains("\"x50\"", screen);
            screen = Tap("Close");
            Assert.Contains(string.Format(LocalizationManager.GetValue("MSG_WAR_DIALOGBODY_REWARD_OCCUPY"), side, 6), screen);
            Assert.Contains("\"x30\"", screen);                   // 5 koban for each of the 6 cells
            Tap("Close");
            Assert.Empty(UnityEngine.Object.FindObjectsOfType<WarPhaseRewardController>());
            Assert.Equal(presents + 2, Me.prs.Count);
        }

        // After the war's end, the notice shows the placement reward, then the victory reward of the side that holds more cells.
        [Fact]
        public void TheWarsEndShowsPlacementThenVictory()
        {
            LogInToHome(s =>
            {
                s.WarStart = s.WarStart.AddDays(-3);
                var p = s.FindPlayer(100001);
                p.war = new WarPlayerData.NetworkData { side = 1, rnk = 3, rb = 8 };
                p.warRewarded = 3;                                              // the days' rewards were noticed
            });
            Tap("eventBannerCanvasKassen", GameScene.WarMain);
            string screen = AfterMovie();
            Assert.Contains(string.Format(LocalizationManager.GetValue("MSG_WAR_DIALOGBODY_REWARD_PLACEMENT"), 2), screen);     // behind Kotaro (40)
            Assert.Contains("\"x90\"", screen);
            screen = Tap("Close");
            Assert.Contains(string.Format(LocalizationManager.GetValue("MSG_WAR_DIALOGBODY_REWARD_VICTORY"), LocalizationManager.GetValue("MSG_DAIMYO_NAME_1")), screen);
            Assert.Contains("\"x100\"", screen);                  // side 1 holds 12 of the 18 cells
            Tap("Close");
            Assert.Empty(UnityEngine.Object.FindObjectsOfType<WarRewardController>());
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
