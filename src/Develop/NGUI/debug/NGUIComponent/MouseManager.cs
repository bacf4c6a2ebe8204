/*
 * Defines combinable gesture flags and a singleton manager that turns screen pixels into world
 * units and sorts direction vectors into angular sectors. Gesture values combine bitwise, and
 * IsSet reports whether two values share any bit. The multi-touch event parameter keeps copies of
 * the first touch points, but reads position, vector and length live from its input plane. At
 * start the manager records the longer screen side and derives the pixel-to-world factor from
 * CameraMain's world screen size.
 */
using UnityEngine;

public enum MouseProcessType
{
    BIT_PROCESS_NULL        =   0x0,     //無動作
    BIT_PROCESS_CLICK       =   0x1,     //單一點擊
    BIT_PROCESS_TAP         =   0x2,     //單一點擊指定時間
    BIT_PROCESS_SLIDE       =   0x4,     //滑動
    BIT_PROCESS_ZOOM        =   0x8,     //放大
    BIT_PROCESS_SHORT_TAP   =   0x10,    //短按
    BIT_PROCESS_SHORT_TAP_END = 0x20,    //短按結束
    BIT_PROCESS_NORMAL = BIT_PROCESS_CLICK | BIT_PROCESS_TAP |
                         BIT_PROCESS_SLIDE | BIT_PROCESS_SHORT_TAP,
    Process = BIT_PROCESS_NORMAL,
    LongTouch = BIT_PROCESS_CLICK | BIT_PROCESS_TAP,
    Flick = BIT_PROCESS_CLICK | BIT_PROCESS_SLIDE,
};
public static class MouseProcessTypeExtension
{
    /// <summary>
    /// True when any bit of s is also set in d, not only when all are, so Flick.IsSet(Process) is
    /// true.
    /// </summary>
    public static bool IsSet(this MouseProcessType d, MouseProcessType s)
    {
        if ((d & s) == 0)
            return false;
        return true;
    }
}

public class MouseManager_EventParam_MultiTouch
{
    public MouseManager_InputPlane device;
    public MouseManager_InputPlane.PointDevice[] pointDevices;
    /// <summary>
    /// Reads the device at call time, so the value follows later input-plane updates rather than
    /// the moment of construction.
    /// </summary>
    public Vector3 posGlobal
    {
        get { return device.multiTouchEndPos; }
    }
    public Vector3 vect
    {
        get { return device.multiTouchPosVector; }
    }
    public float length
    {
        get { return device.multiTouchLength; }
    }

    /// <summary>
    /// t must hold at least nTouchs entries; zero or negative nTouchs leaves pointDevices null
    /// instead of empty.
    /// </summary>
    public MouseManager_EventParam_MultiTouch(MouseManager_InputPlane d, MouseManager_InputPlane.PointDevice[] t, int nTouchs)
    {
        device = d;
        if (nTouchs > 0)
        {
            pointDevices = new MouseManager_InputPlane.PointDevice[nTouchs];
            for (int i = 0; i < nTouchs; i++)
                pointDevices[i] = t[i];
        }
        else
            pointDevices = null;
    }
}

public class MouseManager : CameraBase {
    private static MouseManager __instance = null;
    /// <summary>
    /// Each construction overwrites the shared instance, so the most recent one wins.
    /// </summary>
    private MouseManager()
    {
        __instance = this;
    }
    public static MouseManager Instance
    {
        get { return __instance; }
    }

    public MouseManager_InputPlane inputPlane;

    // 最長螢幕長寬
    public float SCREEN_LENGTH_MAX { get; set; }

	// Use this for initialization
	protected override void OnStart () {
        base.OnStart();
        if (Screen.width < Screen.height)
        {
            SCREEN_LENGTH_MAX = Screen.height;
        }
        else
        {
            SCREEN_LENGTH_MAX = Screen.width;
        }
        OnUpdateScreenSize();
	}

    public float fMousePos2Pos { get; set; }
    public void OnUpdateScreenSize()
    {
        // If the pixel screen is relatively wider than the world view, height sets the scale;
        // otherwise width does, giving world units per pixel scaled by 1/100.
        if (CameraMain.Instance.wxScreen / CameraMain.Instance.wyScreen < ((float)Screen.width / Screen.height))
            fMousePos2Pos = CameraMain.Instance.wyScreen / Screen.height * (1f / 100f);
        else
            fMousePos2Pos = CameraMain.Instance.wxScreen / Screen.width * (1f / 100f);
    }

    // 撤掉MouseDown
    public void ResetMouseDown()
    {
        inputPlane.ResetMouseDown();
    }

    public static Vector3 GetDirection(Vector3 v)
    {
        Vector3 ret = v.Duplicate();
        ret.Normalize();
        return ret;
    }

    //暫時無用
    public static Vector3 GetDirection(Vector3 v, int nDivide, float fAngleOffset = 0)
    {
        Vector3 ret = v.Duplicate();
        ret.Normalize();
        return ret;
    }

    public static int GetAngleID(Vector3 v, int nDivide, float fAngleOffset = 0)
    {
        Vector3 vDir_v = GetDirection(v);
        // Atan2(x, y) measures radians from the +y axis toward +x, so (0,1) gives 0 and (1,0)
        // gives π/2.
        float fDeltaAngle = Mathf.Atan2(vDir_v.x, vDir_v.y);
        if (nDivide > 0)
        {
            fAngleOffset *= Mathf.Deg2Rad;
            float fAngle = Mathf.PI * 2 / nDivide;
            // The half-sector shift centres sector 0 on the offset direction. With nDivide 4 and
            // no offset, (1,0) gives (π/2 + π/4)/(π/2) = 1.5, which becomes sector 1.
            fDeltaAngle += fAngle * 0.5f - fAngleOffset;
            while (fDeltaAngle < 0)
            {
                fDeltaAngle += Mathf.PI * 2;
            }
            return (int)(fDeltaAngle / fAngle);
        }
        // A non-positive nDivide has no sectors, so -1 is returned.
        return -1;
    }

    public static float GetAngle(Vector3 v, int nDivide = 0, float fAngleOffset = 0)
    {
        if (nDivide > 0)
        {
            float fAngle = Mathf.PI * 2 / nDivide;
            // The snapped result is in degrees within -180..180, while the undivided path below
            // returns radians.
            return Mathf.DeltaAngle(0, (fAngle * GetAngleID(v, nDivide, fAngleOffset) + fAngleOffset * Mathf.Deg2Rad) * Mathf.Rad2Deg);
        }
        Vector3 vDir_v = GetDirection(v);
        return Mathf.Atan2(vDir_v.x, vDir_v.y);
    }

    public float slideLimitSP = 3f;
    public float slideLimitWeb = 1f;
    public float tapTime = 0.5f;

    public float autoSlideLength = 2f;
}
