using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 스크롤 리스트 박스.
/// </summary>
public partial class KTUIListBox : ExMonoBehaviour
{
    /// <summary>
    /// 안쪽으로 넣어질 아이템들.
    /// </summary>
    public GameObject objectRange;

    /// <summary>
    /// Y값 Secured
    /// </summary>
    public bool isFixY;

    /// <summary>
    /// Line item 오버라이드 값.
    /// </summary>
    [HideInInspector]
    public int lineItemsOverride;

    /// <summary>
    /// 실제 스크롤 물체
    /// </summary>
    GameObject objectScrollBar;
    /// <summary>
    /// 스크롤바.
    /// </summary>
    KTUIScrollBar scriptScrollBar;
    /// <summary>
    /// 라인의 아이템 간격을 정해진 범위내로 고정.
    /// </summary>
    public bool fixLineSpace;

    /// <summary>
    /// 현재 아이템 개수.
    /// </summary>
    int nItems;

    /// <summary>
    /// 부모 카메라 컴포넌트.
    /// </summary>
    Camera cameraParent;
    /// <summary>
    /// 스크롤이 될 부모 객체.
    /// </summary>
    GameObject objectDrag;
    /// <summary>
    /// 뷰포트를 위한 객체.
    /// </summary>
    public GameObject objectViewport;
    /// <summary>
    /// objectDrag 객체에서 내부 아이템들의 최대 최소 범위.
    /// </summary>
    Bounds boundsItems;
    /// <summary>
    /// boxCollider.size를 생각해서 boundsItems에서 움직일 수 있는 최대, 최소 범위.
    /// </summary>
    Bounds boundsMove;
    /// <summary>
    /// 스크롤 안전 영역.
    /// </summary>
    const float fSafeRange = 0f;

    /// <summary>
    /// 스크롤을 위한 아이템을 담는 컨테이너(월드 사이즈 기준).
    /// </summary>
    MouseCollider boxCollider;
    /// <summary>
    /// 뷰포트 카메라.
    /// </summary>
    Camera cameraViewport;

    /// <summary>
    /// 남은 스크롤 이동량.
    /// </summary>
    Vector3 vectScroll;
    /// <summary>
    /// 컨테이너 영역.
    /// </summary>
    Rect range;

    /// <summary>
    /// 스크롤 바 페이드 아웃 변수.
    /// </summary>
    [System.NonSerialized]
    float fScrollAlpha = 0f;
    /// <summary>
    /// 뷰포트 카메라의 리스트 박스 상속 스크립트.
    /// </summary>
    KTUIListBoxViewport cameraListBoxViewport;
    /// <summary>
    /// 외부에서 강제로 스크롤 위치를 조정하는 용도.
    /// </summary>
    bool isDragPosSet;
    /// <summary>
    /// 마지막으로 넣은 아이템.
    /// </summary>
    Rect recentItemBound;
    /// <summary>
    /// 스크롤바 색상.
    /// </summary>
    GameObject objectScrollBar_Bar;
    /// <summary>
    /// 스크롤바 배경 색상.
    /// </summary>
    GameObject objectScrollBar_Base;

    /// <summary>
    /// Visible rect check.
    /// </summary>
    Rect visibleRect;

    private List<ShowItemListItems> showItemList;
    private VisibleItemListItems[] visibleItemList;
    private struct VisibleItemListItems
    {
        public int nShowIndex;
        public VisibleItemListItems(int idx)
        {
            nShowIndex = idx;
        }
    }
    private class ShowItemListItems
    {
        public float cx;
        public float cy;
        public MouseCollider collider;
        public ShowItemListItems(float x, float y, MouseCollider c)
        {
            cx = x;
            cy = y;
            collider = c;
        }
    }

    /// <summary>
    /// ListItems를 표시할 Layer.
    /// </summary>
    public LayerID viewportLayerID = LayerID.NotChange;

