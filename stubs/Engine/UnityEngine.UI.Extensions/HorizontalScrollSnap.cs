// Stand-in for the UI Extensions HorizontalScrollSnap (plug-in host, not rebuilt): pages are the children of the ScrollRect's content; paging, swipes, page events and pagination bullets work, the motion is not animated.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI.Extensions
{
    [RequireComponent(typeof(ScrollRect))]
    public class HorizontalScrollSnap : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [Serializable] public class SelectionPageChangedEvent : UnityEvent<int> { }

        public int StartingScreen;
        public GameObject Pagination;
        public GameObject PrevButton;
        public GameObject NextButton;
        public float SwipeThreshold = 50f;
        public SelectionPageChangedEvent OnSelectionPageChangedEvent = new SelectionPageChangedEvent();

        public ScrollRect _scroll_rect { get; private set; }
        RectTransform _screensContainer;
        int _currentPage;
        float _dragDistance;
        bool _pageChosen;

        // Properties, not fields, so that a placeholder gets no blank pages nor a second ScrollRect: both are read from this object.
        public GameObject[] ChildObjects { get; private set; } = new GameObject[0];
        public int CurrentPage => _currentPage;
        internal bool _isInfinite;

        void Awake() { Setup(); }

        void Start()
        {
            Setup();
            // A page chosen by another script before this Start is kept (Start order between objects is not fixed).
            if (!_pageChosen) _currentPage = Mathf.Clamp(StartingScreen, 0, Mathf.Max(0, ChildObjects.Length - 1));
            UpdateLayout();
            if (NextButton) NextButton.GetComponent<Button>().onClick.AddListener(NextScreen);     // the arrows page, as the plug-in joins them
            if (PrevButton) PrevButton.GetComponent<Button>().onClick.AddListener(PreviousScreen);
        }

        void Setup()
        {
            if (_scroll_rect == null) _scroll_rect = GetComponent<ScrollRect>();
            if (_scroll_rect == null) _scroll_rect = gameObject.AddComponent<ScrollRect>();
            if (_scroll_rect.content == null)
            {
                var go = new GameObject("Content", typeof(RectTransform));
                go.transform.SetParent(transform, false);
                _scroll_rect.content = (RectTransform)go.transform;
            }
            _screensContainer = _scroll_rect.content;
            ReadChildren();
        }

        void ReadChildren()
        {
            var list = new List<GameObject>();
            foreach (Transform child in _screensContainer) list.Add(child.gameObject);
            ChildObjects = list.ToArray();
        }

        float PageWidth()
        {
            var rt = transform as RectTransform;
            return rt != null ? rt.rect.width : 0f;
        }

        void DistributePages()
        {
            float w = PageWidth();
            for (int i = 0; i < ChildObjects.Length; i++)
            {
                var rt = ChildObjects[i].transform as RectTransform;
                if (rt != null) rt.anchoredPosition = new Vector2(i * w, 0f);
            }
        }

        void SetScrollContainerPosition()
        {
            if (_screensContainer == null) return;
            _screensContainer.anchoredPosition = new Vector2(-_currentPage * PageWidth(), _screensContainer.anchoredPosition.y);
        }

        public void AddChild(GameObject GO) { AddChild(GO, false); }

        public void AddChild(GameObject GO, bool WorldPositionStays)
        {
            if (_screensContainer == null) Setup();
            GO.transform.SetParent(_screensContainer, WorldPositionStays);
            ReadChildren();
            DistributePages();
            SetScrollContainerPosition();
        }

        public void UpdateLayout()
        {
            if (_screensContainer == null) Setup();
            ReadChildren();
            DistributePages();
            SetScrollContainerPosition();
            OnCurrentScreenChange(_currentPage);
        }

        public void GoToScreen(int screenIndex)
        {
            if (_screensContainer == null) Setup();
            if (screenIndex < 0 || screenIndex >= ChildObjects.Length) return;
            _currentPage = screenIndex;
            _pageChosen = true;
            SetScrollContainerPosition();
            OnCurrentScreenChange(_currentPage);
            OnSelectionPageChangedEvent.Invoke(_currentPage);
        }

        public void ChangePage(int page) { GoToScreen(page); }

        public void NextScreen()
        {
            if (_currentPage < ChildObjects.Length - 1) GoToScreen(_currentPage + 1);
            else if (_isInfinite) GoToScreen(0);
        }

        public void PreviousScreen()
        {
            if (_currentPage > 0) GoToScreen(_currentPage - 1);
            else if (_isInfinite) GoToScreen(ChildObjects.Length - 1);
        }

        // The bullets under Pagination are toggles: the one for the page is switched on, the others off.
        void OnCurrentScreenChange(int page)
        {
            if (Pagination == null) return;
            var t = Pagination.transform;
            if (page < t.childCount) SetIsOn(t.GetChild(page).gameObject, true);
            for (int i = 0; i < t.childCount; i++) if (i != page) SetIsOn(t.GetChild(i).gameObject, false);
        }

        static void SetIsOn(GameObject bullet, bool on)
        {
            // Any component with a writable public bool isOn counts here, not only a Toggle as in
            // the plug-in, and only the first such component on a bullet is set.
            foreach (var c in bullet.GetComponents<Component>())
            {
                var p = c != null ? c.GetType().GetProperty("isOn", BindingFlags.Public | BindingFlags.Instance) : null;
                if (p != null && p.PropertyType == typeof(bool) && p.CanWrite) { p.SetValue(c, on); return; }
            }
        }

        public void OnBeginDrag(PointerEventData eventData) { _dragDistance = 0f; }
        public void OnDrag(PointerEventData eventData) { _dragDistance += eventData.delta.x; }

        public void OnEndDrag(PointerEventData eventData)
        {
            if (!enabled) return;
            // The stub turns the page only when the drag covers the larger of SwipeThreshold and
            // half a page. With 50 and a 600-wide page the threshold is 300: a drag of -320 goes
            // to the next page, and one of -200 jumps straight back to the current page, where the
            // plug-in animates back.
            float threshold = Mathf.Max(SwipeThreshold, PageWidth() * 0.5f);
            if (_dragDistance <= -threshold) NextScreen();
            else if (_dragDistance >= threshold) PreviousScreen();
            else SetScrollContainerPosition();
            _dragDistance = 0f;
        }
    }
}
