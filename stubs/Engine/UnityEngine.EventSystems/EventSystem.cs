// Stand-in for Unity's UnityEngine.EventSystems.EventSystem and raycasters (engine host, not rebuilt): current system, and RaycastAll over the canvases' graphics and the enabled raycasters.
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> systems = new List<EventSystem>();
        public static EventSystem current => systems.Count > 0 ? systems[0] : null;
        static EventSystem() { EngineHost.OnReset += () => systems.Clear(); }

        protected override void OnEnable() { base.OnEnable(); systems.Add(this); }
        protected override void OnDisable() { systems.Remove(this); base.OnDisable(); }

        // Every root canvas answers as Unity's GraphicRaycaster would (scene data, which would hold it, is not built);
        // results come topmost first: camera depth (overlay canvases above all), sorting order, then drawing (hierarchy) order.
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            foreach (var canvas in FindObjectsOfType<Canvas>())
            {
                if (!canvas.isActiveAndEnabled || !canvas.isRootCanvas) continue;
                Camera cam = canvas.renderMode == RenderMode.ScreenSpaceOverlay ? null : canvas.worldCamera;
                var graphics = canvas.GetComponentsInChildren<Graphic>();
                for (int i = 0; i < graphics.Length; i++)
                {
                    var g = graphics[i];
                    if (!g.raycastTarget || !g.isActiveAndEnabled || g.rectTransform == null) continue;
                    if (!Contains(g.rectTransform, eventData.position, cam) || !BlocksRaycasts(g.transform)) continue;
                    raycastResults.Add(new RaycastResult { gameObject = g.gameObject, depth = i, sortingOrder = canvas.sortingOrder, cameraDepth = cam != null ? cam.depth : float.MaxValue });
                }
            }
            foreach (var r in BaseRaycaster.all.ToArray())
                if (r != null && r.IsActive()) r.Raycast(eventData, raycastResults);
            // Graphics under no canvas (their canvas is scene or prefab data, which does not exist, and placeholder art has no
            // layout): an open dialog covers the screen and all drawn before it (a modal window takes every touch), and the
            // object the pointer entered is under the pointer, unless a dialog drawn after it covers it.
            var hits = new List<(GameObject go, int order, bool under)>();
            int order = 0, coverFrom = 0;
            GameObject entered = (eventData as PointerEventData)?.m_entered;
            foreach (var go in EngineHost.s_objects.ToArray())
                if (!go.m_destroyed && go.transform.m_parent == null && go.IsLive) Uncanvased(go, false, false, entered, ref order, ref coverFrom, hits);
            for (int i = 0; i < hits.Count; i++)
                if (hits[i].order >= coverFrom)
                    raycastResults.Add(new RaycastResult { gameObject = hits[i].go, depth = hits[i].under ? int.MaxValue - i : hits[i].order, sortingOrder = int.MinValue, cameraDepth = float.MinValue });
            // Unity's comparer also orders by sorting layer and ends on each result's index. This
            // sort has neither, and List.Sort is not stable, so results equal on every key may
            // come in any order.
            raycastResults.Sort((a, b) => a.cameraDepth != b.cameraDepth ? b.cameraDepth.CompareTo(a.cameraDepth)
                : a.sortingOrder != b.sortingOrder ? b.sortingOrder.CompareTo(a.sortingOrder)
                : a.depth != b.depth ? b.depth.CompareTo(a.depth) : a.distance.CompareTo(b.distance));
        }

        static void Uncanvased(GameObject go, bool modal, bool under, GameObject entered, ref int order, ref int coverFrom, List<(GameObject, int, bool)> hits)
        {
            if (!go.m_activeSelf || go.GetComponentRaw(typeof(Canvas)) is Canvas c && c.enabled) return;
            under |= go == entered;
            foreach (var comp in go.m_components)
                if (!modal && !comp.m_destroyed && HostScreen.IsDialog(comp)) { modal = true; coverFrom = order; }
            foreach (var comp in go.m_components)
                if ((modal || under) && comp is Graphic g && !g.m_destroyed && g.enabled && g.raycastTarget && BlocksRaycasts(g.transform))
                    hits.Add((go, order, under));
            order++;
            foreach (var ch in go.transform.m_children.ToArray()) Uncanvased(ch.m_go, modal, under, entered, ref order, ref coverFrom, hits);
        }

        internal static bool Contains(RectTransform rt, Vector2 p, Camera cam)
        {
            var c = new Vector3[4];
            rt.GetWorldCorners(c);
            for (int i = 0; i < 4; i++) if (cam != null) c[i] = cam.WorldToScreenPoint(c[i]);
            bool pos = false, neg = false;
            for (int i = 0; i < 4; i++)
            {
                Vector3 a = c[i], b = c[(i + 1) % 4];
                float cross = (b.x - a.x) * (p.y - a.y) - (b.y - a.y) * (p.x - a.x);
                if (cross > 0f) pos = true; else if (cross < 0f) neg = true;
            }
            return !(pos && neg);
        }

        internal static bool BlocksRaycasts(Transform t)
        {
            for (; t != null; t = t.parent)
            {
                var g = t.gameObject.GetComponentRaw(typeof(CanvasGroup)) as CanvasGroup;
                if (g == null || !g.enabled) continue;
                if (!g.blocksRaycasts) return false;
                if (g.ignoreParentGroups) return true;
            }
            return true;
        }
    }

    public abstract class BaseRaycaster : UIBehaviour
    {
        internal static readonly List<BaseRaycaster> all = new List<BaseRaycaster>();
        static BaseRaycaster() { EngineHost.OnReset += () => all.Clear(); }
        public abstract void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList);
        public abstract Camera eventCamera { get; }
        protected override void OnEnable() { base.OnEnable(); all.Add(this); }
        protected override void OnDisable() { all.Remove(this); base.OnDisable(); }
    }

    // Hits the enabled BoxCollider2Ds under the pointer on the layers this object's camera draws; the nearest first among equals.
    public class Physics2DRaycaster : BaseRaycaster
    {
        /// <summary>
        /// Only a Camera on this same object counts, so without one nothing is hit; Unity's physics
        /// raycasters fall back to Camera.main.
        /// </summary>
        public override Camera eventCamera => gameObject.GetComponentRaw(typeof(Camera)) as Camera;

        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            var cam = eventCamera;
            if (cam == null || !cam.isActiveAndEnabled) return;
            Vector3 world = cam.ScreenToWorldPoint(new Vector3(eventData.position.x, eventData.position.y, 0f));
            foreach (var col in FindObjectsOfType<BoxCollider2D>())
            {
                // Only the camera's culling mask filters layers here, where Unity's raycaster also
                // applies its own event mask.
                if (!col.isActiveAndEnabled || (cam.cullingMask & (1 << col.gameObject.layer)) == 0 || !EventSystem.BlocksRaycasts(col.transform)) continue;
                Vector3 p = col.transform.InverseTransformPoint(world);
                Vector2 d = new Vector2(p.x - col.offset.x, p.y - col.offset.y);
                if (Mathf.Abs(d.x) > col.size.x * 0.5f || Mathf.Abs(d.y) > col.size.y * 0.5f) continue;
                var r = col.gameObject.GetComponentRaw(typeof(Renderer)) as Renderer;
                resultAppendList.Add(new RaycastResult { gameObject = col.gameObject, module = this, sortingOrder = r != null ? r.sortingOrder : 0, cameraDepth = cam.depth, distance = col.transform.position.z - cam.transform.position.z });
            }
        }
    }
}
