/*
 * Derives UV-space rectangles for the map view from the scale and the transform size: the visible
 * size, the range the scroll center may take inside scrollRect, and the rectangle around a given
 * center.
 */
using UnityEngine;

// 地図の表示範囲（UV）とスクロール可能範囲。scroll は表示中央の UV 座標
public partial class KTUIDrawmap
{
    // 表示範囲の大きさ（UV）。メッシュの長辺が 1/拡大率 にあたる
    Vector2 GetViewSize(float fScale)
    {
        float fBase = GetScaleBase() / fScale;
        return new Vector2(this.transform.localScale.x * fBase, this.transform.localScale.y * fBase);
    }

    // scroll が取りうる範囲（表示範囲が scrollRect からはみ出さない中央位置）
    void GetScrollRect(out Rect rect)
    {
        Vector2 half = GetViewSize(this.scale) / 2f;
        float xMin = this.scrollRect.xMin + half.x;
        float xMax = this.scrollRect.xMax - half.x;
        float yMin = this.scrollRect.yMin + half.y;
        float yMax = this.scrollRect.yMax - half.y;
        // When the view is wider than scrollRect, the center is fixed at the middle of scrollRect.
        // For example, a scrollRect 1 wide with a view 1.2 wide gives xMin 0.6 > xMax 0.4.
        if (xMin > xMax) {
            xMin = xMax = this.scrollRect.center.x;
        }
        if (yMin > yMax) {
            yMin = yMax = this.scrollRect.center.y;
        }
        rect = new Rect(xMin, yMin, xMax - xMin, yMax - yMin);
    }

    // center を中央にした表示範囲（UV）。ピンチ中のはみ出し分（m_fScaleAdd）も含める
    void GetUVRect(out Rect rect, Vector2 center)
    {
        Vector2 size = GetViewSize(this.scale * m_fScaleAdd);
        rect = new Rect(center - size / 2f, size);
    }
}
