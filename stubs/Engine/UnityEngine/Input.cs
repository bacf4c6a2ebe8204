// Stand-in for Unity's Input, Touch, KeyCode and TouchScreenKeyboard (engine host, not rebuilt): state the host sets between frames.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
        A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, M = 109,
        N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122,
        Delete = 127, KeypadEnter = 271, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
    }

    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum IMECompositionMode { Auto = 0, On = 1, Off = 2 }

    // Host side: PressKey(k) makes GetKeyDown(k) and anyKeyDown true during the next frame only (the press is
    // consumed by the first Update frame that sees it); SetKey(k, held) holds GetKey(k); SetTouches sets touchCount/GetTouch.
    public static class Input
    {
        static readonly HashSet<KeyCode> pending = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static Touch[] touches = new Touch[0];
        static int downFrame = -1;
        static Input() { EngineHost.OnReset += Clear; }

        public static IMECompositionMode imeCompositionMode { get; set; }
        public static LocationService location { get; } = new LocationService();

        public static void PressKey(KeyCode key) { pending.Add(key); }
        public static void SetKey(KeyCode key, bool isHeld) { if (isHeld) held.Add(key); else held.Remove(key); }
        public static void SetTouches(params Touch[] current) { touches = current ?? new Touch[0]; }
        public static void Clear() { pending.Clear(); down.Clear(); held.Clear(); touches = new Touch[0]; downFrame = -1; TouchScreenKeyboard.last = null; }

        static void Sync()
        {
            int frame = Time.frameCount;
            if (frame == downFrame) return;
            downFrame = frame;
            down.Clear();
            down.UnionWith(pending);
            pending.Clear();
        }

        public static bool GetKeyDown(KeyCode key) { Sync(); return down.Contains(key); }
        public static bool GetKey(KeyCode key) { Sync(); return held.Contains(key) || down.Contains(key); }
        public static bool anyKeyDown { get { Sync(); return down.Count > 0; } }
        public static int touchCount => touches.Length;
        public static Touch GetTouch(int index) { return touches[index]; }
    }

    public enum TouchScreenKeyboardType { Default = 0, ASCIICapable = 1, NumbersAndPunctuation = 2, URL = 3, NumberPad = 4, PhonePad = 5, NamePhonePad = 6, EmailAddress = 7 }

    // The host finishes typing through TouchScreenKeyboard.last: set text, then done (or wasCanceled).
    public class TouchScreenKeyboard
    {
        public static TouchScreenKeyboard last;
        public string text { get; set; }
        public bool active { get; set; }
        public bool done { get; set; }
        public bool wasCanceled { get; set; }
        public TouchScreenKeyboardType type { get; private set; }

        public static bool visible => last != null && last.active && !last.done && !last.wasCanceled;

        /// <summary>
        /// No on-screen keyboard opens here, and the autocorrection, multiline, secure, alert and
        /// placeholder arguments are ignored; Unity shows the device's keyboard. This call only
        /// creates a new keyboard and makes it the one the host completes.
        /// </summary>
        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure, bool alert, string textPlaceholder)
        {
            last = new TouchScreenKeyboard { text = text, type = keyboardType, active = true };
            return last;
        }
    }
}
