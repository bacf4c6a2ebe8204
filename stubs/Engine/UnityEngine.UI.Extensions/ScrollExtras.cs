// Stand-in for the UI Extensions UI_InfiniteScroll, UI_ScrollRectOcclusion, FlowLayoutGroup and ScrollRectExtensions (plug-in host, not rebuilt): Init makes a scroll snap wrap round; item recycling, culling and flow layout are drawing work and are not done.
namespace UnityEngine.UI.Extensions
{
    public class UI_InfiniteScroll : MonoBehaviour
    {
        public void Init()
        {
            var snap = gameObject.GetComponentRaw(typeof(HorizontalScrollSnap)) as HorizontalScrollSnap;
            if (snap != null) snap._isInfinite = true;
        }
    }

    public class UI_ScrollRectOcclusion : MonoBehaviour
    {
        public void BuildLayout() { }
    }

    public class FlowLayoutGroup : LayoutGroup
    {
        public float SpacingX = 0f;
    }
}

namespace UnityEngine.UI.Extensions.Examples
{
    // The scripts import this namespace but use none of its types; this keeps the namespace in existence.
    internal static class NamespaceMarker { }
}

namespace UnityEngine.UI.Extensions
{
    public static class ScrollRectExtensions
    {
        public static void ScrollToTop(this ScrollRect scrollRect) { scrollRect.normalizedPosition = new Vector2(0f, 1f); }
    }
}
