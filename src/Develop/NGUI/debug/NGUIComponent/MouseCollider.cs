/*
 * Gives an object a rectangular mouse hit region and tests a screen point against it. Each
 * instance adds itself to the static existList in Awake and removes itself in OnDestroy.
 * ColliderList walks that list first, then an optional BoxCollider array, through one flat index.
 * LateUpdate resets the shared per-frame update budget, raises a refresh-all flag on a camera size
 * change, and clears this instance's wait when its position moved. UpdateViewportPos then caches
 * viewport corners on a backing-off schedule, and IsInsideViewportPos reads them. IsInside picks
 * either that cached simple test or a full test in the collider's local space, clipped by any
 * parent UI mask.
 */
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("Collider/MouseCollider")]
public class MouseCollider : MonoBehaviour
{
    /// <summary>
    /// Box offset and extent in local units before lossyScale; Start also copies them onto an
    /// auto-added BoxCollider2D.
    /// </summary>
    public Vector2 center = Vector2.zero;
    public Vector2 size = Vector2.one;

    public HitPlane hitPlane = HitPlane.Normal;

    public enum HitPlane
    {
        Normal,             //一般碰撞判定
        IgnoreDisable,      //無視該區域
        DisablePlane,       //完全無視該區域
        FullScreen,         //整個可視區域判定
        FullScreenExceptExtraRegion,
    }

	/// <summary>
	/// True for FullScreen and DisablePlane only. Such colliders use a fixed rectangle in
	/// UpdateViewportPos and count as a hit anywhere in ColliderList.IsInside.
	/// </summary>
	public bool isFullScreen{
		get{ return hitPlane == HitPlane.FullScreen || hitPlane == HitPlane.DisablePlane; }
	}

    public GameObject objTransfer;

    public static ScriptExistList<MouseCollider> existList = new ScriptExistList<MouseCollider>();

    void Awake()
    {
        existList.Add(this);
    }

	private Transform cacheTransform;
	// Use this for initialization
	void Start () {
		cacheTransform = GetComponent<Transform>();
        // A BoxCollider2D matching center and size is added only when no KTUIButton, BoxCollider2D
        // or BoxCollider is already attached.
        if (GetComponent<KTUIButton>() == null && GetComponent<BoxCollider2D>() == null && GetComponent<BoxCollider>() == null)
        {
            BoxCollider2D c = gameObject.AddComponent<BoxCollider2D>();
            c.offset = center;
            c.size = size;
        }
	}

    /// <summary>
    /// Scratch values shared by all instances; IsInside overwrites tmpV on each full test, so its
    /// content holds only within one call.
    /// </summary>
    private static Vector3 tmpV = new Vector3();
    private static Rect tmpRectCamera = new Rect(0,0,1,1);
    private static bool bNeedUpdateAll = false;
    void LateUpdate()
    {
        // Every instance runs this, so the static flag and counter are reset each frame. A camera
        // size change makes every collider recompute on its next UpdateViewportPos.
        bNeedUpdateAll = false;
        if (CameraMain.Instance.bSizeChanged)
            bNeedUpdateAll = true;
        updateNum = 0;
        Vector3 pos = cacheTransform.position;
        // A moved transform clears the wait so the next UpdateViewportPos recomputes at once
        // instead of keeping old corners.
        if (pos.x != pos_bak.x || pos.y != pos_bak.y || pos.z != pos_bak.z)
        {
            vp_next_time = 0f;
            pos_bak.x = pos.x;
            pos_bak.y = pos.y;
            pos_bak.z = pos.z;
        }
    }

    void OnDestroy()
    {
        existList.Remove(this);
    }

