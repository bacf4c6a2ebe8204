using System;
using System.Linq;
using UnityEngine;
using Xunit;
using GameScene = CationGameController.GameScene;

namespace Game.Tests
{
    // The event hub, the daimyo page, the stage list and its detail, choosing a helper, starting a dungeon request.
    public class EventTests : IDisposable
    {
        /// <summary>
        /// The two server-only tests at the end use a local `server` and never start it, so this
        /// field stays null for them and Dispose stops nothing.
        /// </summary>
        GameServer.Server server;
        public void Dispose() { server?.Stop(); }

        /// <summary>
        /// Looked up on each use, so it reads the server's current player 100001.
        /// </summary>
        GameServer.Player Me => server.FindPlayer(100001);

        // The seeded player (changed by `seed` first) logs in and opens the event hub.
        string LogInToEventMain(Action<GameServer.Player> seed = null)
        {
            // seed runs after Start and before Open, so the login reads the changed player.
            server = new GameServer.Server(GameServer.Server.DefaultDataDir);
            server.Start(0);
            seed?.Invoke(Me);
            Seeded.Open(ref server, GameScene.EventMain);
            return HostScreen.Print();
        }

        /// <summary>
        /// next, when given, is the scene the tap must lead to. The screen is printed after it.
        /// </summary>
        static string Tap(string name, GameScene? next = null)
        {
            Seeded.Tap(name, next);
            return HostScreen.Print();
        }

        // The hub lists the server's running events (ids above 16) and its daimyo banner opens the daimyo page.
        [Fact]
        public void TheEventHubListsTheRunningEventsAndOpensTheDaimyoPage()
        {
            string screen = LogInToEventMain();
            // The equality checks both ways: every event above 16 has an item and no event at or
            // below 16 has one.
            foreach (var r in Me.gd.rqtd) Assert.Equal(r.id > 16, screen.Contains("[Item_" + r.id + "]"));
            Assert.Contains("\"残り7日\"", screen);                            // event 17: 10080 minutes left
            Tap("eventBannerCanvasDaimyo", GameScene.DaimyoMain);
            Assert.Equal(CationEventType.DAIMYO, GameWorkData.Instance.chosenEventType);
        }

        // An event's page shows its contribution points and its open stage.
        [Fact]
        public void AnEventPageShowsItsContributionAndStages()
        {
            LogInToEventMain();
            string screen = Tap("Item_17", GameScene.EventDiff);
            Assert.Equal(17, PlayerPrefs.GetInt("crid"));
            // rel is shown with thousands separators, as the format gives.
            Assert.Contains("\"" + Me.gd.rqtd.Single(r => r.id == 17).rel.ToString("#,##0") + "\"", screen);
            Assert.Contains("[Item_0]", screen);
            Assert.DoesNotContain("[Item_1]", screen);                    // event 17 has one stage
            Tap("nonDaimyoBanner/Details");
            screen = Tap("SkillDetails");                                 // event 17's contribution skills: bases 1 and 3
            Assert.Contains("dialog masterRequestSkillListDetail(Clone) (RequestSkillListDetailController)", screen);
            Assert.Contains("\"火炎斬\"", screen);
            Assert.Contains("\"疾風\"", screen);
            Tap("Close");
            Tap("Close");
            Tap("Back", GameScene.EventMain);
        }

        // The quest list opens an event page whose Back returns to the quest list.
        [Fact]
        public void AnEventOpenedFromTheQuestListGoesBackToIt()
        {
            LogInToEventMain();
            Tap("eventBannerCanvasShrine", GameScene.EventQuest);
            Tap("Item_17", GameScene.EventDiff);
            // eiq is 1 when the event page was reached from the quest list. This is what makes
            // Back go to EventQuest.
            Assert.Equal(1, PlayerPrefs.GetInt("eiq"));
            Tap("Back", GameScene.EventQuest);
            Tap("Back", GameScene.EventMain);
        }

