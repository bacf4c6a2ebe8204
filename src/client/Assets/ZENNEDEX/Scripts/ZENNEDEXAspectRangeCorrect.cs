/*
 * Every frame, moves and stretches this object by the screen extras from CameraMain.Instance,
 * weighted per edge by the four public factors. Awake snapshots the starting position, scale and
 * draw-window size, and each update rebuilds from those, so the offsets never pile up. With a
 * ZENNEDEXDrawWindow present its size is stretched, otherwise the local scale.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// ZENNEDEXAspectRatnge相当のKTUIDrawWindowパラメータを計算して入力
/// </summary>
public class ZENNEDEXAspectRangeCorrect : MonoBehaviour
{
    Vector3 posBase;
    Vector3 scaleBase;
    ZENNEDEXDrawWindow window;
    Vector2 windowSize;

	/// <summary>
	/// Per-edge weights: left and right scale wxScreenAdd, up and down scale wyScreenAdd, and zero
	/// keeps that edge fixed.
	/// </summary>
	public float correctScaleX_L = 0f;
	public float correctScaleX_R = 0f;
	public float correctScaleY_U = 0f;
	public float correctScaleY_D = 0f;

	void Awake()
	{
        posBase = transform.localPosition;
        scaleBase = transform.localScale;
        window = GetComponent<ZENNEDEXDrawWindow>();
        if (window != null)
        {
            windowSize = window.size;
        }

		UpdateCorrectInfo();
    }


	//更新処理
	void Update()
	{
		UpdateCorrectInfo();
	}


	void UpdateCorrectInfo()
	{
		if(CameraMain.Instance != null){ // ロード中に存在しなくなる可能性アリ
            
			float parentScaleX = 1f;
			float parentScaleY = 1f;
            if (transform.parent != null)
            {
                parentScaleX = transform.parent.lossyScale.x;
                parentScaleY = transform.parent.lossyScale.y;
                // A parent scale below 1e-05, zero or negative included, falls back to 1 so the
                // divisions stay finite.
                if (parentScaleX < 1e-05f)
                    parentScaleX = 1f;
                if (parentScaleY < 1e-05f)
                    parentScaleY = 1f;
            }

            // The x term reduces to wxScreenAdd*(R-L), so with L=1, R=0, wxScreenAdd=0.1 and
            // parent scale 1 it shifts x by -0.1 while the width grows by 0.2, and only the left
            // edge moves out.
            transform.localPosition = new Vector3(
                posBase.x + CameraMain.Instance.wxScreenAdd * 2f * (-correctScaleX_L + (correctScaleX_L + correctScaleX_R) * 0.5f) / parentScaleX,
                posBase.y + CameraMain.Instance.wyScreenAdd * 2f * (-correctScaleY_D + (correctScaleY_U + correctScaleY_D) * 0.5f) / parentScaleY,
                posBase.z);

            if (window != null)
            {
                window.size = new Vector2(
                    windowSize.x + (correctScaleX_L + correctScaleX_R) * CameraMain.Instance.wxScreenAdd * 2f / parentScaleX,
                    windowSize.y + (correctScaleY_U + correctScaleY_D) * CameraMain.Instance.wyScreenAdd * 2f / parentScaleY);
            }
            else
            {
                transform.localScale = new Vector3(
                    scaleBase.x + (correctScaleX_L + correctScaleX_R) * CameraMain.Instance.wxScreenAdd * 2f / parentScaleX,
                    scaleBase.y + (correctScaleY_U + correctScaleY_D) * CameraMain.Instance.wyScreenAdd * 2f / parentScaleY,
                    scaleBase.z);
            }
		}
	}
}
