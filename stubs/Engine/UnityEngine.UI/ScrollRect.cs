// Stand-in for Unity's UnityEngine.UI.ScrollRect (engine host, not rebuilt): normalized position held and applied to the content, drag moves the content, onValueChanged raised.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }

        [SerializeField] RectTransform m_Content;
        [SerializeField] bool m_Horizontal = true;
        [SerializeField] bool m_Vertical = true;
        [SerializeField] RectTransform m_Viewport;
        [SerializeField] Scrollbar m_VerticalScrollbar;
        [SerializeField] ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();
        Vector2 m_Normalized = new Vector2(0f, 1f);
        bool m_Dragging;

        public RectTransform content { get => m_Content; set => m_Content = value; }
        public bool horizontal { get => m_Horizontal; set => m_Horizontal = value; }
        public Scrollbar verticalScrollbar { get => m_VerticalScrollbar; set => m_VerticalScrollbar = value; }
        public ScrollRectEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }

        public Vector2 normalizedPosition { get => m_Normalized; set => SetNormalized(value, true); }
        public float verticalNormalizedPosition { get => m_Normalized.y; set => SetNormalized(new Vector2(m_Normalized.x, value), true); }

        RectTransform viewRect => m_Viewport != null ? m_Viewport : transform as RectTransform;

        Vector2 HiddenSize()
        {
            if (m_Content == null || viewRect == null) return Vector2.zero;
            Vector2 c = m_Content.rect.size, v = viewRect.rect.size;
            return new Vector2(Mathf.Max(0f, c.x - v.x), Mathf.Max(0f, c.y - v.y));
        }

        void SetNormalized(Vector2 value, bool moveContent)
        {
            value = new Vector2(Mathf.Clamp01(value.x), Mathf.Clamp01(value.y));
            if (moveContent && m_Content != null)
            {
                Vector2 hidden = HiddenSize(), pos = m_Content.anchoredPosition;
                if (hidden.x > 0f) pos.x = -hidden.x * value.x;
                if (hidden.y > 0f) pos.y = hidden.y * (1f - value.y);
                m_Content.anchoredPosition = pos;
            }
            if (m_Normalized == value) return;
            m_Normalized = value;
            if (m_VerticalScrollbar != null) m_VerticalScrollbar.value = value.y;
            // The event is raised at once from the setter or the drag, whereas Unity raises
            // onValueChanged from its LateUpdate after the content has moved.
            m_OnValueChanged.Invoke(value);
        }

        // No inertia is simulated: the content moves only while dragged, so there is no movement to stop.
        public void StopMovement() { }

        public virtual void OnInitializePotentialDrag(PointerEventData eventData) { }
        public virtual void OnBeginDrag(PointerEventData eventData) { if (IsActive()) m_Dragging = true; }
        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!m_Dragging || !IsActive() || m_Content == null) return;
            Vector2 d = new Vector2(m_Horizontal ? eventData.delta.x : 0f, m_Vertical ? eventData.delta.y : 0f);
            Vector2 hidden = HiddenSize(), pos = m_Content.anchoredPosition + d;
            // The content is held inside its bounds at once, whereas Unity's default Elastic
            // movement lets it overshoot and spring back.
            pos = new Vector2(hidden.x > 0f ? Mathf.Clamp(pos.x, -hidden.x, 0f) : pos.x, hidden.y > 0f ? Mathf.Clamp(pos.y, 0f, hidden.y) : pos.y);
            m_Content.anchoredPosition = pos;
            SetNormalized(new Vector2(hidden.x > 0f ? -pos.x / hidden.x : m_Normalized.x, hidden.y > 0f ? 1f - pos.y / hidden.y : m_Normalized.y), false);
        }
        public virtual void OnEndDrag(PointerEventData eventData) { m_Dragging = false; }
    }
}