    private float vp_next_time_interval = 0.5f;
    private Vector2 vp_rt = new Vector2();
    private Vector2 vp_lb = new Vector2();
    private Vector2 vp_rt_bak = new Vector2();
    private Vector2 vp_lb_bak = new Vector2();
    private Vector3 pos_bak = new Vector3();
    private float vp_next_time = 0f;
    private static int updateNum = 0;
    /// <summary>
    /// Recomputes the cached viewport corners vp_lb and vp_rt for cam. It is throttled two ways: at
    /// most 50 recomputations across all instances between LateUpdate resets, and per instance not
    /// before vp_next_time.
    /// </summary>
    public void UpdateViewportPos(Camera cam)
    {
        if (cam == null)
            return;
        const int MAX_UPDATE = 50;
        const float vp_next_time_interval_reset = 0.1f;
        const float vp_next_time_interval_delta = 0.3f;
        const float VP_NEXT_TIME_MAX = 3f;
        if (bNeedUpdateAll)
            vp_next_time = 0f;
        if (vp_next_time > Time.time)
            return;
        if (updateNum >= MAX_UPDATE)
            return;
        updateNum++;
        Vector3 rt, lb;
        if (isFullScreen)
        {
            // Fixed rectangle used for full-screen planes in place of the transform-based box.
            rt = new Vector3(6.67f, 3.75f, 0);
            lb = new Vector3(-6.67f, -3.75f, 0);
        }
        else
        {
            // Box center in world space, with center scaled by the x and y lossyScale only, then
            // made relative to the camera's x/y position.
            Vector3 center_p = transform.position + new Vector3(center.x * transform.lossyScale.x, center.y * transform.lossyScale.y, 0);
            bool bCenterIsInCamera = true;
            if (bCenterIsInCamera)
            {
                center_p -= new Vector3(cam.transform.position.x, cam.transform.position.y, 0);
            }
            
            // Corners are the center plus or minus half the scaled size. For example, size (2,1)
            // with lossyScale 1 at center (0,0) gives rt (1,0.5) and lb (-1,-0.5).
            rt = center_p + new Vector3(size.x * transform.lossyScale.x *0.5f, size.y * transform.lossyScale.y * 0.5f, 0);
            lb = center_p + new Vector3(size.x * transform.lossyScale.x * (-0.5f), size.y * transform.lossyScale.y * (-0.5f), 0);
        }
        
        rt = cam.Pos2GlobalPixel(rt);
        vp_rt = GameMath.GlobalPixel2ViewportPos(new Vector2(rt.x, rt.y));
        lb = cam.Pos2GlobalPixel(lb);
        vp_lb = GameMath.GlobalPixel2ViewportPos(new Vector2(lb.x, lb.y));
        // Unchanged corners lengthen the wait by 0.3 s, and any change resets it to 0.1 s. It is
        // capped at 3 s: from 0.1, nine unchanged results reach 2.8, and the tenth gives 3.1,
        // clamped to 3.
        if (vp_rt.x == vp_rt_bak.x && vp_rt.y == vp_rt_bak.y &&
            vp_lb.x == vp_lb_bak.x && vp_lb.y == vp_lb_bak.y)
        {
            vp_next_time_interval += vp_next_time_interval_delta;
        }
        else
        {
            vp_next_time_interval = vp_next_time_interval_reset;
        }
        if (vp_next_time_interval > VP_NEXT_TIME_MAX)
        {
            vp_next_time_interval = VP_NEXT_TIME_MAX;
        }
        vp_next_time = Time.time + vp_next_time_interval;

        // Kept for the next unchanged-corner comparison.
        vp_rt_bak.x = vp_rt.x;
        vp_rt_bak.y = vp_rt.y;
        vp_lb_bak.x = vp_lb.x;
        vp_lb_bak.y = vp_lb.y;
    }

    /// <summary>
    /// Inclusive test against the corners from the last UpdateViewportPos. Before any update both
    /// corners are zero, so only (0,0) matches.
    /// </summary>
    public bool IsInsideViewportPos(Vector2 mouse_vpos)
    {
        if (mouse_vpos.x >= vp_lb.x && mouse_vpos.x <= vp_rt.x &&
            mouse_vpos.y >= vp_lb.y && mouse_vpos.y <= vp_rt.y)
            return true;
        else
            return false;
    }

    /// <summary>
    /// Indexed view over hit candidates, walked from 0 to GetLength() - 1.
    /// </summary>
    public abstract class ColliderListBase
    {
        public abstract int GetLength();
        public abstract bool IsEnabled(int nIndex);
        public abstract bool IsInside(int nIndex, Camera cam, Vector2 mouse_vpos, bool isSimple);
        public abstract Vector2 GetMouseViewportPos();
        public abstract GameObject GetGameObject(int nIndex);
    }

    public class ColliderList : ColliderListBase
    {
        private Vector3 point;
        private BoxCollider[] boxCollider;
        /// <summary>
        /// p is the mouse position in global pixels, used by GetMouseViewportPos and by the full
        /// IsInside test; boxCollider starts null.
        /// </summary>
        public ColliderList(Vector3 p)
        {
            point = p;
            boxCollider = null;
        }

        /// <summary>
        /// BoxColliders and out-of-range indexes report Normal.
        /// </summary>
        public HitPlane GetHitPlane(int nIndex)
        {
            Component c = Get(nIndex);
            if (c != null && c is MouseCollider)
            {
                return (c as MouseCollider).hitPlane;
            }
            return HitPlane.Normal;
        }

        public override Vector2 GetMouseViewportPos()
        {
            Vector2 ret = GameMath.GlobalPixel2ViewportPos(point);
            return ret;
        }

        public override int GetLength()
        {
            // Registered MouseColliders plus BoxColliders; for example, 3 registered and a
            // 2-element array give 5.
            return MouseCollider.existList.Length + ((boxCollider == null) ? (0) : (boxCollider.Length));
        }

        /// <summary>
        /// Maps a flat index. With 3 registered colliders, index 4 becomes boxCollider[1], and an
        /// index past both ranges returns null.
        /// </summary>
        private Component Get(int nIndex)
        {
            if (nIndex < MouseCollider.existList.Length)
            {
                return MouseCollider.existList[nIndex];
            }
            nIndex -= MouseCollider.existList.Length;
            if (boxCollider != null && nIndex < boxCollider.Length)
            {
                return boxCollider[nIndex];
            }
            return null;
        }

