// Engine stand-in host API (not Unity's): the screen as text, and running the frame loop until the game is idle.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static class HostScreen
    {
        // The start program says which components are open dialogs (the game's window classes).
        public static Func<Component, bool> IsDialog = c => false;
        // The start program says what a game component shows that the engine cannot know (e.g. a toggle button's state), or null.
        public static Func<Component, string> DescribeGame = c => null;
        public static int IdleFrames = 60, MaxFrames = 3000;

        static readonly System.Text.RegularExpressions.Regex Clock = new System.Text.RegularExpressions.Regex(@"\b\d+:\d\d\b");

        // Runs frames until no request is in flight and the screen has not changed for IdleFrames frames.
        public static void RunUntilIdle()
        {
            string last = null;
            int same = 0;
            for (int i = 0; i < MaxFrames; i++)
            {
                EngineHost.Step();
                string now = Clock.Replace(Print(), "#:##");   // a running countdown (m:ss) alone is no change
                same = now == last && WWW.s_inFlight == 0 && !SceneRegistry.HasPending ? same + 1 : 0;
                last = now;
                if (same >= IdleFrames) return;
            }
        }

        // What a player would see: each active object that shows text (with its text), each that takes a tap
        // ([name]), open dialogs and web views, in hierarchy order; then what the game left with the device.
        public static string Print()
        {
            var sb = new StringBuilder();
            var active = SceneManagement.SceneManager.GetActiveScene();
            sb.Append("== ").Append(active.name).Append('\n');
            foreach (var go in EngineHost.s_objects.ToArray())
                if (!go.m_destroyed && go.transform.m_parent == null && go.IsInScene) Walk(go, sb, 0);
            if (Application.OpenedURLs.Count > 0) sb.Append("browser: ").Append(Application.OpenedURLs[Application.OpenedURLs.Count - 1]).Append('\n');
            // what the device holds from the game: booked notifications, push tags, what was tracked
            if (HostInput.InBackground) sb.Append("(in the background: key Home comes back)\n");
            foreach (var n in AndroidJavaObject.Notifications)
                sb.Append("notification ").Append(n.Key).Append(" at ").Append(DateTimeOffset.FromUnixTimeMilliseconds(n.Value.time).LocalDateTime.ToString("yyyy/MM/dd HH:mm:ss"))
                    .Append(": \"").Append(n.Value.title).Append("\" / \"").Append(n.Value.text).Append("\"\n");
            if (OneSignal.SentTags.Count > 0) sb.Append("push tags: ").Append(string.Join(", ", OneSignal.SentTags.Select(t => t.Key + "=" + t.Value))).Append('\n');
            var tracked = Galtavex.Fox.TrackedEvents.Select(e => e.eventName).Prepend(Galtavex.Fox.InstallTracked ? "install" : null).Where(e => e != null);
            if (tracked.Any()) sb.Append("tracked: ").Append(string.Join(", ", tracked)).Append('\n');
            return sb.ToString();
        }

        static void Walk(GameObject go, StringBuilder sb, int depth)
        {
            if (go.m_destroyed || !go.m_activeSelf) return;
            string last = null;
            foreach (var c in go.m_components)
            {
                if (c.m_destroyed || c is Behaviour b && !b.enabled) continue;
                string line = Describe(go, c);
                if (line != null && line != last) sb.Append(' ', depth * 2).Append(line).Append('\n');
                last = line ?? last;
            }
            foreach (var ch in go.transform.m_children.ToArray()) Walk(ch.m_go, sb, Math.Min(depth + 1, 8));
        }

        static string Describe(GameObject go, Component c)
        {
            string game = DescribeGame(c);
            if (game != null) return game;
            switch (c)
            {
                case TMPro.TMP_InputField f: return "[" + go.name + "] input: " + f.text;
                case UI.InputField f: return "[" + go.name + "] input: " + f.text;
                case TMPro.TMP_Text t: return string.IsNullOrEmpty(t.text) ? null : "\"" + t.text.Replace("\n", " / ") + "\"";
                case UI.Text t: return string.IsNullOrEmpty(t.text) ? null : "\"" + t.text.Replace("\n", " / ") + "\"";
                case UI.Slider s: return "[" + go.name + "] slider: " + s.value.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture);
                case TMPro.TMP_Dropdown d: return "[" + go.name + "] dropdown: " + (d.options.Count > 0 ? d.options[d.value].text : "");
            }
            if (IsDialog(c)) return "dialog " + go.name + " (" + c.GetType().Name + ")";
            if (c is global::WebViewObject w && w.Url != null) return "web: " + w.Url;
            if (c is IPointerDownHandler || c is IPointerUpHandler || c is UI.Button)
                return "[" + go.name + "]";
            return null;
        }

        // Active objects with this name, in hierarchy order.
        // "Parent/Name": an object Name below an object Parent (for names a screen holds more than once).
        internal static List<GameObject> FindAll(string name)
        {
            var l = new List<GameObject>();
            int slash = name.LastIndexOf('/');
            string parent = slash > 0 ? name.Substring(0, slash) : null;
            if (slash > 0) name = name.Substring(slash + 1);
            foreach (var go in EngineHost.s_objects.ToArray())
                if (!go.m_destroyed && go.activeInHierarchy && go.name == name && go.IsInScene && (parent == null || Below(go.transform, parent))) l.Add(go);
            return l;
        }

        static bool Below(Transform t, string path)
        {
            int slash = path.LastIndexOf('/');
            string name = slash >= 0 ? path.Substring(slash + 1) : path;
            for (t = t.parent; t != null; t = t.parent)
                if (t.name == name && (slash < 0 || Below(t, path.Substring(0, slash)))) return true;
            return false;
        }
    }
}
