/*
 * Makes one formation card draggable. The pointer events lift the card under dragParent and move
 * it with the pointer. On release, its Deck clears the slot if the card ends right of x = 0, or
 * otherwise swaps it with the nearest slot. Deck also sets the position the card returns to, and
 * Update eases it there.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DeckDrag : MonoBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    // Properties
    public Deck deck;
    private Vector3 originalPos;
    private bool snapback;
    [HideInInspector]
    public int fmtSlot;
    [HideInInspector]
    public Transform dragParent;
    private Transform dropParent;
    private KTUIButton button;
    private Vector3 startPos;
    private bool dragging;

    // Public Methods
    void Start()
    {
        this.button = this.GetComponent<KTUIButton>();
    }

    void Update()
    {
        if (this.snapback)
        {
            // Each frame covers the fraction 1 - 0.01^(3·dt) of the remaining distance, which
            // gives the same speed per second at any frame rate; at 60 fps that is about 21% a
            // frame.
            this.transform.localPosition += (originalPos - this.transform.localPosition) * (1 - Mathf.Pow(0.01f, 3f * GameMath.DeltaTime()));
            // Within 1 unit the card snaps to the exact position and the easing stops.
            if(Vector3.SqrMagnitude(this.transform.localPosition - originalPos) <= 1f)
            {
                this.transform.localPosition = this.originalPos;
                this.snapback = false;
            }
        }
    }

    public void SetPosition(Vector3 newPos)
    {
        this.transform.localPosition = newPos;
        this.originalPos = newPos;
    }

    public void SetOriginalPosition(Vector3 newPos)
    {
        this.originalPos = newPos;
        this.snapback = true;
    }

    /// <summary>
    /// Ends a drag still marked as running. For blank cards it cancels the drag by clearing
    /// pointerDrag. It also stores the card-to-pointer offset so the card doesn't jump under the
    /// pointer.
    /// </summary>
    public void OnInitializePotentialDrag(PointerEventData eventData)
    {
        if (dragging)
        {
            OnEndDrag(eventData);
        }

        if (GetComponent<CardStill>().cardFace == null)
        {
            eventData.pointerDrag = null;
        }

        Vector3 globalMousePos;
        if (this.transform.root is RectTransform)
        {
            RectTransformUtility.ScreenPointToWorldPointInRectangle(this.transform.root as RectTransform, eventData.position, eventData.pressEventCamera, out globalMousePos);
        }
        else
        {
            Transform root = this.GetComponentInParent<Canvas>().transform;
            RectTransformUtility.ScreenPointToWorldPointInRectangle(root as RectTransform, eventData.position, eventData.pressEventCamera, out globalMousePos);
        }
        this.startPos = this.transform.position - globalMousePos;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        this.dragging = true;
        this.snapback = false;
        // The old parent is remembered so OnEndDrag can put the card back.
        this.dropParent = this.transform.parent;
        this.transform.SetParent(this.dragParent);

        KTUIListButton listButton = this.GetComponent<KTUIListButton>();
        if (listButton != null)
        {
            listButton.OnBeginDrag(eventData);
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        Vector3 globalMousePos;
        if (RectTransformUtility.ScreenPointToWorldPointInRectangle(this.dragParent as RectTransform, eventData.position, eventData.pressEventCamera, out globalMousePos))
        {
            this.transform.position = globalMousePos + this.startPos;
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        this.dragging = false;
        this.snapback = true;
        // The deck handles the drop while the card is still under dragParent. The card then
        // returns as second-to-last child, so the last child stays drawn above it.
        if (this.transform.position.x > 0f)
        {
            this.deck.ClearFormationSlot(this.fmtSlot);
        }
        else
        {
            this.deck.DropFormationSlot(this.transform.position, this.fmtSlot);
        }
        this.transform.SetParent(this.dropParent);
        this.transform.SetSiblingIndex(this.transform.parent.childCount - 2);
    }
}
