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
            Net.PointAt(server);
            server.FindPlayer(100001).publish.Add(NetConf.PublishSession);
            ClientSettingData.Instance.nLicenseAgreeID = 1;
            CationGameController.Instance.loadingInfo = new CationGameController.LoadingInfo.InitGameData(first, true);
            CationGameController.Instance.ChangeScene(GameScene.GameDataLoad);
            RunUntil(() => SceneIs(first));
            Assert.True(SceneIs(first), HostScreen.Print());
        }

        // The debug start (__DebugSceneExecuter) on the seeded player's install, which logs in and loads the data before the scene.
        public static void DebugStart(ref GameServer.Server server, GameScene scene, string save = null)
        {
            if (server == null) server = NewServer();
            Game.Reset();
            EngineHost.ResourcesRoot = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources");
            EngineHost.SaveFolder = save ?? System.IO.Directory.CreateTempSubdirectory("cation-test-").FullName;
            NetConf.Instance.Init();
            Net.PointAt(server);
            server.FindPlayer(100001).publish.Add(NetConf.PublishSession);
            Player.Program.Boot(EngineHost.ResourcesRoot, EngineHost.SaveFolder, scene.ToString());
            Game.PastFirstStart();
            RunUntil(() => { HostInput.Tap("Agree"); return SceneIs(scene); });    // the terms, on the install's first start
            Assert.True(SceneIs(scene), HostScreen.Print());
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
