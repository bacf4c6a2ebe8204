// Stand-in for Unity's UnityEngine.EventSystems event data (engine host, not rebuilt): what a pointer event carries.
namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        protected readonly EventSystem m_EventSystem;
        public BaseEventData(EventSystem eventSystem) { m_EventSystem = eventSystem; }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public int pointerId;
        public InputButton button;
        public int clickCount;
        public Vector2 position;
        public Vector2 delta;
        public Vector2 pressPosition;
        public bool dragging;
        public GameObject pointerPress;
        public GameObject pointerDrag;
        public Camera pressEventCamera;
        internal GameObject m_entered;     // the object that last got OnPointerEnter through ExecuteEvents: it is under the pointer
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
        public BaseRaycaster module;
        public int depth;
        public float distance;
        public int sortingOrder;
        internal float cameraDepth;
    }
}
