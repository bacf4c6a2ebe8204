using UnityEngine;

/// <summary>
/// 스크롤 리스트 박스.
/// </summary>
public partial class KTUIListBox : ExMonoBehaviour
{
    /// <summary>
    /// 스페이스 추가.
    /// </summary>
    /// <param name="fSpace">스페이스 크기.</param>
    public void AddSpace(float fSpace)
    {
        // 스페이스 문자열.
        GameObject obj = new GameObject("Space");

        // 그냥 Bound를 얻기 위해..
        KTUIBoundObject scriptBoundObject = obj.AddComponent<KTUIBoundObject>();
        scriptBoundObject.bound = new Rect(0, 0, fSpace, fSpace);

		// 리스트 아이템 추가
		AddListItem(obj);
    }

    /// <summary>
    /// 리스트 아이템 추가.
    /// </summary>
    /// <param name="obj">추가할 아이템.</param>
    public void AddListItem(GameObject obj)
    {
		// 스케일로 정렬 보장.
		obj.transform.localScale = new Vector3(
			obj.transform.localScale.x * itemScaleOverride,
			obj.transform.localScale.y * itemScaleOverride,
			obj.transform.localScale.z);

        // 아이템의 실제 영역.
        Rect boundItem = obj.GetBound(true, false);

        // 추가될 아이템의 위치 값.
        float fPosX, fPosY;

        float fPosZ = -1f;

        // 가로로 추가할 경우라면.
        if (isVerticalAdd)
        {
            // 추가될 라인의 인덱스.
            int nAddLine = nItems % nLineItems;

            // 라인의 간격을 고정할 경우라면..
            if (fixLineSpace)
            {
                // X축의 여백 크기를 구함.
                float fSpaceX = (range.width - (boundItem.width * nLineItems + itemSpaceX * (nLineItems - 1))) * 0.5f;

                // 위치를 구함.
                fPosX = fSpaceX - range.width * 0.5f + nAddLine * (boundItem.width + itemSpaceX) - boundItem.xMin;
            }
            else
            {
                fPosX = range.width * (((float)nAddLine + 0.5f) / nLineItems - 0.5f);
            }

            // Y축의 아이템 간격은 최대, 최소의 언저리에서 간격을 준다.
            fPosY = boundsItems.min.y - (boundItem.yMax + itemSpaceY);
        }
        else
        {
            // 추가될 라인의 인덱스.
            int nAddLine = nItems % nLineItems;

            // 라인의 간격을 고정할 경우라면..
            if (fixLineSpace)
            {
                // Y축의 여백 크기를 구함.
                float fSpaceY = (range.height - (boundItem.height * nLineItems + itemSpaceY * (nLineItems - 1))) * 0.5f;

                // 위치를 구함.
                fPosY = -fSpaceY + range.height * 0.5f - nAddLine * (boundItem.height + itemSpaceY) - boundItem.height * 0.5f;
            }
            else
            {
                fPosY = range.height * (((float)nAddLine + 0.5f) / nLineItems - 0.5f);
            }

            // X축의 아이템 간격은 최대, 최소의 언저리에서 간격을 준다.
            fPosX = boundsItems.max.x + (-boundItem.xMin + itemSpaceX);
        }

        // 콜라이더 백업.
        MouseCollider collider = obj.GetCollider();
        Vector2 vecColliderCenter;
        if (collider == null)
        {
            vecColliderCenter = Vector2.zero;
        }
        else
        {
            vecColliderCenter = new Vector2(collider.center.x, collider.center.y);
        }

        // 원래 스케일값 저장.
        Vector3 vecLocalScaleBackup = obj.transform.localScale;

        // 추가될 객체의 부모 설정.
        obj.transform.parent = objectDrag.transform;

        // 로컬 스케일 복구.
        obj.transform.localScale = vecLocalScaleBackup;

        // 위치 설정.
        obj.transform.localPosition = new Vector3(fPosX, fPosY, fPosZ);

        // objectDrag 트리의 모든 객체의 레이어
        obj.SetLayerChildAll(objectViewport, 0);

        if (collider != null)
        {
            // 무브 시킬 위치때문에 콜라이더 로컬 위치가 변했으니..
            collider.center = vecColliderCenter;
        }

        // 갱신할 객체 수.
        nItems += 1;

        // 1개의 라인이 추가 되었다면..
        if ((nItems % nLineItems) == 0)
        {
            // 새로..
            boundsItems = objectDrag.CalcBounds();
        }

        // 리스트의 갱신을 요하고..
        isUpdateListItem = true;

        // 최근 아이템의 영역.
        recentItemBound = boundItem;

        // 스크롤바에 객체의 개체 실행 함수를 넣는다..
        if (objectScrollBar_Bar != null)
        {
			KTUIScrollBar.RegisterScrolledItem(objectScrollBar_Bar, obj);
        }

        // Add new item to show items list.
        if (isUseVisibleRect)
        {
            if (showItemList == null)
            {
                showItemList = new System.Collections.Generic.List<ShowItemListItems>();
            }
            showItemList.Add(new ShowItemListItems(fPosX, fPosY, obj.GetCollider()));
        }
    }

