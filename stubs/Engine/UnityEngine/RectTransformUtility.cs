// Stand-in for Unity's UnityEngine.RectTransformUtility (engine host, not rebuilt): screen points to the rectangle's plane (cameras are orthographic, unrotated).
namespace UnityEngine
{
    public sealed class RectTransformUtility
    {
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            float z = rect != null ? rect.position.z : 0f;
            if (cam == null) { worldPoint = new Vector3(screenPoint.x, screenPoint.y, z); return true; }
            var w = cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, 0f));
            worldPoint = new Vector3(w.x, w.y, z);
            return true;
        }
    }
}
