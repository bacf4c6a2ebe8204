using System.Collections;
using System.Text;
using UnityEngine;
using Xunit;
using static Game.Tests.Seeded;
using GameScene = CationGameController.GameScene;

namespace Game.Tests
{
    // Battle replays: the rules they rest on and the turn buttons; the mock battle and its result screen.
    public class ReplayTests
    {
        // A replay kept with CationBattleReplayFactory.Add reads back the same through AsyncProcess_ReadData (the replay scene's
        // read), and keeping the same report again overwrites its slot instead of taking another.
        [Fact]
        public void AReplayKeptInALocalFileReadsBackTheSame()
        {
            Game.Boot();
            const string json = "{\"result\":1,\"total_turn\":0,\"turns\":[]}";
            CationBattleReplayFactory.InitReplayData(json);
            var header = new CationBattleReplayFactory.Header { reportID = 7, dateString = "2026-12-10 20:00:00" };
            Assert.True(CationBattleReplayFactory.Add(header, out uint index));
            Assert.True(CationBattleReplayFactory.Add(new CationBattleReplayFactory.Header { reportID = 7, dateString = header.dateString }, out uint again));
            Assert.Equal(index, again);
            Assert.Single(CationBattleReplayFactory.localHeaders);

            byte[] read = null;
            CationGameController.Instance.StartCoroutine(Read(index, b => read = b));
            RunUntil(() => read != null);                       // the file is read on a thread: wait by time, not by frames
            Assert.Equal(json, Encoding.UTF8.GetString(read));
        }

