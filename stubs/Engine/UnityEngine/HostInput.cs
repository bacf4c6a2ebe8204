// Engine stand-in host API (not Unity's): a player's taps, holds, drags, typing and keys, each reaching the handler
// a finger would (the pointer handlers of the object under the finger, else touches at an object the game's input
// plane hit-tests, Android's back button as Escape, the Home button sending the game to the background and back).
using System;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static class HostInput
    {
        public static float HoldSeconds = 1.5f;
        // The game is in the background (the device's Home button was pressed; pressed again, the game comes back).
        public static bool InBackground { get; private set; }

        static HostInput() { EngineHost.OnReset += () => InBackground = false; }

        // The topmost active object of that name that takes a pointer.
        static GameObject Target(string name)
        {
            var all = HostScreen.FindAll(name);
            for (int i = all.Count - 1; i >= 0; i--)
                if ((ExecuteEvents.GetEventHandler<IPointerDownHandler>(all[i]) != null
                    || ExecuteEvents.GetEventHandler<IPointerUpHandler>(all[i]) != null) && !TouchOnly(all[i])) return all[i];
            return null;
        }

        // An object the input plane hit-tests whose only pointer handlers are blanks added when a script asked for them
        // (MouseCollider.Start asks for a KTUIButton): a finger on it is a touch.
        static bool TouchOnly(GameObject go)
        {
            if (!HasCollider(go)) return false;
            foreach (var c in go.m_components)
                if ((c is IPointerDownHandler || c is IPointerUpHandler) && !c.m_destroyed && !c.m_asked) return false;
            return true;
        }

        static bool HasCollider(GameObject go)
        {
            foreach (var c in go.m_components)
                if (!c.m_destroyed && c.GetType().Name == "MouseCollider") return true;
            return false;
        }

        // The topmost active object of that name that takes a drag (a swipe area has no pointer handlers).
        static GameObject DragTarget(string name)
        {
            var all = HostScreen.FindAll(name);
            for (int i = all.Count - 1; i >= 0; i--)
                if (ExecuteEvents.GetEventHandler<IDragHandler>(all[i]) != null) return all[i];
            return null;
        }

        // The topmost active object of that name that the game's input plane hit-tests (it holds a MouseCollider: the map
        // and the village). A finger there is a touch at its place on the screen, read through Input.GetTouch.
        static GameObject ColliderTarget(string name)
        {
            var all = HostScreen.FindAll(name);
            for (int i = all.Count - 1; i >= 0; i--)
                if (HasCollider(all[i])) return all[i];
            return null;
        }

        static Camera LayerCamera(GameObject go)
        {
            foreach (var cam in Object.FindObjectsOfType<Camera>())
                if ((cam.cullingMask & (1 << go.layer)) != 0) return cam;
            return null;
        }

        // Where the object is on the screen, through the first camera that shows its layer.
        static Vector2 TouchPoint(GameObject go)
        {
            var cam = LayerCamera(go);
            if (cam == null) return ScreenPoint(go);
            var p = cam.WorldToScreenPoint(go.transform.position);
            return new Vector2(p.x, p.y);
        }

        // One finger: down at the object, then held or moved by (dx, dy) pixels over the frames, then up.
        static bool Finger(string name, int frames, float dx, float dy)
        {
            var go = ColliderTarget(name);
            if (go == null) return false;
            var at = TouchPoint(go);
            Input.SetTouches(new Touch { position = at, phase = TouchPhase.Began });
            EngineHost.Step();
            for (int i = 1; i <= frames; i++)
            {
                var d = new Vector2(dx / frames, dy / frames);
                at += d;
                Input.SetTouches(new Touch { position = at, deltaPosition = d, phase = dx == 0 && dy == 0 ? TouchPhase.Stationary : TouchPhase.Moved });
                EngineHost.Step();
            }
            Input.SetTouches(new Touch { position = at, phase = TouchPhase.Ended });
            EngineHost.Step();
            Input.SetTouches();
            return true;
        }

        static PointerEventData Pointer(GameObject go)
        {
            var p = new PointerEventData(EventSystem.current);
            p.position = p.pressPosition = ScreenPoint(go);
            p.pointerPress = go;
            // a sprite under no canvas is hit in the world, as a physics raycaster reports it: at its place, with its camera
            if (go.GetComponentRaw(typeof(SpriteRenderer)) != null && !UnderCanvas(go.transform) && (p.pressEventCamera = LayerCamera(go)) != null)
                p.position = p.pressPosition = TouchPoint(go);
            return p;
        }

        static bool UnderCanvas(Transform t)
        {
            for (; t != null; t = t.parent) if (t.gameObject.GetComponentRaw(typeof(Canvas)) != null) return true;
            return false;
        }

        static Vector2 ScreenPoint(GameObject go) => new Vector2(Screen.width / 2f, Screen.height / 2f);

        static bool Press(string name, float seconds)
        {
            var go = Target(name);
            if (go == null) return Finger(name, Math.Max(0, Mathf.CeilToInt(seconds / EngineHost.FrameStep) - 1), 0, 0);
            var p = Pointer(go);
            ExecuteEvents.ExecuteHierarchy(go, p, ExecuteEvents.pointerEnterHandler);
            ExecuteEvents.ExecuteHierarchy(go, p, ExecuteEvents.pointerDownHandler);
            EngineHost.RunFrames(Math.Max(1, Mathf.CeilToInt(seconds / EngineHost.FrameStep)));
            if (go == null) return true;
            ExecuteEvents.ExecuteHierarchy(go, p, ExecuteEvents.pointerUpHandler);
            if (go != null) ExecuteEvents.ExecuteHierarchy(go, p, ExecuteEvents.pointerExitHandler);
            return true;
        }

        public static bool Tap(string name) => Press(name, EngineHost.FrameStep);
        public static bool Hold(string name) => Press(name, HoldSeconds);

        public static bool Drag(string name, float dx, float dy)
        {
            var go = Target(name) ?? DragTarget(name);
            if (go == null) return Finger(name, 10, dx, dy);
            var p = Pointer(go);
            ExecuteEvents.ExecuteHierarchy(go, p, ExecuteEvents.pointerDownHandler);
            ExecuteEvents.ExecuteHierarchy(go, p, ExecuteEvents.initializePotentialDrag);
            const int steps = 10;
            p.delta = new Vector2(dx / steps, dy / steps);     // a drag begins with the finger's first move
            ExecuteEvents.ExecuteHierarchy(go, p, ExecuteEvents.beginDragHandler);
            p.dragging = true;                                  // from here on the release ends a drag, not a tap
            for (int i = 0; i < steps && go != null; i++)
            {
                p.delta = new Vector2(dx / steps, dy / steps);
                p.position += p.delta;
                ExecuteEvents.ExecuteHierarchy(go, p, ExecuteEvents.dragHandler);
                EngineHost.Step();
            }
            if (go != null) ExecuteEvents.ExecuteHierarchy(go, p, ExecuteEvents.endDragHandler);
            if (go != null) ExecuteEvents.ExecuteHierarchy(go, p, ExecuteEvents.pointerUpHandler);
            return true;
        }

        public static bool Type(string name, string text)
        {
            foreach (var go in HostScreen.FindAll(name))
            {
                if (go.GetComponentRaw(typeof(TMPro.TMP_InputField)) is TMPro.TMP_InputField t) { t.HostType(text); return true; }
                if (go.GetComponentRaw(typeof(UI.InputField)) is UI.InputField f) { f.HostType(text); return true; }
                if (go.GetComponentRaw(typeof(TMPro.TMP_Dropdown)) is TMPro.TMP_Dropdown d && d.options.FindIndex(o => o.text == text) is int i && i >= 0) { d.value = i; return true; }
            }
            if (TouchScreenKeyboard.visible) { TouchScreenKeyboard.last.text = text; TouchScreenKeyboard.last.done = true; return true; }
            return false;
        }

        public static bool Key(string name)
        {
            if (name == "Home") { InBackground = !InBackground; EngineHost.SendToAll("OnApplicationPause", InBackground); return true; }
            if (!Enum.TryParse(name, true, out KeyCode k)) return false;
            Input.PressKey(k);
            return true;
        }
    }
}