    /// <summary>
    /// 리스트 갱신!.
    /// </summary>
    public void UpdateListItem()
    {
        // boundsItems는 오브젝트 드래그에 캐싱된 아이템들의 영역.
        // Bounds -> center는 중앙, max는 최대 위치, min은 최소 위치, size는 영역.
		boundsItems = objectDrag.CalcBounds();

        float fDiffMinX = 0;
        float fDiffMaxX = 0;
        float fDiffMinY = 0;
        float fDiffMaxY = 0;

        // 가로로 드래그가 가능한 경우만..
        if (isFixX == false)
        {
            fDiffMinX = boxCollider.size.x * 0.5f - boundsItems.max.x;
            fDiffMaxX = -1 * boxCollider.size.x * 0.5f - boundsItems.min.x;
            if (fDiffMaxX < fDiffMinX)
            {
                fDiffMinX = fDiffMaxX;
            }
        }

        // 세로로 드래그가 가능한 경우만..
        if (isFixY == false)
        {
            fDiffMinY = boxCollider.size.y * 0.5f - boundsItems.max.y;
            fDiffMaxY = -1 * boxCollider.size.y * 0.5f - boundsItems.min.y;
            if (fDiffMaxY < fDiffMinY)
            {
                fDiffMaxY = fDiffMinY;
            }
        }

        // 드래그 이동 영역 계산.
        boundsMove = new Bounds();
        boundsMove.min = new Vector3(fDiffMinX - fSafeRange, fDiffMinY - fSafeRange, objectDrag.transform.localPosition.z);
        boundsMove.max = new Vector3(fDiffMaxX + fSafeRange, fDiffMaxY + fSafeRange, objectDrag.transform.localPosition.z);
        isNeedVisibleRectCheck = true;

        // 갱신 완료.
        isUpdateListItem = false;
    }

    /// <summary>
    /// 뷰포트를 계산한다.
    /// </summary>
    private void UpdateCameraViewport()
    {
        // 카메라 인셋을 제한.
        Rect rectInset = CameraMain.GetCameraRect(new Rect(0, 0, 1.0f, 1.0f), cameraViewport.targetTexture);

        // 스크린 공간에서의 박스 콜라이더 하단부의 모서리 좌표를 구함.
        Vector2 vecScreenToWorldPoint = GameMath.Point2Screen(new Vector2(
                transform.position.x + (boxCollider.center.x - boxCollider.size.x * 0.5f) * transform.lossyScale.x,
                transform.position.y + (boxCollider.center.y - boxCollider.size.y * 0.5f) * transform.lossyScale.y), cameraViewport);

        // 렌더 위치.
        Rect rectScreen = new Rect(vecScreenToWorldPoint.x, vecScreenToWorldPoint.y,
            boxCollider.size.x * transform.lossyScale.x * GameDefine.fPointX2ScreenX * rectInset.width,
            boxCollider.size.y * transform.lossyScale.y * GameDefine.fPointY2ScreenY * rectInset.height);

        // 줌인 줌아웃.
        cameraViewport.orthographicSize = (CameraMain.Instance.GetOrthographicSize() * rectScreen.height) / CameraMain.GetCameraHeightRate(cameraViewport);

        // 카메라 영역 변경.
        cameraViewport.rect = rectScreen;

        // Render
        objectViewport.GetComponent<CameraBase>().isRender = this.isRender;

        if (cameraParent != null)
        {
            // 부모 카메라 영역을 체크.
            if (rectScreen.xMin < cameraParent.rect.xMin)
            {
                rectScreen.xMin = cameraParent.rect.xMin;
                rectScreen.xMax -= cameraParent.rect.xMin - rectScreen.xMin;
            }
            if (rectScreen.yMin < cameraParent.rect.yMin)
            {
                rectScreen.yMin = cameraParent.rect.yMin;
                rectScreen.yMax -= cameraParent.rect.yMin - rectScreen.yMin;
            }
            if (rectScreen.xMax > cameraParent.rect.xMax)
            {
                rectScreen.xMax = cameraParent.rect.xMax;
                rectScreen.xMin += rectScreen.xMax - cameraParent.rect.xMax;
            }
            if (rectScreen.yMax > cameraParent.rect.yMax)
            {
                rectScreen.yMax = cameraParent.rect.yMax;
                rectScreen.yMin += rectScreen.yMax - cameraParent.rect.yMax;
            }
        }
        // 영역이 비정상인 경우라면.. 버그 등이 있을 수 있으니.. 렌더 중지.
        if (rectScreen.width <= 0f || rectScreen.height <= 0f)
        {
            objectViewport.GetComponent<CameraBase>().isRender = false;
        }
    }

