using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class ShrineTests
    {
        // Until the title's login runs end to end: the seeded account's session, GetData_All and the master data as
        // GameDataLoadMain loads them, then ProceedShrineStage as the event screen's start button sends it.
        static GameServer.Server EnterDungeon(int requestDetailId)
        {
            var server = LogIn();
            GameWorkData.Instance.chosenRequestDetailId = requestDetailId;
            Enter(new NetworkSendData_ProceedShrineStage(requestDetailId, 0, 0, 1));
            return server;
        }

        static GameServer.Server LogIn()
        {
            Game.Boot();
            var server = new GameServer.Server(GameServer.Server.DefaultDataDir);
            string url = "http://127.0.0.1:" + server.Start(0) + "/";
            NetConf.Instance.SetURL(url);
            NetConf.Instance.SetDataURL(url);
            NetConf.Instance.SetBundleURL(url + "bundle/");
            string session = server.NewSession(server.Players[0]);
            NetConf.Instance.SaveSessionID(session);
            NetworkSendData.SetSessionID(session);
            ConstData.Instance.Reload(new ZipData(server.Master.Bytes, GameServer.MasterData.Password));
            LocalizationManager.instance.LoadLocalizedTextFromConstData();
            return server;
        }

        // ProceedShrineStage (the event screen's start) or DungeonResume (Home's resume), then the scene.
        static void Enter<TSend>(TSend send) where TSend : NetworkSendData
        {
            bool done = false;
            CationGameController.Instance.StartCoroutine(Proceed(send, () => done = true));
            EngineHost.RunUntil(() => done, 600);
            CationGameController.Instance.SceneReply_GoShrineBattle();
        }

        static IEnumerator Proceed<TSend>(TSend send, Action done) where TSend : NetworkSendData
        {
            var all = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_GetData_All, NetworkRecieveData_GetData>(new NetworkSendData_GetData_All()));
            yield return all.WaitEnd();
            GameData.Instance.RecieveData((all.GetResult(0) as AsyncProcess_ResultData_Network<NetworkRecieveData_GetData>).recieveData.gd);
            var ap = new AsyncProcess(new AsyncProcess_Network<TSend, NetworkRecieveData_ProceedShrineStage>(send));
            yield return ap.WaitEnd();
            var r = (ap.GetResult(0) as AsyncProcess_ResultData_Network<NetworkRecieveData_ProceedShrineStage>).recieveData;
            GameData.Instance.RecieveData(r.gd);
            HelperFactory.activeHelperCard = new CardData();
            HelperFactory.activeHelperCard.RecieveData(r.hc);
            ShrineBattleData.ReleaseInstance();
            ShrineBattleData.Instance.RecieveData(r.ds);
            for (int i = 0; i < 6; i++)
            {
                if (i < 5) ShrineBattleData.Instance.playerUnitData[i].RecieveData(r.du[i]);
                else if (GameData.Instance.playerData.isTutorialComplete()) ShrineBattleData.Instance.friendUnitData.RecieveData(r.du[i]);
                ShrineBattleData.Instance.enemyUnitData[i].RecieveData(r.du[i + 6]);
            }
            done();
        }

        static string Screen() { HostScreen.RunUntilIdle(); return HostScreen.Print(); }

        // Enemies and units of the seeded dungeon (request detail 2, stage 1: ShrineStageData 2, win by beating the leader).
        [Fact]
        public void EnteringTheDungeonShowsTheMapBothArmiesAndTheWinCondition()
        {
            var server = EnterDungeon(2);
            try
            {
                string screen = Screen();
                Assert.Contains("dialog PrefabStartStageInfo(Clone) (ShrineStageStart)", screen);
                Assert.Contains("\"敵大将を倒せ\"", screen);
                Assert.Contains("[PlayerUnit1]", screen);
                Assert.Contains("[EnemyUnit7]", screen);
                var sb = ShrineBattle.Instance;
                Assert.Equal(6, sb.listPlayerShrineUnits.Count);                 // the deck's five and the helper
                Assert.Equal(4, sb.listEnemyShrineUnits.Count);
                Assert.Equal(38, sb.listEnemyShrineUnits[0].shrineUnitData.tileId);
                Assert.Same(sb.listEnemyShrineUnits[0], sb.getTile(38).unit);
                Assert.True(HostInput.Tap("StartStageTap"));
                Assert.DoesNotContain("ShrineStageStart", Screen());
            }
            finally { server.Stop(); }
        }

        static void ToPlayerTurn()
        {
            HostScreen.RunUntilIdle();
            HostInput.Tap("StartStageTap");
            EngineHost.RunUntil(() => false, 90);       // the "player turn" banner closes itself
            HostScreen.RunUntilIdle();
        }

        [Fact]
        public void TappingAUnitShowsWhereItCanMove()
        {
            var server = EnterDungeon(2);
            try
            {
                ToPlayerTurn();
                var sb = ShrineBattle.Instance;
                var unit = sb.listPlayerShrineUnits[0];
                Assert.True(HostInput.Tap("PlayerUnit1"));
                HostScreen.RunUntilIdle();
                var movable = sb.getPossibleMovePositions(unit).Where(m => m.isMoveable).Select(m => m.id).ToList();
                Assert.NotEmpty(movable);
                Assert.All(movable, id => Assert.True(sb.getTile(id).MovePossibleHighlight.gameObject.activeSelf));
            }
            finally { server.Stop(); }
        }

        [Fact]
        public void EndingTheTurnRunsTheEnemyTurnAndCountsATurnDown()
        {
            var server = EnterDungeon(2);
            try
            {
                ToPlayerTurn();
                Assert.True(HostInput.Tap("ShrineTurnEnd"));
                Assert.Contains("\"ターン終了\"", Screen());
                Assert.True(HostInput.Tap("Decide"));
                EngineHost.RunUntil(() => false, 300);
                Assert.Contains("\"9\"", Screen());
                var d = server.Players[0].dungeon;
                Assert.Equal(9, d.ds.t_rm);
                // the enemy that goes for the nearest enemy has left its start tile, and the server knows where it went
                var walker = ShrineBattle.Instance.listEnemyShrineUnits[0].shrineUnitData;
                Assert.Equal((int)ShrineMoveAlgoPattern.NEAREST_ENEMY, walker.getMoveAlgo());
                Assert.NotEqual(38, walker.tileId);
                Assert.Equal(walker.tileId, (int)d.du[6].tid);
            }
            finally { server.Stop(); }
        }

        [Fact]
        public void ThePauseMenuShowsTheWinConditionAndSuspendsToHomeAndTheStageResumes()
        {
            var server = EnterDungeon(2);
            try
            {
                ToPlayerTurn();
                Assert.True(HostInput.Tap("Options"));
                string menu = Screen();
                Assert.Contains("dialog PrefabPauseMenu(Clone) (ShrinePauseMenuController)", menu);
                Assert.Contains("\"敵大将を倒せ\"", menu);
                Assert.True(HostInput.Tap("Pause"));
                Assert.Contains("(ShrinePauseConfirmController)", Screen());
                Assert.True(HostInput.Tap("Yes"));
                HostScreen.RunUntilIdle();
                Assert.Equal("CationHome", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
                Assert.NotNull(server.Players[0].dungeon);      // the stage waits on the server

                Enter(new NetworkSendData_DungeonResume());
                HostScreen.RunUntilIdle();
                var sb = ShrineBattle.Instance;
                Assert.Equal(1, sb.nStageNum);
                Assert.Equal(38, sb.listEnemyShrineUnits[0].shrineUnitData.tileId);
                Assert.Contains("[PlayerUnit1]", Screen());
            }
            finally { server.Stop(); }
        }

        [Fact]
        public void GivingUpFromThePauseMenuEndsTheDungeonOnTheResultScreen()
        {
            var server = EnterDungeon(2);
            try
            {
                ToPlayerTurn();
                HostInput.Tap("Options");
                Assert.Contains("\"敵大将を倒せ\"", Screen());
                Assert.True(HostInput.Tap("Clear"));
                Assert.Contains("(ShrineGiveUpConfirmController)", Screen());
                Assert.True(HostInput.Tap("Yes"));
                Assert.Contains("(ShrineGiveUpDoneController)", Screen());
                Assert.True(HostInput.Tap("GiveUp"));
                string result = Screen();
                Assert.Equal("DaimyoResult", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
                Assert.Contains("\"撤退しました\"", result);                 // the defeat reason: given up
                Assert.Null(server.Players[0].dungeon);                         // SaveShrineResult closed it
            }
            finally { server.Stop(); }
        }
    }
}