        public void UpdateViewportPos(int nIndex, Camera cam)
        {
            Component c = Get(nIndex);
            if (c != null && c is MouseCollider)
            {
                (c as MouseCollider).UpdateViewportPos(cam);
            }
        }
        public bool IsInsideViewportPos(int nIndex, Vector2 mouse_vpos)
        {
            Component c = Get(nIndex);
            if (c != null && c is MouseCollider)
            {
                return (c as MouseCollider).IsInsideViewportPos(mouse_vpos);
            }
            return false;
        }

        /// <summary>
        /// Out-of-range indexes and any other component type count as disabled.
        /// </summary>
        public override bool IsEnabled(int nIndex)
        {
            Component c = Get(nIndex);
            if (c != null)
            {
                if (c is MouseCollider)
                {
                    return (c as MouseCollider).enabled;
                }
                else if (c is BoxCollider)
                {
                    return (c as BoxCollider).enabled;
                }
            }
            return false;
        }

        /// <summary>
        /// With isSimple, the cached viewport rectangle is used. Otherwise the mouse point is
        /// converted to world space and then into the collider's local space.
        /// </summary>
        public override bool IsInside(int nIndex, Camera cam, Vector2 mouse_vpos, bool isSimple)
        {
            if (cam == null)
                return false;

            Component c = Get(nIndex);
            if (c == null)
                return false;

            if (c is MouseCollider)
            {
                MouseCollider mc = c as MouseCollider;
                // A full-screen MouseCollider is a hit before any camera or position test.
                if (mc.isFullScreen)
                {
                    return true;
                }
            }

            if (isSimple)
            {
                UpdateViewportPos(nIndex, cam);
                return IsInsideViewportPos(nIndex, mouse_vpos);
            }

            // A point outside this camera's pixel area misses at once.
            if (!cam.IsInsideGlobalPixelWithRef(point, ref tmpV, ref tmpRectCamera))
            {
                return false;
            }
            cam.GlobalPixel2PosWithRef(point, ref tmpV, ref tmpRectCamera);
            // origV keeps the world point for mask clipping, while tmpV moves into the collider's
            // local space and is then offset by the camera position.
            Vector3 origV = tmpV;
            tmpV = c.transform.InverseTransformPoint(tmpV);
            tmpV += cam.transform.position;


            if (c is MouseCollider)
            {
                MouseCollider mc = c as MouseCollider;
                
                var mask = mc.gameObject.GetComponentInParent<Mask>();
                var rectMask = mc.gameObject.GetComponentInParent<RectMask2D>();
                // With a Mask or RectMask2D above, a point outside that mask's rect misses even
                // when it lies inside the box. Mask wins when both exist.
                if (mask != null || rectMask != null)
                {
                    RectTransform targetRectTransform;
                    if (mask != null)
                    {
                        origV = mask.transform.InverseTransformPoint(origV);
                        mask.transform.parent.GetComponentsInParent<RectTransform>();
                        targetRectTransform = mask.rectTransform;
                    }
                    else
                    {
                        origV = rectMask.transform.InverseTransformPoint(origV);
                        rectMask.transform.parent.GetComponentsInParent<RectTransform>();
                        targetRectTransform = rectMask.rectTransform;
                    }

                    if (origV.x < targetRectTransform.rect.center.x - targetRectTransform.rect.size.x * 0.5f ||
                        origV.x > targetRectTransform.rect.center.x + targetRectTransform.rect.size.x * 0.5f ||
                        origV.y < targetRectTransform.rect.center.y - targetRectTransform.rect.size.y * 0.5f ||
                        origV.y > targetRectTransform.rect.center.y + targetRectTransform.rect.size.y * 0.5f)
                    {
                        return false;
                    }
                }


                // Inclusive box test in local space against center plus or minus half size;
                // lossyScale is not applied, since InverseTransformPoint already removed scale.
                if (tmpV.x >= mc.center.x - mc.size.x * 0.5f)
                {
                    if (tmpV.x <= mc.center.x + mc.size.x * 0.5f)
                    {
                        if (tmpV.y >= mc.center.y - mc.size.y * 0.5f)
                        {
                            if (tmpV.y <= mc.center.y + mc.size.y * 0.5f)
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            else if (c is BoxCollider)
            {
                BoxCollider bc = c as BoxCollider;
                // Same test for a BoxCollider, using its own center and size; only x and y are
                // checked.
                if (tmpV.x >= bc.center.x - bc.size.x * 0.5f)
                {
                    if (tmpV.x <= bc.center.x + bc.size.x * 0.5f)
                    {
                        if (tmpV.y >= bc.center.y - bc.size.y * 0.5f)
                        {
                            if (tmpV.y <= bc.center.y + bc.size.y * 0.5f)
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }

        public override GameObject GetGameObject(int nIndex)
        {
            Component c = Get(nIndex);
            if (c != null)
            {
                return c.gameObject;
            }
            return null;
        }
    }
}
