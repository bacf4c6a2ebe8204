using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static Game.Tests.Seeded;
using GameScene = CationGameController.GameScene;

namespace Game.Tests
{
    public class ShrineTests : IDisposable
    {
        GameServer.Server server;
        public void Dispose() { server?.Stop(); }
        GameServer.Player Me => server.FindPlayer(100001);

        // The seeded player opens the event hub, picks the daimyo's dungeon stage (request detail 2) and a helper, and starts it.
        void EnterDungeon()
        {
            Open(ref server, GameScene.EventMain);
            Tap("eventBannerCanvasDaimyo", GameScene.DaimyoMain);
            Tap("N1");
            Tap("Item_1", GameScene.ShrineFriendSelect);
            Tap("Decide_0", GameScene.EventPrep);
            Tap("StartEventButton", GameScene.ShrineBattle);
        }

        static string Screen() { HostScreen.RunUntilIdle(); return HostScreen.Print(); }

        // Enemies and units of the seeded dungeon (request detail 2, stage 1: ShrineStageData 2, win by beating the leader).
        [Fact]
        public void EnteringTheDungeonShowsTheMapBothArmiesAndTheWinCondition()
        {
            EnterDungeon();
            string screen = Screen();
            Assert.Contains("dialog PrefabStartStageInfo(Clone) (ShrineStageStart)", screen);
            Assert.Contains("\"敵大将を倒せ\"", screen);
            Assert.Contains("[PlayerUnit1]", screen);
            Assert.Contains("[EnemyUnit7]", screen);
            var sb = ShrineBattle.Instance;
            Assert.Equal(6, sb.listPlayerShrineUnits.Count);                 // the deck's five and the helper
            Assert.Equal(4, sb.listEnemyShrineUnits.Count);
            Assert.Equal(33, sb.listEnemyShrineUnits[0].shrineUnitData.tileId);           // the leader first: the stage's target
            Assert.Same(sb.listEnemyShrineUnits[0], sb.getTile(33).unit);
            Assert.True(HostInput.Tap("StartStageTap"));
            Assert.DoesNotContain("ShrineStageStart", Screen());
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
            EnterDungeon();
            ToPlayerTurn();
            var sb = ShrineBattle.Instance;
            var unit = sb.listPlayerShrineUnits[0];
            Assert.True(HostInput.Tap("PlayerUnit1"));
            HostScreen.RunUntilIdle();
            var movable = sb.getPossibleMovePositions(unit).Where(m => m.isMoveable).Select(m => m.id).ToList();
            Assert.NotEmpty(movable);
            Assert.All(movable, id => Assert.True(sb.getTile(id).MovePossibleHighlight.gameObject.activeSelf));
        }

        [Fact]
        public void EndingTheTurnRunsTheEnemyTurnAndCountsATurnDown()
        {
            EnterDungeon();
            ToPlayerTurn();
            Assert.True(HostInput.Tap("ShrineTurnEnd"));
            Assert.Contains("\"ターン終了\"", Screen());
            Assert.True(HostInput.Tap("Decide"));
            EngineHost.RunUntil(() => false, 300);
            Assert.Contains("\"9\"", Screen());
            var d = Me.dungeon;
            Assert.Equal(9, d.ds.t_rm);
            // the enemy that goes for the nearest enemy has left its start tile, and the server knows where it went
            var walker = ShrineBattle.Instance.listEnemyShrineUnits[3].shrineUnitData;
            Assert.Equal((int)ShrineMoveAlgoPattern.NEAREST_ENEMY, walker.getMoveAlgo());
            Assert.NotEqual(38, walker.tileId);
            Assert.Equal(walker.tileId, (int)d.du[9].tid);
        }

        // The helper chosen (Hanako's クロ) is unit 6 with its own stats, on the map and on the server.
        void AssertHanakosHelper()
        {
            var card = server.FindPlayer(100002).gd.cd[0];
            var helper = ShrineBattle.Instance.listPlayerShrineUnits[5].shrineUnitData;
            Assert.Equal((card.id, card.id, card.max_hp), (helper.nCardId, Me.dungeon.helper.id, Me.dungeon.du[5].max_hp));
            Assert.Equal(card.param, helper.getCardData().nParameters);
            Assert.Equal(card.param, Me.dungeon.helper.param);
        }