        // The replay's turn buttons: Turn_3 plays turns 1 and 2 at once and goes on from turn 3; Prev goes back a turn, Next
        // on one, Skip to the end. The camera follows the fight from the first turn (before any jump).
        [Fact]
        public void TheTurnJumpLandsOnTheAskedTurn()
        {
            GameServer.Server server = null;
            try
            {
                Open(ref server, GameScene.CationHome);
                var replays = (System.Collections.Generic.Dictionary<uint, (string dt, string json)>)typeof(GameServer.Server)
                    .GetField("replays", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(server);
                var turns = new System.Collections.Generic.List<object>();     // skill 4 is cast before it strikes: a jump shows before the strike
                for (int t = 1; t <= 4; t++)
                    turns.Add(new { turn = t, scenes = new[] { new { scene = t, active = 1, partner = 0, skill = 4, x = 0, y = 0, dot = 0, charge = 0, state = 0, extra = 0,
                        targets = new[] { new { id = 6, damage = 10, effect = 0, dot = 0 } } } } });
                var stat = new { cat = 1, maxhealth = 100, atk = 0, def = 0, spd = 0, vir = 0, stg = 0 };
                replays[99] = ("2026-12-10 22:00:00", Newtonsoft.Json.JsonConvert.SerializeObject(new { result = 1, weather = 0, land_type = 1, player_side = 1,
                    player_formation = 1, opponent_formation = 1, player_leader = 1, opponent_leader = 1, player_healths = new[] { 100 }, opponent_healths = new[] { 100 },
                    stats = new[] { stat, null, null, null, null, stat }, total_turn = 4, turns }));
                CationBattleReplayFactory.latestHeader = new CationBattleReplayFactory.Header { reportID = 99, dateString = "2026-12-10 22:00:00" };
                PlayerPrefs.SetInt("ps", (int)GameScene.CationHome);
                CationBattleReplayController.replayState = 0;
                CationGameController.Instance.ChangeScene(GameScene.BattleReplay);
                Assert.True(EngineHost.RunUntil(() => CationBattleReplayController.replayState == 1, 3000), HostScreen.Print());     // turn 1 plays
                var turn = CationBattleReplayController.Instance.turnNum.text;
                Assert.Equal("1", turn.text);
                var cam = CationBattleReplayController.Instance.fakeCam.transform;
                Assert.True(EngineHost.RunUntil(() => cam.localPosition.y > 0, 30));     // the camera moves to the fight from the start

                Assert.True(HostInput.Tap("Turn_3"));
                EngineHost.RunUntil(() => turn.text == "3", 30);
                Assert.Equal("3", turn.text);
                Assert.Equal(80, CationBattleReplayFactory.healths[5]);      // turns 1 and 2 took their 10 each at once
                Assert.True(HostInput.Tap("Prev"));
                EngineHost.RunUntil(() => turn.text == "2", 30);
                Assert.Equal("2", turn.text);
                Assert.Equal(90, CationBattleReplayFactory.healths[5]);
                Assert.True(HostInput.Tap("Next"));
                EngineHost.RunUntil(() => turn.text == "3", 30);
                Assert.Equal("3", turn.text);
                Assert.True(HostInput.Tap("Skip"));                              // Skip plays every turn at once and shows the end
                EngineHost.RunUntil(() => CationBattleReplayController.replayEndCon != null, 30);
                Assert.Equal("4", turn.text);
                Assert.Equal(60, CationBattleReplayFactory.healths[5]);
                Assert.Contains("(CationBattleReplayEndController)", HostScreen.Print());
            }
            finally { server?.Stop(); }
        }

        // A mock battle from the event hub: the confirm window and the setup show the rating and wins, the fight plays its
        // replay (both teams, turn by turn; the end window names the ten units with their HP change), and the result screen
        // counts the rating from before to after and shows the wins; Back leads to the event hub.
        [Fact]
        public void AMockBattleShowsItsResultWithTheRatingAndWinsBeforeAndAfter()
        {
            GameServer.Server server = null;
            try
            {
                Open(ref server, GameScene.EventMain);
                string screen = Tap("eventBannerCanvasZenkoku");                 // the confirm window shows the rating and wins
                Assert.Contains("(MockBattleYesNoController)", screen);
                Assert.Contains("\"1500\"", screen);
                screen = Tap("Decide", GameScene.DaimyoPrep);
                Assert.Single(screen.Split('\n'), l => l.Trim() == "[Battle]");      // the mock's own, no wrestle ones
                Assert.Contains("\"Kageyama\"", screen);
                Assert.Contains("\"1500\"", screen);
                Tap("Battle");
                RunUntil(() => HostScreen.Print().Contains("CationBattleReplayEndController"));
                var replay = CationBattleReplayFactory.cbrd;
                Assert.True(replay.total_turn > 0 && replay.turns[0].scenes.Count > 0);
                Assert.Equal(1, (int)replay.result);                                // the fight won: the rating below follows it
                var rows = Object.FindObjectOfType<CationBattleReplayEndController>().unitResults;
                Assert.Equal(10, rows.Length);
                Assert.All(rows, r => Assert.True(r.gameObject.activeSelf && r.unitName.text.Length > 0, r.name));
                Assert.Contains(rows, r => r.healthDiff[0].activeSelf && r.healthDiffText[0].text != "0");
                Tap("Back", GameScene.CationBattleResult);
                var result = Object.FindObjectOfType<CationBattleResultController>();
                var done = typeof(CationBattleResultController).GetField("finishAnim", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
                RunUntil(() => (bool)done.GetValue(result));
                Assert.True(result.winResult.activeSelf);
                Assert.Equal("1516", result.bottom3Value.text);                   // the rating after, counted up from 1500
                Assert.Equal(string.Format(LocalizationManager.GetValue("MSG_GENERAL_PLUS_AMOUNT"), 16), result.bottom3AddValue.text);
                Assert.Equal("1", result.bottom1Value.text);                      // the wins after
                Assert.Equal(1516, server.FindPlayer(100001).mock.mmr);
                Tap("Back", GameScene.EventMain);
            }
            finally { server?.Stop(); }
        }

        // A team of fewer than two cards (the third, empty) cannot start a mock battle: Battle does nothing.
        [Fact]
        public void AnEmptyTeamCannotStartAMockBattle()
        {
            GameServer.Server server = null;
            try
            {
                Open(ref server, GameScene.EventMain);
                Tap("eventBannerCanvasZenkoku");
                Tap("Decide", GameScene.DaimyoPrep);
                Tap("nextDeck");
                Assert.Contains("\"第3部隊\"", Tap("nextDeck"));
                Tap("Battle");
                EngineHost.RunFrames(300);
                Assert.True(SceneIs(GameScene.DaimyoPrep), HostScreen.Print());
                Assert.Equal(1500, server.FindPlayer(100001).mock.mmr);             // no fight was sent
            }
            finally { server?.Stop(); }
        }

        static IEnumerator Read(uint index, System.Action<byte[]> done)
        {
            var process = new AsyncProcess(new AsyncProcess_ReadData(new AsyncProcess_BaseClass.DataType.Replay(AsyncProcess_BaseClass.DataType.Replay.LocalIndex2ID(index))));
            yield return process.WaitEnd();
            done((process.GetResult(0) as AsyncProcess_ResultData_ReadData).data ?? new byte[0]);
        }
    }
}
