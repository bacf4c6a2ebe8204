using System.Collections;
using System.Text;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The rules battle replays rest on (P1).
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
            EngineHost.RunUntil(() => read != null, 60);
            Assert.Equal(json, Encoding.UTF8.GetString(read));
        }

        static IEnumerator Read(uint index, System.Action<byte[]> done)
        {
            var process = new AsyncProcess(new AsyncProcess_ReadData(new AsyncProcess_BaseClass.DataType.Replay(AsyncProcess_BaseClass.DataType.Replay.LocalIndex2ID(index))));
            yield return process.WaitEnd();
            done((process.GetResult(0) as AsyncProcess_ResultData_ReadData).data ?? new byte[0]);
        }
    }
}