        // The stage suspends and resumes with the helper chosen, and the pause menu lists the drops so far.
        [Fact]
        public void ThePauseMenuShowsTheWinConditionAndSuspendsToHomeAndTheStageResumes()
        {
            EnterDungeon();
            ToPlayerTurn();
            AssertHanakosHelper();
            Assert.True(HostInput.Tap("Options"));
            string menu = Screen();
            Assert.Contains("dialog PrefabPauseMenu(Clone) (ShrinePauseMenuController)", menu);
            Assert.Contains("\"敵大将を倒せ\"", menu);
            Assert.True(HostInput.Tap("Pause"));
            Assert.Contains("(ShrinePauseConfirmController)", Screen());
            Assert.True(HostInput.Tap("Yes"));
            HostScreen.RunUntilIdle();
            Assert.Equal("CationHome", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            Assert.NotNull(Me.dungeon);      // the stage waits on the server
            Me.dungeon.ds.dl = new[] { new DropListData(4, 0, 500) };      // a drop so far: 500 coins

            while (HostInput.Tap("Click") || HostInput.Tap("Cancel")) HostScreen.RunUntilIdle();     // Home's notices
            Tap("Base_Open");
            Tap("Button_Sortie", GameScene.EventMain);
            Assert.Contains("(EventContinueController)", Screen());
            Tap("Next", GameScene.ShrineBattle);
            var sb = ShrineBattle.Instance;
            Assert.Equal(1, sb.nStageNum);
            Assert.Equal(33, sb.listEnemyShrineUnits[0].shrineUnitData.tileId);
            Assert.Contains("[PlayerUnit1]", Screen());
            AssertHanakosHelper();
            ToPlayerTurn();
            Tap("Options");
            Assert.Contains("\"ここまでの報酬\"", HostScreen.Print());
            Assert.Contains("\"x500\"", HostScreen.Print());
        }

        [Fact]
        public void GivingUpFromThePauseMenuEndsTheDungeonOnTheResultScreen()
        {
            EnterDungeon();
            ToPlayerTurn();
            HostInput.Tap("Options");
            Assert.Contains("\"敵大将を倒せ\"", Screen());
            Assert.True(HostInput.Tap("Clear"));
            Assert.Contains("(ShrineGiveUpConfirmController)", Screen());
            lock (Debug.Messages) Debug.Messages.Clear();
            Assert.True(HostInput.Tap("Yes"));
            Assert.Contains("(ShrineGiveUpDoneController)", Screen());
            lock (Debug.Messages) Assert.DoesNotContain(Debug.Messages, m => m.StartsWith("Exception"));       // its window opens
            Assert.True(HostInput.Tap("GiveUp"));
            string result = Screen();
            Assert.Equal("DaimyoResult", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            Assert.Contains("\"撤退しました\"", result);                 // the defeat reason: given up
            Assert.Null(Me.dungeon);                         // SaveShrineResult closed it
        }
    
        // The second player turn: the enemy going for the nearest foe has come within reach (tile 26) of unit 5.
        void ToSecondTurn()
        {
            EnterDungeon();
            ToPlayerTurn();
            Tap("ShrineTurnEnd");
            Tap("Decide");
            EngineHost.RunUntil(() => false, 300);
            HostScreen.RunUntilIdle();
        }

        // A unit taps an enemy out of reach, steps next to it, taps it again and fights; the fight plays on the map and its
        // result shows, and both units keep the health the server decided.
        [Fact]
        public void AttackingAnEnemyPlaysTheFightAndShowsItsResult()
        {
            ToSecondTurn();
            var sb = ShrineBattle.Instance;
            var unit = sb.listPlayerShrineUnits[4].shrineUnitData;
            var foe = sb.listEnemyShrineUnits[3].shrineUnitData;
            Assert.Equal(26, foe.tileId);
            Tap("PlayerUnit5");
            Tap("EnemyUnit10");
            Assert.NotEqual(9, unit.tileId);                          // it stepped toward the enemy
            Assert.True(sb.isValidAttack(sb.listPlayerShrineUnits[4], sb.getTile(unit.tileId), sb.getTile(26)));
            Tap("EnemyUnit10");
            RunUntil(() => HostScreen.Print().Contains("(BattleResult)"), 120);
            string screen = HostScreen.Print();
            Assert.Contains("dialog masterBattleResult(Clone) (BattleResult)", screen);
            var d = Me.dungeon;
            Assert.Equal(d.du[4].hp, unit.nHp);
            Assert.Equal(d.du[9].hp, foe.nHp);
            Assert.True(foe.nHp < 500);
            Assert.Contains(foe.nHp > 0 ? "\"DRAW\"" : "\"WIN\"", screen);
            Tap("Cancel");
            Assert.DoesNotContain("(BattleResult)", Screen());
            Assert.True(unit.isActionFinished);
        }

        // By the third enemy turn an enemy goes for the player's leader: the group battle window opens (its Back disabled),
        // Fight plays the full replay, and after it the fighters keep the health the server decided.
        [Fact]
        public void AnAttackOnTheLeaderOpensTheGroupBattleAndAFallenGuardDoesNotWinTheStage()
        {
            EnterDungeon();
            ToPlayerTurn();
            for (int turn = 0; turn < 3 && !HostScreen.Print().Contains("(BattleSetup)"); turn++)
            {
                Tap("ShrineTurnEnd");
                Tap("Decide");
                EngineHost.RunUntil(() => HostScreen.Print().Contains("(BattleSetup)") || HostScreen.Print().Contains("(BattleResult)"), 300);
                HostScreen.RunUntilIdle();
                if (HostInput.Tap("Cancel")) EngineHost.RunUntil(() => HostScreen.Print().Contains("(BattleSetup)"), 300);     // a fight on the way
            }
            Assert.Contains("(BattleSetup)", Screen());
            var setup = BattleSetup.Instance;
            Assert.False(setup.battleOrg.activeIsPlayer);
            Assert.Contains(1, setup.battleOrg.pu_id);                             // the leader, unit 1
            int foe = setup.battleOrg.eu_id[0];
            Tap("Fight");
            RunUntil(() => HostScreen.Print().Contains("(CationBattleReplayEndController)"), 120);
            Tap("Back");
            RunUntil(() => !HostScreen.Print().Contains("(BattleSetup)"), 30);
            var d = Me.dungeon;
            var sb = ShrineBattle.Instance;
            Assert.Equal(d.du[0].hp, sb.listPlayerShrineUnits[0].shrineUnitData.nHp);
            Assert.Equal(d.du[foe - 1].hp, sb.listEnemyShrineUnits[foe - 7].shrineUnitData.nHp);

            // The fallen enemy is not the stage's target (the leader, the first enemy): the stage goes on
            Assert.True(sb.listEnemyShrineUnits[foe - 7].shrineUnitData.isDead);
            Assert.False(sb.listEnemyShrineUnits[0].shrineUnitData.isDead);
            HostInput.Tap("Cancel");                                              // its drop's window, if it has not closed
            RunUntil(() => HostScreen.Print().Contains("(ShrineStageClear)"), 30);
            Assert.DoesNotContain("(ShrineStageClear)", HostScreen.Print());
            Assert.Equal(1, d.ds.stg_n);
        }

        // A unit breaks the rock on tile 21 and another opens the treasure box on tile 16 (map items of stage 2); the box's drop
        // shows and joins the dungeon's drops on the server.
        [Fact]
        public void AUnitBreaksARockAndAnotherOpensTheTreasureBox()
        {
            EnterDungeon();
            ToPlayerTurn();
            var sb = ShrineBattle.Instance;
            Assert.Equal((int)StageArrangementItemType.NYANKOWARROCK, sb.getTile(21).mapItemId);
            Tap("PlayerUnit5");
            Tap("MapTile21");
            Tap("MapTile21");
            RunUntil(() => sb.listPlayerShrineUnits[4].shrineUnitData.isActionFinished, 20);
            Assert.Equal(0, sb.getTile(21).mapItemId);
            Assert.Equal(0, Me.dungeon.ds.siaf[1]);

            Assert.Equal((int)StageArrangementItemType.TREASUREBOX, sb.getTile(16).mapItemId);
            Tap("PlayerUnit6");
            Tap("MapTile16");
            Assert.Equal(16, sb.listPlayerShrineUnits[5].shrineUnitData.tileId);
            Tap("MapTile16");
            RunUntil(() => HostScreen.Print().Contains("(BattleResult)"), 20);
            Assert.Contains("\"x1\"", HostScreen.Print());
            Assert.Single(Me.dungeon.ds.dl);
            RunUntil(() => !HostScreen.Print().Contains("(BattleResult)"), 20);       // the drop flies to the counter and the window closes
            Assert.Equal(0, sb.getTile(16).mapItemId);
            Assert.True(sb.listPlayerShrineUnits[5].shrineUnitData.isActionFinished);
        }
        // The fight's result offers its replay, kept in a local file: the replay scene reads it back, plays its turns and ends
        // on its end window; its Back brings the dungeon back.
        [Fact]
        public void TheFightsReplayPlaysFromItsLocalFileToItsEnd()
        {
            ToSecondTurn();
            Tap("PlayerUnit5");
            Tap("EnemyUnit10");
            Tap("EnemyUnit10");
            RunUntil(() => HostScreen.Print().Contains("(BattleResult)"), 120);
            var header = CationBattleReplayFactory.latestHeader;
            Assert.True(header.uID > 0);                                       // kept locally under its index
            int tile = ShrineBattle.Instance.listPlayerShrineUnits[4].shrineUnitData.tileId;
            Tap("ViewReplay", GameScene.BattleReplay);
            RunUntil(() => HostScreen.Print().Contains("(CationBattleReplayEndController)"), 120);
            string screen = HostScreen.Print();
            Assert.Contains("(CationBattleReplayEndController)", screen);
            Assert.Equal(Me.dungeon.ds.rid, ShrineBattleData.Instance.nRequestId);
            Assert.Contains("\"" + CationBattleReplayFactory.cbrd.total_turn + "\"", screen);     // the last turn's number
            Assert.True(HostInput.Tap("Replay"));                              // the end window jumps back to turn 1
            var turn = CationBattleReplayController.Instance.turnNum.text;
            for (int i = 0; i < 300 && turn.text != "1"; i++) EngineHost.Step();
            Assert.Equal("1", turn.text);
            Assert.True(HostInput.Tap("Skip"));
            RunUntil(() => HostScreen.Print().Contains("(CationBattleReplayEndController)"), 120);
            Tap("Back", GameScene.ShrineBattle);                               // "ps" 9, which BattleResult sets: the dungeon as the fight left it
            RunUntil(() => ShrineBattle.Instance.listEnemyShrineUnits.Count == 4, 10);
            Assert.Equal(Me.dungeon.du[9].hp, ShrineBattle.Instance.listEnemyShrineUnits[3].shrineUnitData.nHp);
            Assert.Equal(tile, ShrineBattle.Instance.listPlayerShrineUnits[4].shrineUnitData.tileId);
            Assert.True(ShrineBattle.Instance.listPlayerShrineUnits[4].shrineUnitData.isActionFinished);
        }
        // A tap on a tile out of reach is refused; a tap on a reachable one moves the unit there, and CommandReturn undoes it.
        [Fact]
        public void AUnitMovesToAReachableTileAndUndoesButNotToAnUnreachableOne()
        {
            EnterDungeon();
            ToPlayerTurn();
            var sb = ShrineBattle.Instance;
            var unit = sb.listPlayerShrineUnits[1];
            Assert.Equal(3, unit.shrineUnitData.tileId);
            Tap("PlayerUnit2");
            var reachable = sb.getPossibleMovePositions(unit).Where(m => m.isMoveable && sb.getTile(m.id).unit == null).Select(m => m.id).ToList();
            Assert.DoesNotContain(42, reachable);
            Tap("MapTile42");
            Assert.Equal(3, unit.shrineUnitData.tileId);
            Tap("PlayerUnit2");
            int to = reachable.Max();
            Tap("MapTile" + to);
            Assert.Equal(to, unit.shrineUnitData.tileId);
            Assert.Same(unit, sb.getTile(to).unit);
            Tap("CommandReturn");
            Assert.Equal(3, unit.shrineUnitData.tileId);
            Assert.Null(sb.getTile(to).unit);
        }

        // On the stage's last turn the enemy turn ends it lost; the defeat window lists the drops so far and offers to continue
        // for the price of koban command 2, which buys the stage's turns back and resumes it; giving up stays possible.
        [Fact]
        public void LosingOnTheLastTurnOffersToContinueForKoban()
        {
            EnterDungeon();
            Me.dungeon.ds.t_rm = 1;
            Me.dungeon.ds.dl = new[] { new DropListData(4, 0, 500) };           // a drop so far: 500 coins
            ToPlayerTurn();
            Tap("ShrineTurnEnd");
            Tap("Decide");
            RunUntil(() => HostScreen.Print().Contains("(ShrineStageClear)"), 60);
            Tap("StartTurnTap");                                                 // the defeat banner
            RunUntil(() => HostScreen.Print().Contains("(ShrineDefeatContinueController)"), 20);
            string screen = HostScreen.Print();
            Assert.Contains("(ShrineDefeatContinueController)", screen);
            Assert.Contains("[GiveUp]", screen);
            int koban = Me.gd.slf.kb;
            Assert.Contains("\"" + koban.ToString("#,##0") + "\"", screen);        // koban owned, and the price
            Assert.Contains("\"50\"", screen);
            Assert.Contains("\"x500\"", screen);
            Tap("Retry");
            Tap("Decide");
            RunUntil(() => HostScreen.Print().Contains("(ShrineStageStart)"), 60);       // the stage loads again
            Assert.DoesNotContain("(ShrineDefeatContinueController)", HostScreen.Print());
            Assert.Equal(koban - 50, Me.gd.slf.kb);
            Assert.Equal(10, Me.dungeon.ds.t_rm);
            Assert.Contains("\"10\"", HostScreen.Print());
        }

        // Enters the dungeon, suspends it to Home, changes the stage waiting on the server, and resumes it.
        void ResumeChanged(Action change)
        {
            EnterDungeon();
            ToPlayerTurn();
            Tap("Options");
            Tap("Pause");
            Tap("Yes");
            while (HostInput.Tap("Click") || HostInput.Tap("Cancel")) HostScreen.RunUntilIdle();
            change();
            Tap("Base_Open");
            Tap("Button_Sortie", GameScene.EventMain);
            Tap("Next", GameScene.ShrineBattle);
        }

        // The player's leader attacks the enemy leader next to it: the group battle window opens with the player as the
        // attacker, Fight plays the replay, and the fighters keep the health the server decided. The enemy leader falls and the
        // stage is won; its banner leads to the dungeon's second stage, where the shrine god is to be purified.
        [Fact]
        public void TheLeaderAttackingOpensThePlayersGroupBattleAndBeatingTheEnemyLeaderWinsTheStage()
        {
            ResumeChanged(() =>
            {
                Me.dungeon.du[0].tid = Me.dungeon.du[0].otid = 32;                // next to the enemy leader (unit 7) on tile 33
                Me.dungeon.du[6].hp = 10;                                          // at its last gasp
            });
            ToPlayerTurn();
            var sb = ShrineBattle.Instance;
            Assert.Equal(32, sb.listPlayerShrineUnits[0].shrineUnitData.tileId);
            Tap("PlayerUnit1");
            Tap("EnemyUnit7");
            if (!HostScreen.Print().Contains("(BattleSetup)")) Tap("EnemyUnit7");
            RunUntil(() => HostScreen.Print().Contains("(BattleSetup)"), 30);
            var setup = BattleSetup.Instance;
            Assert.True(setup.battleOrg.activeIsPlayer);
            Assert.Equal(1, setup.battleOrg.pu_id[0]);
            Assert.Contains(7, setup.battleOrg.eu_id);
            Tap("Fight");
            RunUntil(() => HostScreen.Print().Contains("(CationBattleReplayEndController)"), 120);
            Tap("Back");
            RunUntil(() => !HostScreen.Print().Contains("(BattleSetup)"), 30);
            var d = Me.dungeon;
            Assert.Equal(0, d.du[6].hp);
            Assert.Equal(d.du[0].hp, sb.listPlayerShrineUnits[0].shrineUnitData.nHp);
            Assert.True(sb.listEnemyShrineUnits[0].shrineUnitData.isDead);
            HostInput.Tap("Cancel");                                              // its drop's window, if it has not closed
            RunUntil(() => HostScreen.Print().Contains("(ShrineStageClear)"), 30);
            Tap("StartTurnTap");
            RunUntil(() => HostScreen.Print().Contains("(ShrineStageStart)"), 60);
            Assert.Equal(2, d.ds.stg_n);
            Assert.Equal(2, ShrineBattle.Instance.nStageNum);
            Assert.Contains("\"猫神様を浄化せよ\"", HostScreen.Print());
        }

        // The dungeon's detail, opened from its banner before entering, lists its two stages with their enemies on one tab
        // and its drops on the other.
        [Fact]
        public void TheDungeonsDetailShowsItsStagesEnemiesAndDrops()
        {
            Open(ref server, GameScene.EventMain);
            Tap("eventBannerCanvasDaimyo", GameScene.DaimyoMain);
            Tap("N1");
            Tap("Item_1", GameScene.ShrineFriendSelect);
            Tap("Decide_0", GameScene.EventPrep);
            Assert.Contains("(ShrineRequestDetailController)", Tap("Details"));
            var w = UnityEngine.Object.FindObjectOfType<ShrineRequestDetailController>();
            Tap("EnemyDetailsBtn");
            Assert.True(w.enemyDetailBase.activeSelf);
            Assert.False(w.rewardDetailBase.activeSelf);
            Assert.Equal(2, w.hintListContent.childCount);
            var hints = w.hintListContent.GetComponentsInChildren<StageHintItemController>();
            Assert.Equal(new[] { "ステージ1", "ステージ2" }, hints.Select(h => h.stageText.text));
            Assert.Equal(new[] { 4, 3 }, hints.Select(h => h.cardListContent.childCount));        // RequestDungeonData's enemies
            Tap("RewardDetailsBtn");
            Assert.True(w.rewardDetailBase.activeSelf);
            Assert.False(w.enemyDetailBase.activeSelf);
            Assert.Contains("\"x500\"", Screen());                                  // RequestDropData 2: 500 coins
        }

        // The dungeon's last stage (stage 2) is won by purifying the shrine god on tile 33. With the stage waiting on the
        // server and unit 5 standing next to the god, the stage resumes; unit 5 purifies the god, the stage is won, and as the last
        // one it ends on the dungeon's result, which closes the dungeon as cleared.
        [Fact]
        public void PurifyingTheShrineGodWinsTheLastStageAndEndsOnTheResult()
        {
            ResumeChanged(() =>
            {
                server.EnterStage(Me, 2);
                Me.dungeon.du[4].tid = Me.dungeon.du[4].otid = 32;
            });
            Assert.Contains("\"猫神様を浄化せよ\"", Screen());
            ToPlayerTurn();
            var sb = ShrineBattle.Instance;
            Assert.Equal((int)StageArrangementItemType.NEKOGAMI, sb.getTile(33).mapItemId);
            Assert.Equal(1, ShrineBattleData.Instance.nWinConditionRemaining_1);
            Tap("PlayerUnit5");
            Tap("MapTile33");
            Tap("MapTile33");
            RunUntil(() => HostScreen.Print().Contains("(ShrineStageClear)"), 30);
            Assert.Null(Me.dungeon);        // the win is recorded with the purification: the last stage's, the result
            Tap("StartTurnTap", GameScene.DaimyoResult);
            RunUntil(() => Me.dungeon == null, 20);
            Assert.Null(Me.dungeon);
            Assert.Equal(1, CationDaimyoResultController.isClear);
        }

        // Stage 2's EnemyUnit9 on tile 39 is a scout boss (ShrineBossData 3). With the leader next to it (tile 38) the stage
        // resumes; the leader attacks, the boss falls in the group battle and offers itself: the scout window opens. The player
        // holds `fish` scout fish.
        void ToScout(short fish)
        {
            ResumeChanged(() =>
            {
                server.EnterStage(Me, 2);
                Me.dungeon.du[0].tid = Me.dungeon.du[0].otid = 38;
                Me.gd.it.sf = fish;
                GameData.Instance.playerItemData.nScoutFeed = fish;
            });
            ToPlayerTurn();
            Tap("PlayerUnit1");
            Tap("EnemyUnit9");
            if (!HostScreen.Print().Contains("(BattleSetup)")) Tap("EnemyUnit9");
            RunUntil(() => HostScreen.Print().Contains("(BattleSetup)"), 30);
            Tap("Fight");
            RunUntil(() => HostScreen.Print().Contains("(CationBattleReplayEndController)"), 120);
            Tap("Back");
            RunUntil(() => HostScreen.Print().Contains("(Scout)"), 60);
        }

        // The scout starts at the boss's rate, each fish fed raises it by the card's rank, and at 100% the scout succeeds,
        // spends the fish, and the card is the player's and the dungeon's drop.
        [Fact]
        public void TheDefeatedBossOffersItsScoutAndAScoutedCardIsThePlayers()
        {
            ToScout(20);
            Assert.Contains("\"30.0 %\"", HostScreen.Print());
            Tap("FeedMore");
            Assert.Contains("\"35.0 %\"", HostScreen.Print());          // card 4 is SUPERRARE: ScoutFeedRankData 1 gives 5% a fish
            for (int i = 0; i < 20; i++) Tap("FeedMore");
            Assert.Contains("\"100.0 %\"", HostScreen.Print());
            int cards = Me.gd.cd.Length;
            Assert.Contains("\"魚を14匹あげます。 / シロをスカウトしますか？\"", Tap("Accept"));
            Tap("Decide");
            RunUntil(() => HostScreen.Print().Contains("[Close]"), 30);
            Assert.Contains("\"シロが仲間になった！\"", HostScreen.Print());
            Tap("Close");
            Assert.DoesNotContain("(Scout)", Screen());
            Assert.Equal(6, Me.gd.it.sf);
            Assert.Equal(cards + 1, Me.gd.cd.Length);
            Assert.Equal(4, Me.gd.cd.Last().id);                                  // NpcCardData 5's card
            Assert.Equal(4, Me.dungeon.ds.dl.Single(x => x.dt == 2).di);
            Assert.Contains(ShrineBattleData.Instance.dropList, x => x.dt == 2 && x.di == 4);
            Assert.Equal(0, Me.dungeon.ds.sid);
        }

        // The fish fed stop at the fish owned; turning the scout down spends none, adds no card and ends the offer.
        [Fact]
        public void TurningTheScoutDownSpendsNoFishAndEndsTheOffer()
        {
            ToScout(2);
            for (int i = 0; i < 4; i++) Tap("FeedMore");
            Assert.Contains("\"40.0 %\"", HostScreen.Print());
            int cards = Me.gd.cd.Length;
            Tap("Cancel");
            Tap("Decide");
            Assert.DoesNotContain("(Scout)", Screen());
            Assert.Equal(2, Me.gd.it.sf);
            Assert.Equal(cards, Me.gd.cd.Length);
            Assert.Equal(0, Me.dungeon.ds.sid);
            Assert.False(ShrineBattle.Instance.isPopUpOpen);
        }
    }
}
