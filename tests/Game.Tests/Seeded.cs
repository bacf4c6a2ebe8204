using System;
using System.Diagnostics;
using UnityEngine;
using Xunit;
using GameScene = CationGameController.GameScene;

namespace Game.Tests
{
    // Steps the area tests share: reaching a scene as the seeded player, tapping, waiting for a scene.
    public static class Seeded
    {
        public static void RunUntil(Func<bool> done, double seconds = 60)
        {
            var w = Stopwatch.StartNew();
            while (!done() && w.Elapsed.TotalSeconds < seconds) { EngineHost.Step(); System.Threading.Thread.Sleep(1); }
            HostScreen.RunUntilIdle();
        }

        public static bool SceneIs(GameScene s) { return CationGameController.Instance.IsSceneNow(s) && !CationGameController.Instance.isChangingScene; }

        // A server stand-in on a free port, for a test to seed before Open.
        public static GameServer.Server NewServer()
        {
            var server = new GameServer.Server(GameServer.Server.DefaultDataDir);
            server.Start(0);
            return server;
        }

        // Logs in as the seeded player (its install's session tied to it) and loads the data on the way to `first`.
        public static void Open(ref GameServer.Server server, GameScene first)
        {
            if (server == null) server = NewServer();
            Game.Boot();
            string url = "http://127.0.0.1:" + server.Port + "/";
            NetConf.Instance.SetURL(url);
            NetConf.Instance.SetDataURL(url);
            NetConf.Instance.SetBundleURL(url + "bundle/");
            server.FindPlayer(100001).publish.Add(NetConf.PublishSession);
            ClientSettingData.Instance.nLicenseAgreeID = 1;
            CationGameController.Instance.loadingInfo = new CationGameController.LoadingInfo.InitGameData(first, true);
            CationGameController.Instance.ChangeScene(GameScene.GameDataLoad);
            RunUntil(() => SceneIs(first));
            Assert.True(SceneIs(first), HostScreen.Print());
        }

        public static string Tap(string name, GameScene? next = null)
        {
            Assert.True(HostInput.Tap(name), "no " + name + " on\n" + HostScreen.Print());
            if (next != null) RunUntil(() => SceneIs(next.Value));
            else HostScreen.RunUntilIdle();
            if (next != null) Assert.True(SceneIs(next.Value), "not on " + next + ":\n" + HostScreen.Print());
            return HostScreen.Print();
        }
    }
}