        // A wrestle and a war phase begun since the last notice are noticed once at the hub, not again on the next visit.
        [Fact]
        public void TheHubNoticesNewWrestleAndWarPhasesOnce()
        {
            string screen = LogInToEventMain(p =>
            {
                server.WrestleStart = server.WarStart = DateTime.Today.AddDays(-1);   // both on their second day
                // Stored phase 1 while both are on their second day. The hub notices both and
                // stores 2, so a later visit has nothing new.
                p.wrph = p.waph = 1;
            });
            Assert.Contains(LocalizationManager.GetValue("MSG_WRESTLE_PHASE_CHANGE"), screen);
            Assert.Contains(LocalizationManager.GetValue("MSG_WAR_PHASE_CHANGE"), Tap("Close"));
            Assert.DoesNotContain("(KTUIConfirm)", Tap("Close"));
            Assert.Equal((2, 2), (Me.wrph, Me.waph));
            Tap("eventBannerCanvasShrine", GameScene.EventQuest);
            Assert.DoesNotContain("(KTUIConfirm)", HostScreen.Print());
        }

        // A request left in progress whose dungeon the server no longer has resumes nothing, and the hub still answers: Back goes Home.
        [Fact]
        public void ARequestInProgressWithNoDungeonLeftStillLetsBackGoHome()
        {
            // cr = 17 marks request 17 as in progress, but the server holds no dungeon for it.
            LogInToEventMain(p => p.gd.pr.cr = 17);
            Assert.Null(Me.dungeon);
            Tap("Back", GameScene.CationHome);
        }

        // A daimyo shows its friendship progress and its open stages with their clear marks; a stage's detail shows its points.
        [Fact]
        public void ADaimyoShowsItsFriendshipAndStagesAndAStagesDetail()
        {
            LogInToEventMain();
            Tap("eventBannerCanvasDaimyo", GameScene.DaimyoMain);
            string screen = Tap("N1");
            var rel = GameData.Instance.daimyoRelationData;
            Assert.Contains("\"" + rel.getFriendDisplayLevel(1) + "/" + rel.getNextRankTotalExp(1) + "\"", screen);
            Assert.Contains("[Item_0]", screen);
            Assert.Contains("[Item_1]", screen);                              // request 1: stages 1 and 2 are open
            // One clear mark for each of the two open stages.
            Assert.Equal(2, screen.Split('\n').Count(l => l.Contains("\"クリア！\"")));
            Assert.Equal(1, PlayerPrefs.GetInt("cdid"));
            screen = Tap("Details");
            Assert.Contains("ShrineRequestDetailController", screen);
            Assert.Contains("[masterCardFace(Clone)]", screen);              // the stage's enemies
            Assert.Contains("[ShrineDropDetail(Clone)]", screen);            // and its drops
        }

        // Choosing a helper and starting a dungeon stage takes its rice on the server and enters the shrine.
        [Fact]
        public void ChoosingAHelperAndStartingADungeonStageTakesItsRiceAndEntersTheShrine()
        {
            LogInToEventMain();
            Tap("eventBannerCanvasDaimyo", GameScene.DaimyoMain);
            Tap("N1");
            int rice = Me.gd.slf.fo;
            Tap("Item_1", GameScene.ShrineFriendSelect);                  // stage 2 (a dungeon) is listed first
            Assert.Equal(2, GameWorkData.Instance.chosenRequestDetailId);
            Tap("Decide_0", GameScene.EventPrep);
            Assert.Same(HelperFactory.helpers[0].cardData, HelperFactory.activeHelperCard);
            Tap("StartEventButton", GameScene.ShrineBattle);
            // The stage's rice_start is taken on the server; the client's nFood must then show the
            // same amount.
            Assert.Equal(rice - ConstData.Instance.requestDetailData[2].rice_start, Me.gd.slf.fo);
            Assert.Equal(2, Me.dungeon.ds.rid);
            Assert.Equal(Me.gd.slf.fo, GameData.Instance.playerData.nFood);
        }