    /// <summary>
    /// 가로로 아이템을 추가할 것인가? 아니면 세로로 아이템을 추가할 것 인가?.
    /// </summary>
    public bool isFixX = true;
    /// <summary>
    /// 라인의 아이템 개수.
    /// </summary>
    public int lineItems = 1;
    /// <summary>
    /// 스크롤 가능!?.
    /// </summary>
    public bool isEnableScroll = true;
    /// <summary>
    /// 스크롤바 표시할지?.
    /// </summary>
    public bool isShowScroll = true;

    /// <summary>
    /// 아이템 간격 X.
    /// </summary>
    public float itemSpaceX = 0.08f;
    /// <summary>
    /// 아이템 간격 Y.
    /// </summary>
    public float itemSpaceY = 0.08f;

    /// <summary>
    /// 리스트 아이템을 갱신해야할 때.
    /// </summary>
    public bool isUpdateListItem = true;

    /// <summary>
    /// 스크롤이 작동된 후 한 프레임 쉬어 갈 때.
    /// </summary>
    bool isResetScroll = true;

    /// <summary>
    /// <see cref="KTUIListBox.SetDragObjectPos(Vector3)"/>를 통하여 설정하기 위하여 사용되는 값들.
    /// </summary>
    Vector3 dragPosSet = Vector3.zero;
    /// <summary>
    /// 뷰포트 오프셋.
    /// </summary>
    [HideInInspector]
    public Vector2 viewportOffsetPos = Vector2.zero;
    /// <summary>
    /// 뷰포트 영역 오프셋.
    /// </summary>
    [HideInInspector]
    public Vector2 viewportOffsetSize = Vector2.zero;
    /// <summary>
    /// 뷰포트를 렌더링 할 것인가!?.
    /// </summary>
    [HideInInspector]
    public bool isRender = true;

    /// <summary>
    /// 한 화면에 보이는 스냅 구간 수.
    /// </summary>
    public int ScrollWindowSize = 1;

    /// <summary>
    /// Line item.
    /// </summary>
    public int nLineItems
    {
        get
        {
            return lineItemsOverride != 0 ? lineItemsOverride : lineItems;
        }
    }

    /// <summary>
    /// Item scale override to make lineItems items in a given width or height.
    /// Please scale down item slightly before adding to list.
    /// </summary>
    public float itemScaleOverride
    {
        get
        {
            return (float)lineItems / nLineItems;
        }
    }

    /// <summary>
    /// 가로로 아이템을 넣는다!?.
    /// </summary>
    public bool isVerticalAdd
    {
        get
        {
            return isFixX;
        }
    }

    /// <summary>
    /// Is scrolling by user input.
    /// </summary>
    public bool IsScrolling
    {
        get
        {
            return isScrolling;
        }
    }

    bool isScrolling = false;

    /// <summary>
    /// The flag for using visible rect.
    /// </summary>
    public bool isUseVisibleRect
    {
        set;
        get;
    }
    /// <summary>
    /// The flag for updating check items.
    /// </summary>
    public bool isNeedVisibleRectCheck
    {
        set;
        get;
    }
    /// <summary>
    /// The flag for updating visible.
    /// </summary>
    public bool isNeedVisibleRectUpdate
    {
        set;
        get;
    }

    /// <summary>
    /// Awake 이벤트 핸들러.
    /// </summary>
    protected override void OnAwake()
    {
        base.OnAwake();

        // 부모 카메라 객체를 저장.
        cameraParent = gameObject.GetCamera();

        // layer가 설정되지 않았으면..
        if (viewportLayerID == LayerID.NotChange)
        {
            // object의 layer값 설정.
            viewportLayerID = (LayerID)objectRange.layer;
        }

        // 스크롤에 사용될 뷰포트 카메라 생성.
        objectViewport = new GameObject("ViewPort");

        // 뷰포트의 레이어 수정.
        objectViewport.layer = (int)viewportLayerID;

        // 뷰포트 객체를 루트에 붙임.
        objectViewport.transform.parent = transform;

        // 월드 수정.
        objectViewport.transform.localPosition = Vector3.zero;
        objectViewport.transform.localRotation = Quaternion.identity;
        objectViewport.transform.localScale = Vector3.one;

        // Init Camera
        cameraListBoxViewport = objectViewport.AddCameraComponent<KTUIListBoxViewport>((LayerID)objectViewport.layer,
            cameraParent.depth + 1, false);
        cameraViewport = objectViewport.GetComponent<Camera>();
        cameraViewport.targetTexture = KTUIRoot.Instance.GetComponent<Camera>().targetTexture;

        // 드래그 될 객체 생성.
        CreateObjectDrag();
    }

