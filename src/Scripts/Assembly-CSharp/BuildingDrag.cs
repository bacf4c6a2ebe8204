/*
 * Moves a building during placement. Dragging snaps the target to a nearby Village grid point and
 * colours a 2x2 footprint by whether each cell is empty. Ending the drag commits the cell to
 * Village when all four cells are free and a cell has been found; otherwise the target tweens back
 * and Village is asked to reset the grid state. Init must supply the building data that every
 * Village call carries.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

public class BuildingDrag : MonoBehaviour, IEventSystemHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
{
	[SerializeField]
	private UnityEngine.Sprite movePossible;

	[SerializeField]
	private UnityEngine.Sprite moveImpossible;

	[SerializeField]
	private Transform target;

	[SerializeField]
	private SpriteRenderer[] baseImage = new SpriteRenderer[4];

	private Vector3 originalPos = default(Vector3);

	/// <summary>
	/// Last grid cell snapped to, or -1 before any snap; OnEndDrag rejects negative values.
	/// </summary>
	private int currGridX = -1;

	private int currGridY = -1;

	private VillageBuildingData buildingData;

	private bool isDragging;

	private bool validPos = true;

	private Tweener tweener;

	public void Init(VillageBuildingData buildingData)
	{
		this.buildingData = buildingData;
	}

	public void OnDisable()
	{
		if (isDragging)
		{
			target.localPosition = originalPos;
			isDragging = false;
		}
	}

	public void OnPushButton(string name)
	{
		base.gameObject.SetActive(value: false);
	}

	public void OnBeginDrag(PointerEventData eventData)
	{
		// While the snap-back tween runs, clearing pointerDrag stops the event system from sending
		// this gesture's further drag events here.
		if (tweener != null && tweener.IsPlaying())
		{
			eventData.pointerDrag = null;
		}
		isDragging = true;
		originalPos = target.localPosition;
		// Scans all 11 by 13 grid points; break leaves only the inner loop, so the scan goes on
		// through later rows.
		for (int i = 0; i < 11; i++)
		{
			for (int j = 0; j < 13; j++)
			{
				if (Mathf.Abs(originalPos.x - Village.Instance().gridPos[i][j].x) < 0.3f && Mathf.Abs(originalPos.y - Village.Instance().gridPos[i][j].y) < 0.3f)
				{
					Village.Instance().OnBuildingBeginDrag(buildingData);
					break;
				}
			}
		}
	}

	public void OnDrag(PointerEventData eventData)
	{
		Vector3 position = eventData.pressEventCamera.ScreenToWorldPoint(new Vector3(eventData.position.x, eventData.position.y, base.transform.parent.position.z));
		Vector3 vector = target.parent.InverseTransformPoint(position);
		for (int i = 0; i < 11; i++)
		{
			for (int j = 0; j < 13; j++)
			{
				// A point matches when both local-space axes are within 0.3 units of it; with no
				// match, the previous cell stays current.
				if (Mathf.Abs(vector.x - Village.Instance().gridPos[i][j].x) < 0.3f && Mathf.Abs(vector.y - Village.Instance().gridPos[i][j].y) < 0.3f)
				{
					target.localPosition = Village.Instance().gridPos[i][j];
					currGridX = i;
					currGridY = j;
					break;
				}
			}
		}
		// The footprint is cells (x,y), (x+1,y), (x,y+1) and (x+1,y+1), in baseImage order 0 to 3,
		// and any occupied cell makes the position invalid. For example, snapping to (4,5) also
		// checks (5,5), (4,6) and (5,6).
		validPos = true;
		if (Village.Instance().CheckIsGridEmpty(currGridX, currGridY))
		{
			baseImage[0].sprite = movePossible;
		}
		else
		{
			baseImage[0].sprite = moveImpossible;
			validPos = false;
		}
		if (Village.Instance().CheckIsGridEmpty(currGridX + 1, currGridY))
		{
			baseImage[1].sprite = movePossible;
		}
		else
		{
			baseImage[1].sprite = moveImpossible;
			validPos = false;
		}
		if (Village.Instance().CheckIsGridEmpty(currGridX, currGridY + 1))
		{
			baseImage[2].sprite = movePossible;
		}
		else
		{
			baseImage[2].sprite = moveImpossible;
			validPos = false;
		}
		if (Village.Instance().CheckIsGridEmpty(currGridX + 1, currGridY + 1))
		{
			baseImage[3].sprite = movePossible;
		}
		else
		{
			baseImage[3].sprite = moveImpossible;
			validPos = false;
		}
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		if (validPos && currGridX >= 0 && currGridY >= 0)
		{
			Village.Instance().OnBuildingEndDrag(buildingData, currGridX, currGridY);
			originalPos = target.localPosition;
		}
		else
		{
			// Rejected drops slide back to the last accepted position over 0.4 s.
			tweener = target.DOLocalMove(originalPos, 0.4f);
			Village.Instance().OnResetGridState(buildingData);
		}
		for (int i = 0; i < 4; i++)
		{
			baseImage[i].sprite = movePossible;
		}
		isDragging = false;
	}
}
