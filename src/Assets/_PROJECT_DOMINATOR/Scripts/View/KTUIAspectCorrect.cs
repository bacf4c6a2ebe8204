/*
 * Shifts an object away from the position and scale it had at Awake by the screen margins from
 * CameraMain.Instance, times the correction rates, and reapplies this every frame. The position
 * offset is divided by the parent's lossy scale, so the margin holds in world units. With a
 * KTUIDrawWindow present, its size is grown instead of localScale. GetCorrectOffset reports the
 * current shift from the stored base.
 */
using UnityEngine;

public class KTUIAspectCorrect : MonoBehaviour
{
    //バックアップした初期状態の位置座標
    private Vector3 posBase;
    private Vector3 scaleBase;

    //画面端の隙間に対してOffsetさせる場合のRate
    public float correctX = 0;
    public float correctY = 0;
    public float correctScaleX = 0;
    public float correctScaleY = 0;

    //KTUIDrawWindowを使っている場合はこれを使用する
    private KTUIDrawWindow window;
    private Vector2 windowSize;

    void Awake()
    {
        posBase = transform.localPosition;
        scaleBase = transform.localScale;
        window = GetComponent<KTUIDrawWindow>();
        if (window != null)
        {
            windowSize = window.size;
        }
        UpdateCorrectInfo();
    }

    void Start()
    {
    }

    void Update()
    {
        UpdateCorrectInfo();
    }

    //修正量取得（位置のオフセット値のみ取得）
    public Vector3 GetCorrectOffset()
    {
        return transform.localPosition - posBase;
    }

    //基準位置更新処理
    void UpdateCorrectInfo()
    {
        if (CameraMain.Instance != null)
        {
            //親オブジェクトがあればスケール修正要素になる
            float parentScaleX = 1.0f;
            float parentScaleY = 1.0f;
            // Parent scales below 0.00001, negative ones included, count as 1. For example,
            // wxScreenAdd 40, correctX 0.5 and parent scale 2 move the object by 10 local units.
            if (transform.parent != null)
            {
                parentScaleX = transform.parent.lossyScale.x;
                parentScaleY = transform.parent.lossyScale.y;
                if (parentScaleX < 0.00001f)
                {
                    parentScaleX = 1.0f;
                }
                if (parentScaleY < 0.00001f)
                {
                    parentScaleY = 1.0f;
                }
            }

            //板ポリ座標
            transform.localPosition = new Vector3(posBase.x + CameraMain.Instance.wxScreenAdd * correctX / parentScaleX,
                                                    posBase.y + CameraMain.Instance.wyScreenAdd * correctY / parentScaleY,
                                                    posBase.z
                                                    );

            //板ポリスケール
            if (window != null)
            {
                // Size grows from the window size read at Awake, so repeated calls never
                // accumulate.
                window.size = new Vector2(windowSize.x + CameraMain.Instance.wxScreenAddRate * correctScaleX,
                    windowSize.y + CameraMain.Instance.wyScreenAddRate * correctScaleY);
            }
            else
            {
                transform.localScale = new Vector3(scaleBase.x + CameraMain.Instance.wxScreenAddRate * correctScaleX,
                                                    scaleBase.y + CameraMain.Instance.wyScreenAddRate * correctScaleY,
                                                    scaleBase.z);
            }
        }
    }
}