    /// <summary>
    /// Start 이벤트 핸들러.
    /// </summary>
    protected override void OnStart()
    {
        base.OnStart();

        UpdateRange();

        // 컨테이너의 영역을 구하여..
        // 컨테이너의 스케일에 의해서 찌그러질 컨테이너의 크기를 구함.
        boxCollider = gameObject.AddComponent<MouseCollider>();
        boxCollider.center = new Vector2(objectRange.transform.localPosition.x + viewportOffsetPos.x, objectRange.transform.localPosition.y + viewportOffsetPos.y);
        boxCollider.size = new Vector2(objectRange.transform.localScale.x + viewportOffsetSize.x, objectRange.transform.localScale.y + viewportOffsetSize.y);

        // 컨테이너 설정을 위하여 사용하였기 때문에 제거.
        Destroy(objectRange);
        objectRange = null;

        // 리스트 아이템 갱신.
        UpdateListItem();

        // 카메라 영역 업데이트.
        UpdateCameraViewport();

        // 뷰포트를 일단 감춤.
        cameraListBoxViewport.isRender = false;

        // objectDrag 트리의 모든 객체의 레이어
        objectDrag.SetLayerChildAll(objectViewport, 0);

        vectScroll = Vector3.zero;
        scrollSnapDest = 0;

        if (IsScrollSnap && snapButtonList != null)
        {
            snapButtonList.init(Mathf.CeilToInt((float)nItems / ((float)nLineItems)));
        }

        if (isFixX)
        {
            sectionLength = boundsMove.size.y / (((nItems) / (nLineItems) - ScrollWindowSize) != 0 ? Mathf.Ceil((((float)nItems) / (nLineItems)) - 1 - (ScrollWindowSize) + 1) : 1);
        }
        else
        {
            sectionLength = boundsMove.size.x / (((nItems) / (nLineItems) - ScrollWindowSize) != 0 ? Mathf.Ceil((((float)nItems) / (nLineItems)) - 1 - (ScrollWindowSize) + 1) : 1);
        }
    }

    /// <summary>
    /// 파괴될 때 스크롤 데이터들 파괴.
    /// </summary>
    protected override void OnDestroyCalled()
    {
        base.OnDestroyCalled();

        // 스크롤바 객체 제거.
        KTUIScrollBar.UnregisterScrollBar(objectScrollBar_Bar);
        KTUIScrollBar.UnregisterScrollBar(objectScrollBar_Base);
    }

