/*
 * Drives the beginner tutorial and the first-visit guides end to end against an in-process game
 * server. Each test starts its own server and stops it in a finally block. Tests set the seeded
 * player's tutorial state and guide flags directly on the server, then log in and check which
 * scene the game reaches. Server-side fields such as ppt, tut_f, dd and dungeon are read back to
 * confirm that the client's taps were saved. At, StartAgain and Talk are the shared steps: set the
 * state and log in, quit and restart against the same server, and tap a talk through to its end.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using GameScene = CationGameController.GameScene;

namespace Game.Tests
{
    // The beginner tutorial (from the first draw through the tutorial dungeon, its end at Home) and the first-visit guides.
    public class TutorialTests
    {
        // The seeded account at this tutorial state, logged in with the title tap.
        static GameServer.Player At(GameServer.Server server, TutorialState state)
        {
            // The state is written before the login, so the title tap routes by it rather than by
            // whatever the player held before.
            var p = server.FindPlayer(100001);
            p.gd.slf.ppt = (int)state;
            // Only the LOTTERY_CARDS state needs a draw on record: the player's first three cards
            // become the tutorial draw, which the full-tutorial test later expects in team 0.
            if (state == TutorialState.LOTTERY_CARDS) p.tutorialCards = p.gd.cd.Take(3).Select(c => c.uid).ToList();
            StoryLotteryTests.LogIn(server, true);
            return p;
        }

        // Quitting and starting again: a new boot and the title tap, which goes where the tutorial state routes.
        static void StartAgain(GameServer.Server server, GameScene scene)
        {
            // Boot resets the client only, and PointAt aims it at the same running server. The
            // player's tutorial state and dungeon therefore survive this simulated quit.
            Game.Boot();
            Net.PointAt(server);
            StoryLotteryTests.LogIn(server, true);
            Seeded.RunUntil(() => Seeded.SceneIs(scene));
            // The printed screen is the failure message, so a wrong route shows where the game
            // landed instead.
            Assert.True(Seeded.SceneIs(scene), HostScreen.Print());
        }

        // Taps through the open talk to its end.
        static void Talk()
        {
            var talk = Object.FindObjectOfType<TalkController>();
            Assert.True(talk != null, HostScreen.Print());
            // The cap of 80 taps keeps a talk that never ends from hanging the test. The talk !=
            // null check uses Unity's equality, so a talk whose object was destroyed also ends the
            // loop.
            for (int i = 0; i < 80 && talk != null && !talk.isEnd; i++)
            {
                HostInput.Tap("TapWindow");
                HostScreen.RunUntilIdle();
            }
            Assert.True(talk == null || talk.isEnd);
        }

        /// <summary>
        /// Several states share a resume scene: INIT and REGISTERED both route to Story, and
        /// LOTTERY_CARDS and CARDS_CONFIRMED both route to LotteryResult.
        /// </summary>
        [Theory]
        [InlineData(TutorialState.INIT, GameScene.Story)]
        [InlineData(TutorialState.REGISTERED, GameScene.Story)]
        [InlineData(TutorialState.LOTTERY_CARDS, GameScene.LotteryResult)]
        [InlineData(TutorialState.CARDS_CONFIRMED, GameScene.LotteryResult)]
        [InlineData(TutorialState.REQUEST_CLEARED, GameScene.EventPrep)]
        [InlineData(TutorialState.DUNGEON_CLEARED, GameScene.CationHome)]
        public void AGameStartedAgainResumesTheTutorialAtTheSceneItsStateNames(TutorialState state, GameScene scene)
        {
            var server = Net.Start();
            try
            {
                At(server, state);
                Assert.True(Seeded.SceneIs(scene), HostScreen.Print());
            }
            finally { server.Stop(); }
        }

        [Fact]
        public void FromTheDrawThroughTheBanditReplayEventPrepAndBothDungeonStagesToHome()
        {
            var server = Net.Start();
            try
            {
                var p = At(server, TutorialState.LOTTERY_CARDS);
                var cards = p.tutorialCards.ToArray();
                // Taps Continue at most 30 times until the tutorial block appears. The loop also
                // stops as soon as no Continue button is left to tap.
                for (int i = 0; i < 30 && !HostScreen.Print().Contains("[TutorialScreenBlock]") && HostInput.Tap("Continue"); i++) HostScreen.RunUntilIdle();
                Seeded.Tap("TutorialScreenBlock");
                Seeded.Tap("RedrawNo");
                Seeded.Tap("ConfirmYes");
                // Confirming the draw puts the three drawn cards in team 0 in their drawn order
                // and leaves the last two slots empty.
                Assert.Equal(new[] { cards[0], cards[1], cards[2], 0u, 0u }, new[] { p.gd.dd[0].cid1, p.gd.dd[0].cid2, p.gd.dd[0].cid3, p.gd.dd[0].cid4, p.gd.dd[0].cid5 });
                Talk();     // LOTTERY_2, then the request battle
                Seeded.RunUntil(() => HostScreen.Print().Contains("山賊が現れたにゃ！"));
                Assert.True(Seeded.SceneIs(GameScene.BattleReplay));
                // Before any restart, the server already holds REQUEST_BATTLE and the battle's
                // report. The restart below replays that same battle from it.
                Assert.Equal((int)TutorialState.REQUEST_BATTLE, p.gd.slf.ppt);
                Assert.NotNull(p.tutorialReport);
                // quit and start again: the replay of the same battle
                StartAgain(server, GameScene.BattleReplay);
                Seeded.RunUntil(() => HostScreen.Print().Contains("山賊が現れたにゃ！"));
                Assert.Contains("山賊が現れたにゃ！", HostScreen.Print());
                Talk();     // BANDIT
                Seeded.RunUntil(() => HostScreen.Print().Contains("(CationBattleReplayEndController)"), 120);
                Seeded.Tap("Back");
                Talk();     // REQUEST
                Seeded.RunUntil(() => Seeded.SceneIs(GameScene.EventPrep));
                Assert.Equal((int)TutorialState.REQUEST_CLEARED, p.gd.slf.ppt);
                var screen = HostScreen.Print();
                Assert.Contains("はじめての神社", screen);
                Assert.DoesNotContain("[Back]", screen);
                // During the tutorial the header's Back is disabled as well as absent from the
                // screen print.
                Assert.True(Object.FindObjectOfType<SceneMenuRoot>().backButton.disable);     // the header's Back, during the tutorial
                Seeded.Tap("StartEventButton", GameScene.ShrineBattle);
                Assert.Equal((int)TutorialState.IN_DUNGEON_1, p.gd.slf.ppt);
                // Starting the event put the player into the tutorial dungeon, which is what the
                // restart below resumes.
                Assert.Equal(GameDefine.TUTORIAL_DUNGEON_ID, p.dungeon.ds.rid);
                // quit and start again: the dungeon resumes with its lessons
                StartAgain(server, GameScene.ShrineBattle);
                Assert.True(ShrineBattle.Instance.isTutorialMode);

                // the dungeon's lessons: the arrow points at a general; a tap on another does nothing, then the enemy it points at
                Seeded.Tap("StartStageTap");
                Seeded.RunUntil(() => HostScreen.Print().Contains("武将をタップして選ぶにゃ。"));
                var arrow = Object.FindObjectOfType<TutorialArrow>();
                Assert.Equal("PlayerUnit2", arrow.parentObjectName);
                Talk();     // DUNGEON_1
                Seeded.RunUntil(() => HostScreen.Print().Contains("光るマスへ移動するにゃ。"));
                Talk();     // DUNGEON_2
                // Reads private fields of ShrineBattle by reflection. If such a field is renamed,
                // GetField returns null and the call throws, failing the test at that step.
                object Field(string name) => typeof(ShrineBattle).GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(ShrineBattle.Instance);
                // All five player slots hold a unit, so the arrow's choice of PlayerUnit2 is a
                // real restriction.
                Assert.Equal(5, p.dungeon.du.Take(5).Count(u => u.uid != 0));
                Seeded.Tap("PlayerUnit1");
                // A tap on a unit the arrow does not point at leaves the step at None and selects
                // no unit.
                Assert.Equal("None", Field("currentTutorialStep").ToString());
                Assert.Null(Field("activeShrineUnit"));
                Seeded.Tap("PlayerUnit2");
                Assert.Equal("ChoosePlayerFirst", Field("currentTutorialStep").ToString());
                Assert.Equal("PlayerUnit2", ((ShrineUnitInterface)Field("activeShrineUnit")).thisGameObject.name);
                Assert.Equal("EnemyUnit9", Object.FindObjectOfType<TutorialArrow>().parentObjectName);
                Seeded.Tap("EnemyUnit9");
                Assert.Equal("ChooseEnemyFirst", Field("currentTutorialStep").ToString());
                Seeded.RunUntil(() => HostScreen.Print().Contains("(TalkController)"));
                Talk();     // DUNGEON_3
                // The second enemy tap only takes effect once the step reaches WaitEnemyFirst,
                // after the DUNGEON_3 talk.
                Seeded.RunUntil(() => Field("currentTutorialStep").ToString() == "WaitEnemyFirst");
                Seeded.Tap("EnemyUnit9");
                Assert.Equal("FirstSingleBattle", Field("currentTutorialStep").ToString());
                Seeded.RunUntil(() => HostScreen.Print().Contains("[ViewReplay]"), 60);
                Seeded.Tap("Cancel");
                Seeded.RunUntil(() => HostScreen.Print().Contains("(TalkController)"));
                Talk();     // DUNGEON_4
                Assert.Equal("EnemyUnit7", Object.FindObjectOfType<TutorialArrow>().parentObjectName);
                Seeded.RunUntil(() => HostScreen.Print().Contains("(TalkController)"));
                Talk();     // DUNGEON_5
                Seeded.RunUntil(() => Field("currentTutorialStep").ToString() == "BeforeChoosePlayerSecond");
                Assert.Equal("PlayerUnit3", Object.FindObjectOfType<TutorialArrow>().parentObjectName);
                Seeded.Tap("PlayerUnit3");
                Assert.Equal("ChoosePlayerSecond", Field("currentTutorialStep").ToString());
                Assert.Equal("EnemyUnit7", Object.FindObjectOfType<TutorialArrow>().parentObjectName);
                Seeded.Tap("EnemyUnit7");
                // The first tap picks the enemy; the second tap on the same enemy is the leader's
                // attack, which starts the group battle.
                Seeded.Tap("EnemyUnit7");       // the leader's attack: a group battle
                Assert.Equal("StartGroupBattle", Field("currentTutorialStep").ToString());
                Seeded.RunUntil(() => HostScreen.Print().Contains("(TalkController)"));
                Talk();     // DUNGEON_6
                // the group battle window: only Fight, highlighted
                var window = HostScreen.Print();
                Assert.DoesNotContain("[FormationChange]", window);
                Assert.DoesNotContain("[JointSkillChange]", window);
                // The Fight button carries the tutorial highlight child, and it is the only battle
                // option shown.
                Assert.True(BattleSetup.Instance.battleButton.transform.Find("TutorialFightChild").gameObject.activeSelf);
                Seeded.Tap("Fight");
                Seeded.RunUntil(() => HostScreen.Print().Contains("(CationBattleReplayEndController)"), 120);
                Seeded.Tap("Back");
                Talk();     // DUNGEON_7
                // the two groups fought it out: the stage is won
                Seeded.RunUntil(() => HostScreen.Print().Contains("(ShrineStageClear)"), 60);
                // The enemy units in slots 6 to 8 all end at zero hp, which is what wins the
                // stage.
                Assert.All(p.dungeon.du.Skip(6).Take(3), u => Assert.Equal(0, u.hp));
                Seeded.Tap("StartTurnTap");
                Seeded.RunUntil(() => HostScreen.Print().Contains("(ShrineStageStart)"), 60);
                Assert.Equal((int)TutorialState.IN_DUNGEON_2, p.gd.slf.ppt);

                // quit and start again: the dungeon's second stage resumes, where the player plays freely
                StartAgain(server, GameScene.ShrineBattle);
                Assert.True(ShrineBattle.Instance.isFreeTutorialMode);
                Assert.Equal(2, ShrineBattle.Instance.nStageNum);
                Seeded.Tap("StartStageTap");
                Seeded.RunUntil(() => HostScreen.Print().Contains("猫神様を浄化するにゃ。"), 60);
                Talk();     // DUNGEON_8
                Seeded.RunUntil(() => Field("currState").ToString() == "PlayerTurn", 30);
                Seeded.Tap("PlayerUnit1");
                Seeded.Tap("MapTile17");
                // The level is taken before the clear, and the result screen is expected to show
                // this same value.
                var level = p.gd.slf.lv.ToString();
                // Clears bit (dungeon id − 1) of the first clear-flag word. For a dungeon id of n,
                // that is bit n−1, so the server treats this win as the first clear and shows its
                // reward popup.
                p.gd.pr.cf[0] &= ~(1u << (GameDefine.TUTORIAL_DUNGEON_ID - 1));     // not cleared before: its first clear's reward shows
                Seeded.Tap("MapTile17");        // the god beside it is purified: the stage is won
                Seeded.RunUntil(() => HostScreen.Print().Contains("(ShrineStageClear)"), 30);
                // the win is recorded with the purification: a start from here goes on to Home, not back into the won stage
                Assert.Null(p.dungeon);
                Assert.Equal((int)TutorialState.DUNGEON_CLEARED, p.gd.slf.ppt);
                Seeded.Tap("StartTurnTap");
                Seeded.RunUntil(() => HostScreen.Print().Contains("(TalkController)"), 60);
                Talk();     // DUNGEON_9
                Seeded.RunUntil(() => Seeded.SceneIs(GameScene.DaimyoResult));
                Seeded.RunUntil(() => HostScreen.Print().Contains("(RewardPopupController)"), 30);
                Seeded.Tap("Close");        // the first clear's reward
                var result = Object.FindObjectOfType<CationDaimyoResultController>();
                Seeded.RunUntil(() => result.winResult.activeSelf, 30);
                Assert.Equal(level, result.playerLevelValue.text);
                Assert.Contains("はじめての神社", HostScreen.Print());
                Seeded.Tap("Back");
                Talk();     // RESULTS, then Home (its ending: the test below)
                Seeded.RunUntil(() => Seeded.SceneIs(GameScene.CationHome), 30);
                Assert.True(Seeded.SceneIs(GameScene.CationHome), HostScreen.Print());
            }
            finally { server.Stop(); }
        }

        [Fact]
        public void AfterTheDungeonTheEndingTalkFinishesTheTutorialAndHomeExplainsItselfOnce()
        {
            var server = Net.Start();
            try
            {
                // With no guide flags set, Home's first-visit guide is due once the tutorial ends.
                server.FindPlayer(100001).gd.slf.tut_f = 0;     // no guide seen yet
                var p = At(server, TutorialState.DUNGEON_CLEARED);
                Talk();     // ENDING
                // The test waits for both ppt 99 and the Home scene, because the talk's end saves
                // the state and changes the scene separately.
                Seeded.RunUntil(() => p.gd.slf.ppt == 99 && Seeded.SceneIs(GameScene.CationHome));
                Assert.Equal(99, p.gd.slf.ppt);
                Assert.True(GameData.Instance.playerData.isTutorialComplete());
                Assert.True(Seeded.SceneIs(GameScene.CationHome), HostScreen.Print());
                // then Home explains itself once
                Seeded.RunUntil(() => HostScreen.Print().Contains("ここがお家にゃ。"));
                Assert.Contains("ここがお家にゃ。", HostScreen.Print());
                Talk();     // FIRST_HOME
                Seeded.RunUntil(() => p.gd.slf.tut_f != 0);
                // Since tut_f started at zero, only the HOME bit, bit (HOME − 1), may be set after
                // the guide.
                Assert.Equal(1u << ((int)TutorialFirstView.HOME - 1), p.gd.slf.tut_f);
                Seeded.Open(ref server, GameScene.CationHome);
                // A condition that never holds makes RunUntil run for its whole limit, giving any
                // guide time to appear before the check.
                Seeded.RunUntil(() => false, 3);
                Assert.Null(Object.FindObjectOfType<TalkController>());
            }
            finally { server.Stop(); }
        }

        [Fact]
        public void TheTrainingGuideShowsOnTheFirstVisitOnly()
        {
            var server = new GameServer.Server(GameServer.Server.DefaultDataDir);
            server.Start(0);
            try
            {
                var p = server.FindPlayer(100001);
                // Only the training guide's bit is cleared; the other guide flags keep their
                // seeded values.
                uint bit = 1u << ((int)TutorialFirstView.TRAINING_MAIN - 1);
                p.gd.slf.tut_f &= ~bit;
                Seeded.Open(ref server, GameScene.CardMenu);
                Seeded.Tap("Button_Training", GameScene.TrainingSelectTargetCard);
                Assert.Contains("(TalkController)", HostScreen.Print());
                Talk();     // FIRST_TRAINING_1: on to the training screen
                Seeded.RunUntil(() => Seeded.SceneIs(GameScene.TrainingMain));
                Talk();     // FIRST_TRAINING_2
                Seeded.RunUntil(() => (p.gd.slf.tut_f & bit) != 0);
                Assert.NotEqual(0u, p.gd.slf.tut_f & bit);
                // The old messages are cleared so that the check below sees only what the
                // auto-select tap logs.
                lock (Debug.Messages) Debug.Messages.Clear();
                Seeded.Tap("AutoSelectConfirm");        // the guide left no target card: auto select picks nothing
                lock (Debug.Messages) Assert.DoesNotContain(Debug.Messages, m => m.StartsWith("Exception"));
                // The guide left no target card chosen, so auto select added no material cards.
                Assert.Empty(GameWorkData.Instance.listTrainingMaterialCardUniqueId);
                Seeded.Tap("Back");
                // The next Open must wait for the scene change from Back to finish before the card
                // menu is opened again.
                Seeded.RunUntil(() => !CationGameController.Instance.isChangingScene);
                Seeded.Open(ref server, GameScene.CardMenu);
                Seeded.Tap("Button_Training", GameScene.TrainingSelectTargetCard);
                // The bit saved on the first visit keeps the guide from opening on this second
                // visit.
                Assert.DoesNotContain("(TalkController)", HostScreen.Print());
            }
            finally { server.Stop(); }
        }
    }
}
