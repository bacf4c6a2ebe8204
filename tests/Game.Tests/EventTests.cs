using System;
using System.Linq;
using UnityEngine;
using Xunit;
using GameScene = CationGameController.GameScene;

namespace Game.Tests
{
    // Jobs E1-E6: the event hub, the daimyo page, the stage list and its detail, choosing a helper, starting a dungeon request.
    public class EventTests : IDisposable
    {
        GameServer.Server server;
        public void Dispose() { server?.Stop(); }

        GameServer.Player Seeded => server.FindPlayer(100001);
        static bool SceneIs(GameScene s) => CationGameController.Instance.IsSceneNow(s) && !CationGameController.Instance.isChangingScene;

        // The seeded player logs in, closes Home's popups and opens the event hub from the ring menu.
        string LogInToEventMain(Action<GameServer.Player> seed = null)
        {
            server = Net.Start();
            Seeded.publish.Add(NetConf.PublishSession);
            seed?.Invoke(Seeded);
            ClientSettingData.Instance.nLicenseAgreeID = 1;
            Net.TitleTap();
            EngineHost.RunUntil(() => SceneIs(GameScene.CationHome), 3000);
            HostScreen.RunUntilIdle();
            while (HostInput.Tap("Click") || HostInput.Tap("Cancel")) HostScreen.RunUntilIdle();
            Tap("Base_Open");
            return Tap("Button_Sortie", GameScene.EventMain);
        }

        string Tap(string name, GameScene? next = null)
        {
            Assert.True(HostInput.Tap(name), "no " + name + " on\n" + HostScreen.Print());
            if (next != null) EngineHost.RunUntil(() => SceneIs(next.Value), 3000);
            HostScreen.RunUntilIdle();
            if (next != null) Assert.True(SceneIs(next.Value), "not on " + next + ":\n" + HostScreen.Print());
            return HostScreen.Print();
        }

        // E1: the hub lists the server's running events (ids above 16) and its daimyo banner opens the daimyo page.
        [Fact]
        public void TheEventHubListsTheRunningEventsAndOpensTheDaimyoPage()
        {
            string screen = LogInToEventMain();
            foreach (var r in Seeded.gd.rqtd) Assert.Equal(r.id > 16, screen.Contains("[Item_" + r.id + "]"));
            Assert.Contains("\"残り7日\"", screen);                            // event 17: 10080 minutes left
            Tap("eventBannerCanvasDaimyo", GameScene.DaimyoMain);
            Assert.Equal(CationEventType.DAIMYO, GameWorkData.Instance.chosenEventType);
        }

        // E2: an event's page shows its contribution points and its open stage.
        [Fact]
        public void AnEventPageShowsItsContributionAndStages()
        {
            LogInToEventMain();
            string screen = Tap("Item_17", GameScene.EventDiff);
            Assert.Equal(17, PlayerPrefs.GetInt("crid"));
            Assert.Contains("\"" + Seeded.gd.rqtd.Single(r => r.id == 17).rel.ToString("#,##0") + "\"", screen);
            Assert.Contains("[Item_0]", screen);
            Assert.DoesNotContain("[Item_1]", screen);                    // event 17 has one stage
            Tap("Back", GameScene.EventMain);
        }

        // E3, E4: a daimyo shows its friendship progress and its open stages with their clear marks; a stage's detail shows its points.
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
            Assert.Equal(2, screen.Split('\n').Count(l => l.Contains("\"クリア！\"")));
            Assert.Equal(1, PlayerPrefs.GetInt("cdid"));
            screen = Tap("Details");
            Assert.Contains("ShrineRequestDetailController", screen);
        }

        // E5, E6: choosing a helper and starting a dungeon stage takes its rice on the server and enters the shrine.
        [Fact]
        public void ChoosingAHelperAndStartingADungeonStageTakesItsRiceAndEntersTheShrine()
        {
            LogInToEventMain();
            Tap("eventBannerCanvasDaimyo", GameScene.DaimyoMain);
            Tap("N1");
            int rice = Seeded.gd.slf.fo;
            Tap("Item_1", GameScene.ShrineFriendSelect);                  // stage 2 (a dungeon) is listed first
            Assert.Equal(2, GameWorkData.Instance.chosenRequestDetailId);
            Tap("Decide_0", GameScene.EventPrep);
            Assert.Same(HelperFactory.helpers[0].cardData, HelperFactory.activeHelperCard);
            Tap("StartEventButton", GameScene.ShrineBattle);
            Assert.Equal(rice - ConstData.Instance.requestDetailData[2].rice_start, Seeded.gd.slf.fo);
            Assert.Equal(2, Seeded.dungeon.ds.rid);
            Assert.Equal(Seeded.gd.slf.fo, GameData.Instance.playerData.nFood);
        }

        // With less rice than the stage costs, the stage list asks about the rice shop instead of going on.
        [Fact]
        public void WithTooLittleRiceTheStageIsRefused()
        {
            LogInToEventMain(p => p.gd.slf.fo = 5);
            Tap("eventBannerCanvasDaimyo", GameScene.DaimyoMain);
            Tap("N1");
            string screen = Tap("Item_1");
            Assert.Contains("dialog YesNo", screen);
            Tap("Cancel");
            Assert.True(SceneIs(GameScene.DaimyoMain));
            Assert.Equal(5, Seeded.gd.slf.fo);
        }

        // The server opens a request's first stage and each stage whose previous one is cleared, and only of running requests.
        [Fact]
        public void AStageOpensWhenThePreviousOneIsCleared()
        {
            var server = new GameServer.Server(GameServer.Server.DefaultDataDir);
            var p = server.FindPlayer(100001);
            Assert.Equal(new[] { 1, 2, 3, 4, 5, 31, 32 }, server.OpenStages(p).OrderBy(x => x));
            p.gd.pr.cf[0] = 0;                                            // nothing cleared: only the first stages
            Assert.Equal(new[] { 1, 3, 4, 5, 31 }, server.OpenStages(p).OrderBy(x => x));
            p.gd.rqtd = p.gd.rqtd.Where(r => r.id != 17).ToArray();       // event 17 ended
            Assert.DoesNotContain(4, server.OpenStages(p));
        }
    }
}