    /// <summary>
    /// Update 이벤트 핸들러.
    /// </summary>
    protected override void OnUpdate()
    {
        base.OnUpdate();

        // 카메라 영역 업데이트.
        UpdateCameraViewport();

        if (isUseVisibleRect)
        {
            UpdateVisibleRect();
        }

        // ListItem을 갱신해야할 화면상의 영역.
        if (isUpdateListItem)
        {
            // 리스트 아이템을 갱신.
            UpdateListItem();
        }
        if (isNeedVisibleRectCheck)
        {
            CheckVisibleRectItems();
        }
        if (isNeedVisibleRectUpdate)
        {
            UpdateVisibleRectItems();
        }

        Scroll(vectScroll);

        UpdateScrollBarSize();

        if (IsScrollSnap)
        {
            if (vectDrag.sqrMagnitude < ScrollSnapThreshold * ScrollSnapThreshold && scrollingToItem == false)
            {
                ScrollToNearestItem();
                if (isFixX) vectScroll = new Vector3(vectScroll.x, Mathf.Clamp((scrollSnapDest - objectDrag.transform.localPosition.y) * 10 * Time.deltaTime, -ScrollSnapThreshold, ScrollSnapThreshold), vectScroll.z);
                else vectScroll = new Vector3(Mathf.Clamp((scrollSnapDest - objectDrag.transform.localPosition.x) * 10 * Time.deltaTime, -ScrollSnapThreshold, ScrollSnapThreshold), vectScroll.y, vectScroll.z);
            }
            else if (vectDrag.sqrMagnitude > ScrollSnapThreshold * ScrollSnapThreshold && isScrolling)
            {
                if (isFixX)
                {
                    if (isScrolling) ScrollToNextItem(vectScroll.y);
                    vectScroll = new Vector3(vectScroll.x, Mathf.Clamp((scrollSnapDest - objectDrag.transform.localPosition.y) * 10 * Time.deltaTime, -ScrollSnapThreshold, ScrollSnapThreshold), vectScroll.z);
                }
                else
                {
                    if (isScrolling) ScrollToNextItem(vectScroll.x);
                    vectScroll = new Vector3(Mathf.Clamp((scrollSnapDest - objectDrag.transform.localPosition.x) * 10 * Time.deltaTime, -ScrollSnapThreshold, ScrollSnapThreshold), vectScroll.y, vectScroll.z);
                }
            }
            else if (scrollingNextItem || scrollingToItem)
            {
                if (isFixX)
                {
                    vectScroll = new Vector3(vectScroll.x, Mathf.Clamp((scrollSnapDest - objectDrag.transform.localPosition.y) * 10 * Time.deltaTime, -ScrollSnapThreshold, ScrollSnapThreshold), vectScroll.z);
                }
                else
                {
                    vectScroll = new Vector3(Mathf.Clamp((scrollSnapDest - objectDrag.transform.localPosition.x) * 10 * Time.deltaTime, -ScrollSnapThreshold, ScrollSnapThreshold), vectScroll.y, vectScroll.z);
                }
            }
            else
            {
                vectScroll *= Mathf.Pow(0.1f, Time.deltaTime);
            }
        }
        else
        {
            vectScroll *= Mathf.Pow(0.1f, Time.deltaTime);
        }

        isResetScroll = true;
    }

    /// <summary>
    /// 뷰포트 레이어 변경.
    /// </summary>
    /// <param name="nID">변경할 충.</param>
    public void ChangeViewportLayerID(LayerID nID)
    {
        viewportLayerID = nID;

        objectViewport.layer = (int)nID;
        cameraViewport.cullingMask = 1 << (int)nID;

        objectDrag.layer = (int)nID;
    }

