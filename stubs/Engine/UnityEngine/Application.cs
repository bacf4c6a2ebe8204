// Stand-in for Unity's Application, SystemInfo, Screen and Cursor (engine host, not rebuilt): Android device facts; opened URLs are recorded.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13,
        LinuxEditor = 16, WebGLPlayer = 17, PSP2 = 18
    }

    public enum SystemLanguage { Chinese = 6, English = 10, Japanese = 22, Korean = 23, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42 }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        internal static void RaiseLog(string text, LogType type) { logMessageReceived?.Invoke(text, "", type); }

        static Application() { EngineHost.OnReset += () => { OpenedURLs.Clear(); QuitRequested = false; logMessageReceived = null; }; }

        /// <summary>
        /// These are fixed, writable fields, whereas Unity's platform and systemLanguage are
        /// read-only and report the running device.
        /// </summary>
        public static RuntimePlatform platform = RuntimePlatform.Android;
        public static SystemLanguage systemLanguage = SystemLanguage.Japanese;
        public static bool isPlaying => true;
        // the app's files folder (Android: files/), beside PlayerPrefs (shared_prefs) in the save folder
        public static string persistentDataPath => System.IO.Directory.CreateDirectory(System.IO.Path.Combine(EngineHost.SaveFolder ?? System.IO.Path.GetTempPath(), "files")).FullName;
        public static string dataPath => "/data/app/jp.cation/base.apk";

        public static readonly List<string> OpenedURLs = new List<string>();
        /// <summary>
        /// The URL is only recorded, where Unity hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url) { OpenedURLs.Add(url); }
        public static bool QuitRequested;
        public static void Quit() { QuitRequested = true; }
    }

    public static class SystemInfo
    {
        public const string unsupportedIdentifier = "n/a";
        public static string deviceModel => "Stand-in Android device";
        public static string operatingSystem => "Android OS 10 / API-29";
        public static UnityEngine.Rendering.GraphicsDeviceType graphicsDeviceType => UnityEngine.Rendering.GraphicsDeviceType.OpenGLES3;
    }

    public struct Resolution
    {
        public int width, height, refreshRate;
        public override string ToString() { return width + " x " + height + " @ " + refreshRate + "Hz"; }
    }

    public sealed class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed at 1334 by 750 and writable, whereas Unity's Screen.width and height
        /// are read-only and report the display.
        /// </summary>
        public static int width = 1334;
        public static int height = 750;
        public static float dpi = 326f;
        public static int sleepTimeout = SleepTimeout.SystemSetting;
        public static Resolution currentResolution => new Resolution { width = width, height = height, refreshRate = 60 };
    }

    public enum CursorMode { Auto = 0, ForceSoftware = 1 }

    public static class Cursor
    {
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) { }
    }
}