        // A followed player's helper shows the favourite button; made a favourite, it stays one (listed first) on the next list.
        [Fact]
        public void AFollowedHelperMadeAFavouriteStaysOne()
        {
            LogInToEventMain(p => p.follows.Add(100003));
            Tap("eventBannerCanvasDaimyo", GameScene.DaimyoMain);
            Tap("N1");
            string screen = Tap("Item_1", GameScene.ShrineFriendSelect);
            Assert.Equal(1, screen.Split('\n').Count(l => l.Contains("[OkiniOff]")));   // Kotaro's only
            Tap("OkiniOff");
            Assert.Contains(100003u, Me.favs);
            Tap("Back", GameScene.DaimyoMain);
            Tap("Item_1", GameScene.ShrineFriendSelect);
            // The item's uid is a string, while favs holds the id as a uint.
            var kotaro = UnityEngine.Object.FindObjectsOfType<EventFriendItemController>().Single(i => i.itemData.uid == "100003");
            Assert.True(kotaro.favOnBtn.activeSelf);
            // Sibling index 0 means the favourite is listed first.
            Assert.Equal(0, kotaro.transform.GetSiblingIndex());
        }

        // An event stage's preparation shows the contribution bonus the deck's and the helper's skills give.
        [Fact]
        public void AnEventStagesPreparationShowsTheContributionBonus()
        {
            LogInToEventMain();
            Tap("Item_17", GameScene.EventDiff);
            Tap("Item_0", GameScene.ShrineFriendSelect);
            string screen = Tap("Decide_0", GameScene.EventPrep);
            // event 17's killer skills: base 1 +50%, base 3 +30%; team 1 holds 1+3, 3+1 and 6+1 (2.1), the helper a base 1 (0.5)
            Assert.Contains("\"+2.6倍\"", screen);
        }

        // With less rice than the stage costs, the stage list asks about the rice shop instead of going on.
        [Fact]
        public void WithTooLittleRiceTheStageIsRefused()
        {
            // 5 rice is less than the stage costs. The Cancel must leave it at 5, with nothing
            // taken.
            LogInToEventMain(p => p.gd.slf.fo = 5);
            Tap("eventBannerCanvasDaimyo", GameScene.DaimyoMain);
            Tap("N1");
            string screen = Tap("Item_1");
            Assert.Contains("dialog YesNo", screen);
            Tap("Cancel");
            Assert.True(Seeded.SceneIs(GameScene.DaimyoMain));
            Assert.Equal(5, Me.gd.slf.fo);
        }

        // A daimyo's memories list its unlocked stories and its cleared stage's talks; a talk plays by itself in auto
        // mode, or line by line with taps, its log holding the lines passed, and skip ends it.
        [Fact]
        public void MemoriesReplayAnUnlockedTalkWithAutoLogAndSkip()
        {
            LogInToEventMain();
            Tap("eventBannerCanvasDaimyo", GameScene.DaimyoMain);
            Tap("N1");
            string screen = Tap("Memory");
            Assert.Equal(4, screen.Split('\n').Count(l => l.Contains("[masterMemoriesItem(Clone)]")));   // stories at 0 and 20 points (30 held), stage 1's intro and outro
            Assert.Contains("\"戦闘後\"", screen);

            Tap("masterMemoriesItem(Clone)");                             // the outro: two lines
            var talk = TalkController.Instance;
            Tap("btnauto");                                               // auto on
            Assert.True(talk.autoBtn.isOn);
            // Unity's == reports a destroyed object as null while the C# reference stays readable,
            // so the ended talk's isEnd and logs can still be checked after it is gone.
            Seeded.RunUntil(() => talk == null, 10);
            Assert.True(talk.isEnd);
            Assert.Contains("見事であった。", talk.logs);

            // With auto off, the second replay moves only on taps, so speechLine can be checked
            // after one tap.
            ClientSettingData.Instance.isMessageAuto = false;
            Tap("masterMemoriesItem(Clone)");
            talk = TalkController.Instance;
            Tap("TapWindow");                                             // the first line is shown whole by now: the next one
            Assert.Equal(1, talk.speechLine);
            screen = Tap("btnlog");
            Assert.Contains("TalkLogController", screen);
            Assert.Contains("見事であった。", screen);
            Tap("Close");
            Assert.False(talk.isEnd);
            Tap("btnskip");
            // The skip destroys the talk; the memories dialog is left open.
            Assert.True(talk == null);
            Assert.Contains("dialog masterMemoriesController", HostScreen.Print());
        }