    /// <summary>
    /// 실제 스크롤을 적용한다.
    /// </summary>
    /// <param name="vect">더해질 값.</param>
    protected void Scroll(Vector3 vect)
    {
        // 위치가 강제로 결정된 경우라면..
        if (isDragPosSet)
        {
            // 바의 위치 수정.
            UpdateScrollBarSize();
            scriptScrollBar.UpdateBar();
        }

        if (scriptScrollBar != null && scriptScrollBar.IsShowingScrollBar())
        {
            if (Mathf.Abs(transform.lossyScale.x) > 0.0001f)
            {
                if (Mathf.Abs(transform.lossyScale.y) > 0.0001f)
                {
                    bool isDragPosSetChanged = false;
                    if (isDragPosSet)
                    {
                        objectDrag.transform.localPosition = new Vector3(dragPosSet.x, dragPosSet.y, objectDrag.transform.localPosition.z);
                        isDragPosSet = false;
                        isDragPosSetChanged = true;
                    }

                    if (vect != Vector3.zero || isDragPosSetChanged)
                    {
                        // 드래그 오브젝트를 위치 시킴.
                        float nPosY = objectDrag.transform.localPosition.y + (vect.y / transform.lossyScale.y);

                        // 위치를 클리핑.
                        Vector3 pos = ClampDragObjectPos(new Vector3(objectDrag.transform.localPosition.x, nPosY, objectDrag.transform.localPosition.z));

                        // 강제로 스크롤된 위치 설정.
                        float percent = Mathf.Abs(pos.y - boundsMove.min.y) / boundsMove.size.y;
                        scriptScrollBar.pos = percent * (scriptScrollBar.total - scriptScrollBar.page);
                    }
                }
            }
        }
        else
        {
            if (Mathf.Abs(transform.lossyScale.x) > 0.0001f)
            {
                if (Mathf.Abs(transform.lossyScale.y) > 0.0001f)
                {
                    // 위치가 강제로 결정된 경우라면..
                    if (isDragPosSet)
                    {
                        objectDrag.transform.localPosition = new Vector3(dragPosSet.x, dragPosSet.y, objectDrag.transform.localPosition.z);
                        isDragPosSet = false;
                    }

                    // 드래그 위치 결정.
                    SetDragObjectPos(
                        new Vector3(
                            (objectDrag.transform.localPosition.x + (vect.x / transform.lossyScale.x)),
                            (objectDrag.transform.localPosition.y + (vect.y / transform.lossyScale.y)),
                            objectDrag.transform.localPosition.z)
                        );

                    // 스크롤 바 위치 조정.
                    UpdateScrollBarPosition();
                }
            }
        }
    }

    /// <summary>
    /// 스크롤바 크기 조정.
    /// </summary>
    protected void UpdateScrollBarSize()
    {
        if (objectScrollBar == null || isVerticalAdd == false)
        {
            return;
        }

        scriptScrollBar.length = range.height;
        scriptScrollBar.total = boundsItems.size.y;
        scriptScrollBar.page = range.height;

        float fRangeMove = (scriptScrollBar.total - scriptScrollBar.page);
        if (fRangeMove > 0)
        {
            float fPer = scriptScrollBar.pos / (scriptScrollBar.total - scriptScrollBar.page);

            objectDrag.transform.localPosition = new Vector3(objectDrag.transform.localPosition.x,
                (fPer * boundsMove.size.y) + boundsMove.min.y, objectDrag.transform.localPosition.z);
        }

        float width = scriptScrollBar.width;

        objectScrollBar.transform.localPosition =
            new Vector3(range.xMax - width * 0.5f,
                (range.center.y + range.height * 0.5f - scriptScrollBar.length * 0.5f) * transform.lossyScale.y, -1f);
    }

    /// <summary>
    /// 스크롤바 위치 업데이트.
    /// </summary>
    protected void UpdateScrollBarPosition()
    {
        if (objectScrollBar == null || isVerticalAdd == false)
        {
            return;
        }

        if (isScrolling || Mathf.Abs(vectScroll.y) > 0.001f)
        {
            // 스크롤되는 중이면..

            // 선명히..
            fScrollAlpha = GameMath.MoveValue(fScrollAlpha, 3, Time.deltaTime / 0.33f);
            if (fScrollAlpha >= 1)
            {
                fScrollAlpha = 3;
            }
        }
        else
        {
            // 스크롤 안되는 중이면..
            fScrollAlpha = GameMath.MoveValue(fScrollAlpha, 0, Time.deltaTime / 0.5f);
        }
        fScrollAlpha = 1f;

        scriptScrollBar.alpha = Mathf.Clamp01(fScrollAlpha);
    }

    /// <summary>
    /// 최상단으로 이동.
    /// </summary>
    public void ScrollToTop()
    {
        if (isFixX)
        {
            vectScroll.y = nItems * -10;
        }
        else
        {
            vectScroll.x = nItems * 10;
        }
    }

    /// <summary>
    /// 최하단으로 이동.
    /// </summary>
    public void ScrollToEnd()
    {
        if (isFixX)
        {
            vectScroll.y = nItems * 10;
        }
        else
        {
            vectScroll.x = nItems * -10;
        }
    }
}
