// Stand-in for Unity's UnityEngine.RectTransform (engine host, not rebuilt): anchors, pivot, size and anchored position.
namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        public enum Axis { Horizontal = 0, Vertical = 1 }

        Vector2 m_anchorMin = new Vector2(0.5f, 0.5f), m_anchorMax = new Vector2(0.5f, 0.5f), m_pivot = new Vector2(0.5f, 0.5f);
        Vector2 m_sizeDelta = new Vector2(100f, 100f);

        Rect ParentRect => m_parent is RectTransform p ? p.rect : new Rect(0f, 0f, 0f, 0f);
        Vector2 AnchorRef
        {
            get
            {
                Rect pr = ParentRect;
                return new Vector2(pr.x + pr.width * Mathf.Lerp(m_anchorMin.x, m_anchorMax.x, m_pivot.x),
                                   pr.y + pr.height * Mathf.Lerp(m_anchorMin.y, m_anchorMax.y, m_pivot.y));
            }
        }

        public Vector2 anchoredPosition
        {
            get { Vector2 a = AnchorRef; return new Vector2(m_localPosition.x - a.x, m_localPosition.y - a.y); }
            set { Vector2 a = AnchorRef; m_localPosition = new Vector3(value.x + a.x, value.y + a.y, m_localPosition.z); }
        }
        public Vector3 anchoredPosition3D
        {
            get { Vector2 p = anchoredPosition; return new Vector3(p.x, p.y, m_localPosition.z); }
            set { anchoredPosition = value; m_localPosition.z = value.z; }
        }
        public Vector2 sizeDelta { get => m_sizeDelta; set => m_sizeDelta = value; }
        public Vector2 anchorMin { get => m_anchorMin; set { Vector2 p = anchoredPosition; m_anchorMin = value; anchoredPosition = p; } }
        public Vector2 anchorMax { get => m_anchorMax; set { Vector2 p = anchoredPosition; m_anchorMax = value; anchoredPosition = p; } }
        public Vector2 pivot { get => m_pivot; set { Vector2 p = anchoredPosition; m_pivot = value; anchoredPosition = p; } }
        public Rect rect
        {
            get
            {
                Rect pr = ParentRect;
                Vector2 s = new Vector2(pr.width * (m_anchorMax.x - m_anchorMin.x) + m_sizeDelta.x, pr.height * (m_anchorMax.y - m_anchorMin.y) + m_sizeDelta.y);
                return new Rect(-m_pivot.x * s.x, -m_pivot.y * s.y, s.x, s.y);
            }
        }
        public Vector2 offsetMin
        {
            get => anchoredPosition - Vector2.Scale(m_sizeDelta, m_pivot);
            set
            {
                Vector2 d = value - offsetMin;
                m_sizeDelta -= d;
                anchoredPosition += Vector2.Scale(d, Vector2.one - m_pivot);
            }
        }
        public Vector2 offsetMax
        {
            get => anchoredPosition + Vector2.Scale(m_sizeDelta, Vector2.one - m_pivot);
            set
            {
                Vector2 d = value - offsetMax;
                m_sizeDelta += d;
                anchoredPosition += Vector2.Scale(d, m_pivot);
            }
        }
        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            int i = (int)axis;
            Rect pr = ParentRect;
            float parentSize = i == 0 ? pr.width : pr.height;
            Vector2 sd = m_sizeDelta;
            sd[i] = size - parentSize * (m_anchorMax[i] - m_anchorMin[i]);
            m_sizeDelta = sd;
        }
        /// <summary>
        /// Private in this stub, whereas Unity's GetLocalCorners is public.
        /// </summary>
        void GetLocalCorners(Vector3[] corners)
        {
            Rect r = rect;
            corners[0] = new Vector3(r.xMin, r.yMin, 0f);
            corners[1] = new Vector3(r.xMin, r.yMax, 0f);
            corners[2] = new Vector3(r.xMax, r.yMax, 0f);
            corners[3] = new Vector3(r.xMax, r.yMin, 0f);
        }
        /// <summary>
        /// World corners come from TransformPoint on the local rect corners, in the same order as
        /// Unity: bottom-left, top-left, top-right, bottom-right.
        /// </summary>
        public void GetWorldCorners(Vector3[] corners)
        {
            GetLocalCorners(corners);
            for (int i = 0; i < 4; i++) corners[i] = TransformPoint(corners[i]);
        }

        internal void CopyRectFrom(RectTransform o)
        {
            m_anchorMin = o.m_anchorMin; m_anchorMax = o.m_anchorMax; m_pivot = o.m_pivot; m_sizeDelta = o.m_sizeDelta;
        }
    }
}
