/*
 * Keeps a static registry of scene cameras sorted by camera depth and renders the visible ones in
 * that order into a chain of render textures, letting subclasses swap or process the texture
 * before and after each render. Each normal camera registers itself in OnAwake and unregisters on
 * destroy, and each such change, like a change to the hide-back flag, rebuilds the sorted array
 * and the minimum render depth. OnStart sizes the camera's viewport from a child object named
 * "Screen", clamps it to the 0..1 range, recentres that child and shifts the offset objects, and
 * OnUpdate then reapplies the rect every frame. Coordinate helpers map positions between cameras
 * through global pixel coordinates.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
public class CameraBase : ExMonoBehaviour
{
    /// <summary>
    /// Registration order only; UpdateCameraBase copies it into the sorted array, so any code that
    /// adds or removes entries must call that method afterwards.
    /// </summary>
    private static ArrayList m_cCameraBaseList = new ArrayList();
    /// <summary>
    /// Ascending by camera depth, or null when no camera is registered, so callers of GetCameraList
    /// must handle null.
    /// </summary>
    private static CameraBase[] m_cCameraBaseSortedList = null;
    /// <summary>
    /// Highest depth among cameras with the hide-back flag set; RenderAll skips every camera below
    /// it, and float.MinValue means no camera is skipped.
    /// </summary>
    private static float m_fMinRenderDepth = float.MinValue;

    public GameObject[] objectOffset;

    /// <summary>
    /// Viewport values as fractions of the screen in the 0..1 range, computed in OnStart and
    /// applied by UpdateCameraRect.
    /// </summary>
    public float DISP_START_X;
    public float DISP_START_Y;
    public float DISP_SIZE_X = 1;
    public float DISP_SIZE_Y = 1;

    protected GameObject objScreen;

    public Rect screenRect;
    public bool isRender = true;

    public bool isIgnoreTopCamera;

    [HideInInspector]
    public Vector2 viewportOffsetPos = Vector2.zero;
    public Vector2 viewportOffsetSize = Vector2.zero;

    [SerializeField]
    bool isHideBackCamera;
    [HideInInspector]
    public bool hideBackCamera
    {
        get
        {
            return isHideBackCamera;
        }
        set
        {
            // The registry is rebuilt only on a real change, because the minimum render depth
            // depends on this flag.
            if (isHideBackCamera != value)
            {
                isHideBackCamera = value;
                UpdateCameraBase();
            }
        }
    }
    public bool isShow
    {
        get
        {
            return isRender && isParentActive();
        }
    }

    protected override void OnDestroyCalled()
    {
        OnDestroyCamera();

        base.OnDestroyCalled();
    }
    protected virtual void OnDestroyCamera()
    {
        // Cameras whose subclass returns false were never added in OnAwake, so there is nothing to
        // remove.
        if (IsNormalCamera())
        {
            m_cCameraBaseList.Remove(this);
            UpdateCameraBase();
        }
    }
    protected override void OnAwake()
    {
        base.OnAwake();
        objScreen = gameObject.FindFromNameInChild("Screen");
        Camera camera = GetComponent<Camera>();
        camera.useOcclusionCulling = false;
        camera.allowHDR = false;
        camera.allowMSAA = false;

        if (IsNormalCamera())
        {
            // In post-effect mode Unity's automatic rendering is turned off, so this camera is
            // drawn only through RenderAll.
            if (LocalSettingData.Instance.isUsePostEffect) camera.enabled = false;
            m_cCameraBaseList.Add(this);
            UpdateCameraBase();
        }
        else
        {
            // Cameras outside the registry are never rendered by RenderAll, so they draw straight
            // to the screen.
            camera.targetTexture = null;
        }
    }
    protected virtual bool IsNormalCamera()
    {
        return true;
    }
    public static CameraBase[] GetCameraList()
    {
        return m_cCameraBaseSortedList;
    }
    public static float GetMaxDepth()
    {
        if (m_cCameraBaseSortedList != null)
        {
            int iCount = m_cCameraBaseSortedList.Length;

            // Walks from the highest depth downwards and returns the first camera not flagged to
            // be ignored; if none qualifies or the registry is empty, the result is 0.
            while (iCount-- > 0)
            {
                if (m_cCameraBaseSortedList[iCount].isIgnoreTopCamera != true)
                    return m_cCameraBaseSortedList[iCount].GetComponent<Camera>().depth;
            }
        }
        return 0;
    }
    void UpdateCameraBase()
    {
        m_fMinRenderDepth = float.MinValue;
        int iCount = m_cCameraBaseList.Count;
        if (iCount > 0)
        {
            int i, j;

            m_cCameraBaseSortedList = new CameraBase[iCount];

            for (i = 0; i < iCount; i++)
            {
                m_cCameraBaseSortedList[i] = m_cCameraBaseList[i] as CameraBase;

                // Example: hide-back cameras at depths 2 and 5 leave the minimum at 5, so every
                // camera below depth 5 is skipped when rendering.
                if (m_cCameraBaseSortedList[i].isHideBackCamera)
                {
                    float d = m_cCameraBaseSortedList[i].GetComponent<Camera>().depth;
                    if (m_fMinRenderDepth < d) m_fMinRenderDepth = d;
                }
            }
            // Exchange sort that swaps whenever an earlier entry has a strictly greater depth,
            // leaving the array in ascending depth order.
            for (i = 0; i < iCount - 1; i++)
            {
                for (j = i + 1; j < iCount; j++)
                {
                    float fDepthA = m_cCameraBaseSortedList[i].GetComponent<Camera>().depth;
                    float fDepthB = m_cCameraBaseSortedList[j].GetComponent<Camera>().depth;

                    if (fDepthA > fDepthB)
                    {
                        CameraBase tt;
                        tt = m_cCameraBaseSortedList[i];
                        m_cCameraBaseSortedList[i] = m_cCameraBaseSortedList[j];
                        m_cCameraBaseSortedList[j] = tt;
                    }
                }
            }
        }
        else m_cCameraBaseSortedList = null;
    }
    /// <summary>
    /// The texture is threaded through every drawn camera: each may replace it in
    /// SetupTargetTexture, PrePostEffect or PostEffect, and the last one is returned. With no
    /// cameras the input comes back unchanged.
    /// </summary>
    public static RenderTexture RenderAll(RenderTexture tex)
    {
        if (m_cCameraBaseSortedList != null)
        {
            int i;

            for (i = 0; i < m_cCameraBaseSortedList.Length; i++)
            {
                if (m_cCameraBaseSortedList[i].isShow == false) continue;

                UnityEngine.Camera cam = m_cCameraBaseSortedList[i].GetComponent<Camera>();

                if (cam.depth >= m_fMinRenderDepth)
                {
                    tex = m_cCameraBaseSortedList[i].SetupTargetTexture(tex);
                    tex = m_cCameraBaseSortedList[i].PrePostEffect(tex);

                    cam.targetTexture = tex;

                    cam.Render();

                    tex = m_cCameraBaseSortedList[i].PostEffect(tex);
                }
            }
        }

        return tex;
    }
    protected override void OnStart()
    {
        base.OnStart();

        Vector3 vScreenPos = Vector3.zero;
        if (objScreen != null)
        {
            vScreenPos = objScreen.transform.position;

            float w, h;
            Renderer r = this.objScreen.GetComponent<Renderer>();

            if (r != null && r.GetType() == typeof(SpriteRenderer))
            {
                SpriteRenderer sr = r as SpriteRenderer;
                // A sprite gives its pixel size times the scale; other renderers are treated as
                // 100 pixels per unit of scale and then hidden.
                w = this.objScreen.transform.localScale.x * sr.sprite.rect.width;
                h = this.objScreen.transform.localScale.y * sr.sprite.rect.height;
            }
            else
            {
                w = this.objScreen.transform.localScale.x * 100;
                h = this.objScreen.transform.localScale.y * 100;

                if (r != null) r.enabled = false;
            }

            // 背景表示窓が画面の遥か大きい時は、16:9 以上の比率では歪むのでその分を調整する。 
            if (objScreen.GetComponent<ZENNEDEXAspectCorrect>() == null)
            {
                w += CameraMain.Instance.wxScreenAdd * 100 * 2;
                h += CameraMain.Instance.wyScreenAdd * 100 * 2;
            }
            else
            {
                vScreenPos -= objScreen.GetComponent<ZENNEDEXAspectCorrect>().GetCorrectOffset();
            }

            // Dividing by 100 turns the pixel size back into world units, centred on the origin.
            screenRect = new Rect(-w * 0.5f * 0.01f, -h * 0.5f * 0.01f, w * 0.01f, h * 0.01f);

            {
                // Example: w = 960, wxScreen = 1920, no offsets and the screen at x = 0 give a
                // size of 0.5 and a start of (0 - 480) / 1920 + 0.5 = 0.25.
                DISP_SIZE_X = (w + this.viewportOffsetSize.x * 100) / CameraMain.Instance.wxScreen;
                DISP_SIZE_Y = (h + this.viewportOffsetSize.y * 100) / CameraMain.Instance.wyScreen;
                DISP_START_X = ((this.objScreen.transform.position.x + this.viewportOffsetPos.x) * 100 - (w + this.viewportOffsetSize.x * 100) * 0.5f) / CameraMain.Instance.wxScreen + 0.5f;
                DISP_START_Y = ((this.objScreen.transform.position.y + this.viewportOffsetPos.y) * 100 - (h + this.viewportOffsetSize.y * 100) * 0.5f) / CameraMain.Instance.wyScreen + 0.5f;
                // A negative start is clamped to 0 without shrinking the size, while a right or
                // top overflow is trimmed so start plus size stays at 1.
                if (DISP_START_X < 0) DISP_START_X = 0;
                if (DISP_START_X + DISP_SIZE_X > 1) DISP_SIZE_X = 1 - DISP_START_X;
                if (DISP_START_Y < 0) DISP_START_Y = 0;
                if (DISP_START_Y + DISP_SIZE_Y > 1) DISP_SIZE_Y = 1 - DISP_START_Y;
            }

            // The screen child moves to the origin on x and y, which matches the centred
            // screenRect; its z is kept.
            objScreen.transform.position = new Vector3(0, 0, objScreen.transform.position.z);
        }

        UpdateCameraRect();

        if (objectOffset != null)
        {
            for (int i = 0; i < objectOffset.Length; i++)
            {
                // Offset objects are shifted by the screen's original x and y (minus any aspect
                // correction offset) so they keep their place relative to it; z is left unchanged.
                Vector3 vMove = objectOffset[i].transform.position - vScreenPos;
                vMove.z = objectOffset[i].transform.position.z;
                objectOffset[i].transform.position = vMove;
            }
        }

        // Added only when missing, so the event system can raycast 2D colliders through this
        // camera.
        if (GetComponent<UnityEngine.EventSystems.Physics2DRaycaster>() == null) gameObject.AddComponent<UnityEngine.EventSystems.Physics2DRaycaster>();
    }
    protected virtual RenderTexture PrePostEffect(RenderTexture srcTexture)
    {
        return srcTexture;
    }
    protected virtual RenderTexture PostEffect(RenderTexture srcTexture)
    {
        return srcTexture;
    }

    /// <summary>
    /// The default just targets the given texture and returns it; an override may return another
    /// texture, which RenderAll then assigns and passes to the next camera.
    /// </summary>
    protected virtual RenderTexture SetupTargetTexture(RenderTexture targetTexture)
    {
        UnityEngine.Camera cam = GetComponent<Camera>();

        cam.targetTexture = targetTexture;

        return targetTexture;
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();

        UnityEngine.Camera camera = this.GetComponent<UnityEngine.Camera>();

        if (this.IsNormalCamera())
        {
            // Reapplied every frame so a change to the post-effect setting or to isRender takes
            // effect without a restart.
            if (LocalSettingData.Instance.isUsePostEffect)
            {
                camera.enabled = false;
            }
            else
            {
                camera.enabled = this.isRender;
                // Clearing the target makes the camera draw to the screen when RenderAll is not
                // driving it.
                camera.targetTexture = null;
            }
        }
        this.UpdateCameraRect();
    }
    protected virtual void UpdateCameraRect()
    {
        UnityEngine.Camera camera = GetComponent<UnityEngine.Camera>();
        CameraMain.SetCameraRect(camera, new Rect(DISP_START_X, DISP_START_Y, DISP_SIZE_X, DISP_SIZE_Y));
    }
    public Rect GetDispRect()
    {
        return new Rect(DISP_START_X, DISP_START_Y, DISP_SIZE_X, DISP_SIZE_Y);
    }

    void MoveChildObject(GameObject obj, Vector3 ofs)
    {
        foreach (Transform c in obj.transform)
        {
            c.transform.position = new Vector3(c.transform.position.x - ofs.x, c.transform.position.y - ofs.y, c.transform.position.z);
            MoveChildObject(c.gameObject, ofs);
        }
    }
    public Rect GetViewRect()
    {
        // Turns the viewport fractions back into world units, centred on the origin, the reverse
        // of the scaling in OnStart.
        float w = DISP_SIZE_X * CameraMain.Instance.wxScreen * 0.01f;
        float h = DISP_SIZE_Y * CameraMain.Instance.wyScreen * 0.01f;
        return new Rect(-w * 0.5f, -h * 0.5f, w, h);
    }
    public bool IsInsideGlobalPixel(Vector3 globalPixel)
    {
        Camera camera = GetComponent<UnityEngine.Camera>();
        return camera.IsInsideGlobalPixel(globalPixel);
    }
    public Vector3 GlobalPixel2Pos(Vector3 globalPixel)
    {
        Camera camera = GetComponent<UnityEngine.Camera>();
        return camera.GlobalPixel2Pos(globalPixel);
    }
    public Vector3 Pos2GlobalPixel(Vector3 pos)
    {
        Camera camera = GetComponent<UnityEngine.Camera>();
        return camera.Pos2GlobalPixel(pos);
    }

    public Vector3 ConvPos(CameraBase fromCamera, Vector3 fromPos)
    {
        // Converts through global pixels, so a point seen by one camera maps to the same screen
        // spot in this camera's space.
        var fromGlobalPixel = fromCamera.Pos2GlobalPixel(fromPos);
        var toPos = this.GlobalPixel2Pos(fromGlobalPixel);
        return toPos;
    }
}