        // A daimyo battle stage takes its rice, plays its replay, and the result shows the friendship and exp gained; the
        // level reached opens the level-up dialog.
        [Fact]
        public void ADaimyoBattlePlaysItsReplayAndTheResultShowsTheGains()
        {
            LogInToEventMain(p => p.gd.slf.ex = 46500 - 50);                // stage 1's 50 exp reach level 31
            Tap("eventBannerCanvasDaimyo", GameScene.DaimyoMain);
            Tap("N1");
            // fl[0] is the entry this daimyo's friendship goes into; the result must raise it by
            // exactly 10.
            int rice = Me.gd.slf.fo, fl = Me.gd.dr.fl[0];
            Tap("Item_0", GameScene.DaimyoPrep);
            Tap("Battle");
            Seeded.RunUntil(() => HostScreen.Print().Contains("CationBattleReplayEndController"));
            // Stage 1 costs 10 rice, taken on the server by the time the replay ends.
            Assert.Equal(rice - 10, Me.gd.slf.fo);
            Tap("Back", GameScene.DaimyoResult);
            var result = UnityEngine.Object.FindObjectOfType<CationDaimyoResultController>();
            Seeded.RunUntil(() => HostScreen.Print().Contains("PlayerLevelUpController"), 30);
            Assert.Equal(1, CationDaimyoResultController.isClear);
            Assert.Equal("+10", result.friendPointAddValue.text);
            Assert.Equal(fl + 10, Me.gd.dr.fl[0]);
            Assert.Equal("+1", result.playerLvAddValue.text);
            // 46450 + 50 = 46500: exactly level 31's exp, so the client holds level 31 with 46500.
            Assert.Equal((31, 46500), (GameData.Instance.playerData.nLevel, GameData.Instance.playerData.nExp));
            Assert.Contains("\"" + string.Format(LocalizationManager.GetValue("MSG_PLAYER_DIALOGBODY_LEVELUP"), 31) + "\"", HostScreen.Print());
            while (HostInput.Tap("Close")) HostScreen.RunUntilIdle();     // the level-up dialog's pages
            Seeded.RunUntil(() => !HostScreen.Print().Contains("PlayerLevelUpController"), 10);
            Tap("InviNext");
            Seeded.RunUntil(() => HostScreen.Print().Contains("[Next]"), 10);
            Tap("Next", GameScene.DaimyoMain);
        }