    /// <summary>
    /// 입력된 위치를 스크롤 영역내로 클리핑한다.
    /// </summary>
    /// <param name="pos">위치</param>
    private Vector3 ClampDragObjectPos(Vector3 pos)
    {
        float x, y;
        x = pos.x;
        y = pos.y;
        if (x < boundsMove.min.x)
        {
            x = boundsMove.min.x;
        }
        if (x > boundsMove.max.x)
        {
            x = boundsMove.max.x;
        }
        if (y < boundsMove.min.y)
        {
            y = boundsMove.min.y;
        }
        if (y > boundsMove.max.y)
        {
            y = boundsMove.max.y;
        }
        return new Vector3(x, y, pos.z);
    }

	/// <summary>
	/// 드래그 오브젝트 로컬 포지션을 클리핑처리 하며 지정.
	/// </summary>
	/// <param name="pos">위치</param>
	private void SetDragObjectPos(Vector3 pos)
    {
        // 클리핑 처리.
        objectDrag.transform.localPosition = ClampDragObjectPos(pos);
    }

    /// <summary>
    /// 중앙에 놓이게 할 아이템을 지정.
    /// </summary>
    public void SetCenterItem(GameObject objItem)
    {
        // 강제로 위치 지정.
        isDragPosSet = true;
        dragPosSet = new Vector3(-objItem.transform.localPosition.x, -objItem.transform.localPosition.y, objectDrag.transform.localPosition.z);
    }

    /// <summary>
    /// 모든 아이템 제거.
    /// </summary>
    public void DeleteAllItems()
    {
        // 스크롤 정지.
        vectScroll = Vector3.zero;

        if (objectDrag != null)
        {
            // 강제로 위치 지정.
            isDragPosSet = true;
            dragPosSet = objectDrag.transform.localPosition;
        }

        // 드래그 객체를 제거 후 생성.
        Destroy(objectDrag);
        CreateObjectDrag();

        // 아이템 개수 초기화.
        nItems = 0;

        // 스크롤을 강제로 맨 위로 올리기 위함.
        if (scriptScrollBar != null)
        {
            scriptScrollBar.pos = 0;
        }
    }

    /// <summary>
    /// 드래그 오브젝트 생성.
    /// </summary>
    private void CreateObjectDrag()
    {
        // 스크롤이 될 아이템들을 담을 객체 생성.
        objectDrag = new GameObject("ListParent");

        // 레이어
        objectDrag.layer = (int)viewportLayerID;

        // 뷰포트 오브젝트의 자식 트리로 둔다.
        objectDrag.transform.parent = objectViewport.transform;

        // 위치는 중앙.
        objectDrag.transform.localPosition = new Vector3(0, 0, 10);
        objectDrag.transform.localRotation = Quaternion.identity;
        objectDrag.transform.localScale = Vector3.one;

        // 아이템들의 영역을 계산하여 기록.
        // Bounds -> center는 중앙, max는 최대 위치, min은 최소 위치, size는 영역.
        boundsItems = objectDrag.CalcBounds();

        // 컨테이너의 영역을 구함.
        UpdateRange();

        isUpdateListItem = true;
    }
    /// <summary>
    /// 컨테이너의 영역을 구함.
    /// </summary>
    public void UpdateRange()
    {
        // 오브젝트가 할당 되었나!?.
        if (objectRange != null)
        {
            float fSizeX = (objectRange.transform.lossyScale.x + viewportOffsetSize.x) / objectDrag.transform.lossyScale.x;
            float fSizeY = (objectRange.transform.lossyScale.y + viewportOffsetSize.y) / objectDrag.transform.lossyScale.y;

            range = new Rect(objectRange.transform.localPosition.x + viewportOffsetPos.x - fSizeX * 0.5f, objectRange.transform.localPosition.y + viewportOffsetPos.y - fSizeY * 0.5f,
                fSizeX, fSizeY);
        }
    }
}
