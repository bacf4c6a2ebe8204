/*
 * Keeps page toggles and a HorizontalScrollSnap in step. A page change switches on the toggle at
 * that index, and switching on a toggle scrolls the snap to that toggle's index. isSetByScroll
 * stops the toggle change made for a scroll from scrolling again, and toggles are gathered on each
 * page change.
 */
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.UI.Extensions
{
    // UI Extensions' PaginationManager, on KTUIToggle: the page bullets follow the scroll snap, and a bullet switched on moves the scroll snap to its page.
    public class PaginationManager : KTUIToggleGroup {
        [SerializeField]
        private HorizontalScrollSnap scrollSnap = null;

        private List<KTUIToggle> m_PaginationChildren = new List<KTUIToggle>();
        private bool isSetByScroll = false;

        public int CurrentPage {
            get { return scrollSnap.CurrentPage; }
        }

        protected override void Start() {
            base.Start();
            if (scrollSnap == null) {
                Debug.LogError("A ScrollSnap script must be attached");
                return;
            }
            // ScrollSnap側のページ表示は使わない
            scrollSnap.Pagination = null;
            scrollSnap.OnSelectionPageChangedEvent.AddListener(SetToggleGraphics);
        }

        public void GoToScreen(int pageNo) {
            scrollSnap.GoToScreen(pageNo);
        }

        // 子のトグルは後から追加されるので、その都度取り直す
        private void CollectToggles() {
            // Toggles get ToggleClick only once a page change has collected them; the Contains
            // check prevents a second listener.
            foreach (KTUIToggle toggle in GetComponentsInChildren<KTUIToggle>()) {
                if (!m_PaginationChildren.Contains(toggle)) {
                    m_PaginationChildren.Add(toggle);
                    toggle.onValueChanged.AddListener(ToggleClick);
                }
            }
            // Destroyed toggles compare equal to null and are pruned, which shifts later indices
            // down.
            m_PaginationChildren.RemoveAll(x => x == null);
        }

        private void ToggleClick(bool isOn) {
            if (!isOn || isSetByScroll) {
                return;
            }
            // The page is the toggle's index in collected order, so that order must match the
            // order of the pages.
            for (int i = 0; i < m_PaginationChildren.Count; i++) {
                if (m_PaginationChildren[i].isOn) {
                    scrollSnap.GoToScreen(i);
                    break;
                }
            }
        }

        private void SetToggleGraphics(int pageNo) {
            CollectToggles();
            // A page without a toggle, e.g. index 5 with five toggles, changes nothing.
            if (pageNo < 0 || pageNo >= m_PaginationChildren.Count) {
                return;
            }
            isSetByScroll = true;
            m_PaginationChildren[pageNo].isOn = true;
            isSetByScroll = false;
        }
    }
}