        // A dungeon stage's clear result shows the friendship gained (SaveShrineResult gives the stage's rewards).
        [Fact]
        public void ADungeonClearsResultShowsTheFriendshipGained()
        {
            LogInToEventMain();
            Tap("eventBannerCanvasDaimyo", GameScene.DaimyoMain);
            Tap("N1");
            int fl = Me.gd.dr.fl[0], ex = Me.gd.slf.ex;
            Tap("Item_1", GameScene.ShrineFriendSelect);
            Tap("Decide_0", GameScene.EventPrep);
            Tap("StartEventButton", GameScene.ShrineBattle);
            // The shrine battle is not played. The statics it sets at its last stage's win are set
            // by hand, and the scene reply is called directly.
            CationDaimyoResultController.isClear = 1;                     // as ShrineBattle does at the last stage's win
            CationDaimyoResultController.deckId = ShrineBattleData.Instance.nDeckId;
            CationGameController.Instance.SceneReply_DaimyoResult();
            // The server ends the dungeon (Me.dungeon null) when the result is saved, so the test
            // waits for both this and the scene change.
            Seeded.RunUntil(() => Seeded.SceneIs(GameScene.DaimyoResult) && Me.dungeon == null);
            var result = UnityEngine.Object.FindObjectOfType<CationDaimyoResultController>();
            Seeded.RunUntil(() => result.friendPointAddValue.text == "+20", 30);
            // This dungeon stage gives 20 friendship and 80 exp, against 10 friendship for the
            // battle stage above.
            Assert.Equal((fl + 20, ex + 80), (Me.gd.dr.fl[0], Me.gd.slf.ex));
            Assert.Equal(ex + 80, GameData.Instance.playerData.nExp);
        }

        // A stage's end: a loss gives nothing; a clear gives its exp (and the level it reaches, with that level's max rice), its zeni
        // and its friendship (daimyo) or contribution (event) points; only the first clear is told as one.
        [Fact]
        public void ClearingAStageGivesItsRewardsAndOnlyTheFirstClearCounts()
        {
            // No client and no Start here: EndRequest is called directly on the server's player.
            var server = new GameServer.Server(GameServer.Server.DefaultDataDir);
            var p = server.FindPlayer(100001);
            var slf = p.gd.slf;
            int zn = slf.zn, fl = p.gd.dr.fl[1];
            slf.ex = 46500 - 50;                                          // 50 short of level 31
            // The pair is (points given, first-clear flag). A loss gives 0 and flag 0 and leaves
            // the level at 30.
            Assert.Equal((0, (byte)0), server.EndRequest(p, 3, false));    // request 2's stage lost
            Assert.Equal(30, slf.lv);
            Assert.Equal((20, (byte)1), server.EndRequest(p, 3, true));    // won: 80 exp, 800 zeni, 20 friendship
            // 46450 + 80 = 46530 passes level 31's 46500, so the level becomes 31 and the max rice
            // becomes 112.
            Assert.Equal((31, 112, zn + 800, fl + 20), (slf.lv, slf.fm, slf.zn, p.gd.dr.fl[1]));
            // A repeat clear still gives the 20 points but its flag is 0.
            Assert.Equal((20, (byte)0), server.EndRequest(p, 3, true));    // again: not a first clear
            var ev = p.gd.rqtd.Single(r => r.id == 17);
            int rel = ev.rel;
            // Stage 4 belongs to event 17, so it adds 30 to the event's rel rather than to
            // friendship.
            server.EndRequest(p, 4, true);                                // event 17's stage: contribution points
            Assert.Equal(rel + 30, ev.rel);
        }

        // The server opens a request's first stage and each stage whose previous one is cleared, and only of running requests.
        [Fact]
        public void AStageOpensWhenThePreviousOneIsCleared()
        {
            var server = new GameServer.Server(GameServer.Server.DefaultDataDir);
            var p = server.FindPlayer(100001);
            // These are the seeded player's open stages. 2 and 32 are open only because a previous
            // stage is cleared.
            Assert.Equal(new[] { 1, 2, 3, 4, 5, 31, 32 }, server.OpenStages(p).OrderBy(x => x));
            // Zeroing cf[0] takes away the clears that 2 and 32 depend on. The first stages stay
            // open.
            p.gd.pr.cf[0] = 0;                                            // nothing cleared: only the first stages
            Assert.Equal(new[] { 1, 3, 4, 5, 31 }, server.OpenStages(p).OrderBy(x => x));
            // Stage 4 is open only while event 17 is among the running requests.
            p.gd.rqtd = p.gd.rqtd.Where(r => r.id != 17).ToArray();       // event 17 ended
            Assert.DoesNotContain(4, server.OpenStages(p));
        }
    }
}
