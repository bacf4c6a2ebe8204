/*
 * Switches list item mouse colliders on for items that overlap the viewport and off for the rest,
 * when isUseVisibleRect is on. Each frame UpdateVisibleRect recomputes the visible area in item
 * coordinates and sets isNeedVisibleRectCheck when it moved. CheckVisibleRectItems then tests the
 * item centres that AddListItem stored in showItemList and sets isNeedVisibleRectUpdate if the
 * visible set changed. UpdateVisibleRectItems finally toggles the colliders, so each step runs
 * only after the one before it has found a change.
 */
using UnityEngine;

/// <summary>
/// 스크롤 리스트 박스.
/// </summary>
public partial class KTUIListBox : ExMonoBehaviour
{
    private void UpdateVisibleRect()
    {
        if (isUseVisibleRect == false)
        {
            return;
        }

        if (objectDrag == null)
        {
            return;
        }

        if (boxCollider == null)
        {
            return;
        }


        Vector3 objectDragPos = objectDrag.transform.localPosition;
        Vector3 moveRange = boundsMove.min;

        // The viewport height in world units is twice the orthographic size, and the width follows
        // the box collider's aspect, e.g. size 3 with a 4 by 2 collider gives h 6 and w 12.
        float h = cameraViewport.orthographicSize * 2;
        float w = h * boxCollider.size.x / boxCollider.size.y;

        float paddingLeft = 0;
        float paddingRight = 0;
        float paddingTop = 0;
        float paddingBottom = 0;

        float totalW = w + paddingLeft + paddingRight;
        float totalH = h + paddingTop + paddingBottom;

        // The rect is taken relative to the drag object's offset from boundsMove.min; every
        // padding is zero, so totalW and totalH equal w and h.
        float visibleXMax = moveRange.x - objectDragPos.x + paddingLeft;
        float visibleXMin = visibleXMax - totalW;

        float visibleYMax = moveRange.y - objectDragPos.y + paddingTop;
        float visibleYMin = visibleYMax - totalH;
        // Changes under 0.001 on every edge are ignored, so an idle list does not start a new item
        // check each frame.
        if (Mathf.Abs(visibleXMax - visibleRect.xMax) < 0.001f
            && Mathf.Abs(visibleXMin - visibleRect.xMin) < 0.001f
            && Mathf.Abs(visibleYMax - visibleRect.yMax) < 0.001f
            && Mathf.Abs(visibleYMin - visibleRect.yMin) < 0.001f)
        {
            return;
        }

        visibleRect.xMax = visibleXMax;
        visibleRect.xMin = visibleXMin;
        visibleRect.yMax = visibleYMax;
        visibleRect.yMin = visibleYMin;

        isNeedVisibleRectCheck = true;
    }

    private void CheckVisibleRectItems()
    {
        if (isUseVisibleRect == true)
        {
            if (showItemList != null)
            {
                int count = showItemList.Count;
                var tempList = new System.Collections.Generic.List<VisibleItemListItems>();
                for (int i = 0; i < count; ++i)
                {
                    var v = showItemList[i];
                    // Only the scroll axis is tested, Y when isFixX and X otherwise, and every
                    // item takes the size of the last added item, recentItemBound, as its extent
                    // around its stored centre.
                    if (isFixX)
                    {
                        if (v.cy - recentItemBound.height * 0.5f > visibleRect.y + visibleRect.height
                            || v.cy + recentItemBound.height * 0.5f < visibleRect.y)
                        {
                            continue;
                        }
                    }
                    else
                    {
                        if (v.cx - recentItemBound.width * 0.5f > visibleRect.x + visibleRect.width
                            || v.cx + recentItemBound.width * 0.5f < visibleRect.x)
                        {
                            continue;
                        }
                    }

                    tempList.Add(new VisibleItemListItems(i));
                }
                bool shouldUpdate = false;
                // The new set replaces the old one only when its count or any index in order
                // differs, so colliders are not toggled again for an unchanged view.
                if (visibleItemList == null || tempList.Count != visibleItemList.Length)
                {
                    shouldUpdate = true;
                }
                if (shouldUpdate == false)
                {
                    int currentCount = tempList.Count;
                    for (int i = 0; i < currentCount; i++)
                    {
                        if (tempList[i].nShowIndex != visibleItemList[i].nShowIndex)
                        {
                            shouldUpdate = true;
                            break;
                        }
                    }
                }
                if (shouldUpdate)
                {
                    visibleItemList = tempList.ToArray();
                    isNeedVisibleRectUpdate = true;
                }
            }
        }
        // Cleared even when the feature is off or no items were added, so the check does not
        // repeat every frame.
        isNeedVisibleRectCheck = false;
    }
    private void UpdateVisibleRectItems()
    {
        if (visibleItemList == null)
            return;
        int count = visibleItemList.Length;
        // With nothing visible the method returns before touching any collider and leaves
        // isNeedVisibleRectUpdate set, so it runs again next frame.
        if (count <= 0)
            return;

        // All colliders are turned off first and only the visible indices are turned back on;
        // those indices are positions in showItemList, so both lists must keep the same order.
        foreach (var v in showItemList)
        {
            if (v.collider != null && v.collider.enabled)
            {
                v.collider.enabled = false;
            }
        }

        for (int i = 0; i < count; ++i)
        {
            int index = visibleItemList[i].nShowIndex;
            var v = showItemList[index];
            if (v.collider != null && v.collider.enabled == false)
            {
                v.collider.enabled = true;
            }
        }
        isNeedVisibleRectUpdate = false;
    }
}
