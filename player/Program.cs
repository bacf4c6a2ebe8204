// The start program: does Unity's part for a build of the game and nothing more.
// Reads commands from standard input, one a line: tap NAME, hold NAME, drag NAME DX DY, type NAME TEXT, key NAME,
// wait SECONDS, screen, quit (key Home: the device's Home button). Prints the screen when the game is idle.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Player
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            // The device's location, CATION_LOCATION=latitude,longitude in degrees (none: location off).
            var loc = (Environment.GetEnvironmentVariable("CATION_LOCATION") ?? "").Split(',');
            // Only exactly two comma-separated parts turn location on. An unset variable splits
            // into one part. Parsing uses the invariant culture, so "12.5,-3.25" reads the same in
            // every locale. A malformed number throws FormatException.
            if (loc.Length == 2) LocationService.HostSet(float.Parse(loc[0], System.Globalization.CultureInfo.InvariantCulture), float.Parse(loc[1], System.Globalization.CultureInfo.InvariantCulture));
            // CATION_DEBUG_SCENE wins over the first argument. With neither, the game starts at
            // the logo scene.
            Boot(Path.Combine(AppContext.BaseDirectory, "Resources"),
                Environment.GetEnvironmentVariable("CATION_SAVE") ?? Path.Combine(Environment.CurrentDirectory, "save"),
                Environment.GetEnvironmentVariable("CATION_DEBUG_SCENE") ?? (args.Length > 0 ? args[0] : null));
            // The first screen prints once boot has run to idle, before any command.
            Console.WriteLine(HostScreen.Print());
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                // Blank lines and lines starting with # print nothing, not even a screen.
                if (line.Length == 0 || line.StartsWith("#")) continue;
                if (line == "quit") break;
                string r = Command(line);
                if (r != null) Console.WriteLine(r);
                // Checked after the command has run the game to idle, so a quit it caused ends the
                // loop before another screen prints.
                if (Application.QuitRequested) { Console.WriteLine("(the game quit)"); break; }
                Console.WriteLine(HostScreen.Print());
            }
            return 0;
        }

        // Sets the Resources root and the save folder, registers the scene table, loads the first scene and runs until idle.
        // debugScene: a GameScene name to start straight into, as the editor's __DebugSceneExecuter does.
        public static void Boot(string resourcesRoot, string saveFolder, string debugScene = null)
        {
            // CreateDirectory does nothing if the folder already exists.
            Directory.CreateDirectory(saveFolder);
            EngineHost.ResourcesRoot = resourcesRoot;
            EngineHost.SaveFolder = saveFolder;
            Scenes.Register();
            HostScreen.IsDialog = c => c is KTUIWindowBase || c is ZENNEDEXWindowBase;
            // Assigned with =, so handlers from an earlier Boot are dropped. The handlers run in
            // the order added, with Wire first.
            EngineHost.PlaceholderFilled = Scenes.Wire;
            EngineHost.PlaceholderFilled += Prefabs.Fill;
            EngineHost.PlaceholderFilled += HomeScene.Header;
            HostScreen.DescribeGame = Prefabs.Describe;
            EngineHost.PlaceholderFilled += StoryLotteryScenes.Fill;
            EngineHost.PlaceholderFilled += ShrineScene.Fill;
            EngineHost.PlaceholderFilled += InboxScenes.Fill;
            EngineHost.PlaceholderFilled += ShopScenes.Fill;
            EngineHost.PlaceholderFilled += SocialScenes.Fill;
            EngineHost.PlaceholderFilled += CardScenes.Fill;
            EngineHost.PlaceholderFilled += TutorialScenes.Fill;
            EngineHost.PlaceholderFilled += EventScenes.Fill;
            EngineHost.PlaceholderFilled += TrainingScenes.Fill;
            // A window's open and close animations are added by code, never held by scene or prefab data; a window mesh
            // (KTUIDrawWindow) only where a script's field points at one: probing a UI object for one finds none.
            EngineHost.PlaceholderLacks = t => t == typeof(AnimationShow) || t == typeof(AnimationShow2) || t == typeof(AnimationHide)
                || typeof(KTUIDrawWindow).IsAssignableFrom(t);
            // Windows a scene holds for later start closed.
            EngineHost.PlaceholderStartsInactive = t => typeof(KTUIWindowBase).IsAssignableFrom(t) || typeof(ZENNEDEXWindowBase).IsAssignableFrom(t);
            // A debug scene skips the logo scene entirely.
            if (debugScene != null) DebugScenes.Launch(debugScene);
            else SceneManager.LoadScene("KTLogoScene");
            HostScreen.RunUntilIdle();
        }

        // One command; returns an error text, or null. Runs the game until idle afterwards.
        public static string Command(string line)
        {
            // Split into at most three parts, so type keeps its text's spaces: "type Name a b"
            // gives "Name" and "a b". The line must hold at least one word for w[0].
            string[] w = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            string arg = w.Length > 1 ? w[1] : null;
            bool ok = true;
            switch (w[0])
            {
                case "tap": ok = HostInput.Tap(arg); break;
                case "hold": ok = HostInput.Hold(arg); break;
                case "drag":
                    // Split again without the limit so DX and DY are separate words. Bad numbers
                    // throw FormatException.
                    var d = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                    if (d.Length < 4) return "usage: drag NAME DX DY";
                    ok = HostInput.Drag(d[1], float.Parse(d[2], System.Globalization.CultureInfo.InvariantCulture), float.Parse(d[3], System.Globalization.CultureInfo.InvariantCulture));
                    break;
                case "type": ok = HostInput.Type(arg, w.Length > 2 ? w[2] : ""); break;
                case "key": ok = HostInput.Key(arg); break;
                case "wait":
                    // With no argument it waits one second. The frame count is rounded up: 1
                    // second at a step of 0.02 is 50 frames, 0.01 seconds is 1.
                    float sec = arg == null ? 1f : float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture);
                    EngineHost.RunFrames(Mathf.CeilToInt(sec / EngineHost.FrameStep));
                    break;
                case "screen": break;
                default: return "unknown command: " + w[0];
            }
            // The game runs until idle even when the command found nothing. The error text comes
            // after.
            HostScreen.RunUntilIdle();
            return ok ? null : "nothing to " + w[0] + " named " + arg;
        }
    }
}
