/*
 * Gives the network tests a game booted to Title that talks to a GameServer.Server running in this
 * process. Net.Start starts the server, boots the game and points NetConf's API, data and bundle
 * URLs at the server's port, and each test stops that server in finally. Net.Run waits for an
 * AsyncProcess, or for a caller's own condition, within a limit of 3000. TitleTap taps the title
 * and waits until the scene has left both GameDataLoad and Title. The tests cover a login round
 * trip, a server error shown in a dialog, retries against a stopped server, and a new player's
 * full title tap.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    // The game booted to Title and pointed at a server stand-in started in this process on a free port.
    public static class Net
    {
        public static GameServer.Server Start()
        {
            var server = new GameServer.Server(GameServer.Server.DefaultDataDir);
            // The port is given as 0, and PointAt later reads the port in use from server.Port.
            server.Start(0);
            // PointAt runs after Boot, so its URLs are the last ones written into NetConf before
            // any request of the test.
            Game.Boot();
            PointAt(server);
            return server;
        }

        // Points the game at this test's server (what its ReleaseServer.txt would name).
        public static void PointAt(GameServer.Server server)
        {
            string host = "http://127.0.0.1:" + server.Port;
            NetConf.Instance.SetURL(host + "/");
            NetConf.Instance.SetDataURL(host);
            NetConf.Instance.SetBundleURL(host + "/bundle");
        }

        // Runs one AsyncProcess as the game's callers do (yield return p.WaitEnd()) until it ends.
        public static AsyncProcess Run(AsyncProcess p, Func<bool> until = null)
        {
            p.WaitEnd();
            // By default the wait ends when the process is done. A caller can pass another
            // condition, such as a dialog appearing, to stop while the process is still pending.
            // Passing the limit without the condition fails the test.
            Assert.True(EngineHost.RunUntil(until ?? (() => p.isDone), 3000), "the request did not end");
            return p;
        }

        // The title tap's way in: login, terms, 02.bin, GetData_All, then the scene the tutorial state routes to.
        public static void TitleTap()
        {
            Assert.True(HostInput.Tap("Tap"));
            // The result of this wait is not asserted, so a timeout surfaces in the caller's own
            // check of the scene.
            EngineHost.RunUntil(() => SceneManager.GetActiveScene().name != "GameDataLoad" && SceneManager.GetActiveScene().name != "Title", 3000);
            // Lets the landing scene finish its pending work before the caller inspects the screen
            // or the state.
            HostScreen.RunUntilIdle();
        }
    }

    public class NetworkTests
    {
        [Fact]
        public void ARequestAndItsAnswerTravelThroughTheTransportToTheServer()
        {
            var server = Net.Start();
            try
            {
                // A login request built with the flag true, sent through the same
                // AsyncProcess_Network transport the game uses.
                var p = Net.Run(new AsyncProcess(new AsyncProcess_Network<NetworkSendData_CationLogin, NetworkReceiveData_CationLogin>(
                    new NetworkSendData_CationLogin(true))));

                Assert.True(p.isSuccess);
                // The server's player record is found by the session the client published. Single
                // also fails if no record, or more than one record, holds that session.
                var player = server.Players.Single(x => x.publish.Contains(NetConf.PublishSession));
                Assert.Equal(player.id.ToString(), (p.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_CationLogin>).recieveData.player_id);
                // the answer's common part is applied: the master data's path and CRC
                Assert.Equal(server.Master.DataPath, NetConf.DataPath);
                Assert.Equal(server.Master.Crc, NetConf.DataCRC_Data);
            }
            finally { server.Stop(); }
        }

        [Fact]
        public void AServerErrorComesBackAsTheErrorCodeWithTheServersMessageInADialog()
        {
            var server = Net.Start();
            try
            {
                // Stores a session id the server does not hold, so GetData_All gets an error
                // answer carrying SessionEndedMessage, as the asserts below expect.
                NetConf.Instance.SaveSessionID("ended");
                var p = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_GetData_All, NetworkRecieveData_GetData>(new NetworkSendData_GetData_All()));
                // Waits only until the dialog shows the server's message. At that point the
                // process is still waiting on the dialog and has not ended.
                Net.Run(p, () => HostScreen.Print().Contains(GameServer.Server.SessionEndedMessage[0]));
                HostScreen.RunUntilIdle();

                Assert.True(HostInput.Tap("Close"));
                // Closing the dialog lets the process end, so it is run again until isDone.
                Net.Run(p);
                Assert.False(p.isSuccess);
                // A server-side error comes back as SYSTEM_ERROR rather than NETWORK_ERROR, and
                // the server's own text becomes the message.
                Assert.Equal((int)E_ERROR.SYSTEM_ERROR, p.m_nErrorCode);
                Assert.Equal(GameServer.Server.SessionEndedMessage[0], p.m_szErrorMessage);
            }
            finally { server.Stop(); }
        }

        [Fact]
        public void AnUnreachableServerIsTriedAgainAutoRetryTimesThenTheRequestFails()
        {
            var server = Net.Start();
            // Stopping the server right after starting it leaves NetConf pointing at a port with
            // no listener, so every attempt fails in the transport.
            server.Stop();
            // Clears the shared log under its lock, so only this test's attempts are counted
            // below.
            lock (Debug.Messages) Debug.Messages.Clear();
            var p = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_CationLogin, NetworkReceiveData_CationLogin>(new NetworkSendData_CationLogin(true)));
            // Two automatic retries mean three sends in all, the first try plus two more, which is
            // the count of three logged errors checked below.
            p.m_nAutoRetry = 2;
            // With no error dialog shown, the failure needs no tap and Run can reach isDone on its
            // own.
            p.m_isAutoDispErrorMessage = false;
            Net.Run(p);

            Assert.False(p.isSuccess);
            Assert.Equal((int)E_ERROR.NETWORK_ERROR, p.m_nErrorCode);
            lock (Debug.Messages) Assert.Equal(3, Debug.Messages.Count(m => m.Contains("AsyncProcess_Network E_PROTOCOL_CATION_LOGIN error")));
        }

        [Fact]
        public void TheTitleTapLogsANewPlayerInAndLandsOnStory()
        {
            var server = Net.Start();
            try
            {
                ClientSettingData.Instance.nLicenseAgreeID = 1;   // terms agreed
                Net.TitleTap();

                Assert.Equal("Story", SceneManager.GetActiveScene().name);
                var player = server.Players.Single(x => x.publish.Contains(NetConf.PublishSession));
                Assert.Equal(player.id.ToString(), NetConf.PlayerID);
                // A new player is still at TutorialState.INIT, which is the state the title tap
                // routes to Story.
                Assert.Equal(TutorialState.INIT, GameData.Instance.playerData.getTutorialState());
                Assert.True(CationGameController.Instance.isLogin);
            }
            finally { server.Stop(); }
        }
    }
}
