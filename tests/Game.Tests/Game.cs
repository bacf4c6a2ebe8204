using System;
using System.IO;
using UnityEngine;

namespace Game.Tests
{
    // Starts the game the way the start program does, in a fresh save folder.
    public static class Game
    {
        public static string Boot()
        {
            EngineHost.Reset();
            string save = Path.Combine(Path.GetTempPath(), "cation-test-" + Guid.NewGuid().ToString("N"));
            Player.Program.Boot(Path.Combine(AppContext.BaseDirectory, "Resources"), save);
            return HostScreen.Print();
        }
    }
}
