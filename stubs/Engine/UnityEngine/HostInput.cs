// Engine stand-in host API (not Unity's): a player's taps, holds, drags, typing and keys, each reaching the handler
// a finger would (the pointer handlers of the object under the finger, Android's back button as Escape).
using System;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static class HostInput
    {
        public static float HoldSeconds = 1.5f;

        // The topmost active object of that name that takes a pointer.
        static GameObject Target(string name)
        {
            var all = HostScreen.FindAll(name);
            for (int i = all.Count - 1; i >= 0; i--)
                if (ExecuteEvents.GetEventHandler<IPointerDownHandler>(all[i]) != null
                    || ExecuteEvents.GetEventHandler<IPointerUpHandler>(all[i]) != null) return all[i];
            return null;
        }

        static PointerEventData Pointer(GameObject go)
        {
            var p = new PointerEventData(EventSystem.current);
            p.position = p.pressPosition = ScreenPoint(go);
            p.pointerPress = go;
            return p;
        }

        static Vector2 ScreenPoint(GameObject go) => new Vector2(Screen.width / 2f, Screen.height / 2f);

        static bool Press(string name, float seconds)
        {
            var go = Target(name);
            if (go == null) return false;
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
            var go = Target(name);
            if (go == null) return false;
            var p = Pointer(go);
            ExecuteEvents.ExecuteHierarchy(go, p, ExecuteEvents.pointerDownHandler);
            ExecuteEvents.ExecuteHierarchy(go, p, ExecuteEvents.initializePotentialDrag);
            ExecuteEvents.ExecuteHierarchy(go, p, ExecuteEvents.beginDragHandler);
            const int steps = 10;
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
            }
            if (TouchScreenKeyboard.visible) { TouchScreenKeyboard.last.text = text; TouchScreenKeyboard.last.done = true; return true; }
            return false;
        }

        public static bool Key(string name)
        {
            if (!Enum.TryParse(name, true, out KeyCode k)) return false;
            Input.PressKey(k);
            return true;
        }
    }
}
