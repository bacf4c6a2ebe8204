using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;
using UnityEngine.UI;
public class VillageZoom : MonoBehaviour,IDragHandler
{
	//捏放 拖曳Controller
	[SerializeField] Transform		villageParent;				//村z Parent


	/// <summary>
	/// On drag event
	/// </summary>
	/// <param name="eventData">Event data.</param>
	public void OnDrag(PointerEventData eventData)
	{
		//拖曳
		DebugInfo.Log("OnDrag");
		if (Input.touchCount <= 1)
		{
			villageParent.localPosition += new Vector3 (eventData.delta.x,eventData.delta.y)*0.01f;
			CheckPanLimits();
		}
		//捏放
		else
		{
			// Store both touches.
			Touch touchZero = Input.GetTouch(0);
			Touch touchOne = Input.GetTouch(1);

			// Find the position in the previous frame of each touch.
			Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
			Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

			// Find the magnitude of the vector (the distance) between the touches in each frame.
			float prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
			float touchDeltaMag = (touchZero.position - touchOne.position).magnitude;

			// Find the difference in the distances between each frame.
			float deltaMagnitudeDiff = touchDeltaMag - prevTouchDeltaMag;
			villageParent.localScale += new Vector3(deltaMagnitudeDiff, deltaMagnitudeDiff) * 0.005f;

			CheckZoomLimits();
			CheckPanLimits();
		}
	}

	//檢查放大倍率限制
	private void CheckZoomLimits(){
		//設定最大放大倍率
		if (villageParent.localScale.x > 3) {
			villageParent.localScale = new Vector3(3,3,1);
			return;
		}
		//設定最低放大倍率 蓋房子模式
		if (Village.Instance ().isBuildMode == true) {
			if (villageParent.localScale.x < Village.BUILD_SCALE.x) {
				villageParent.localScale = Village.BUILD_SCALE;
			}

		//設定最低放大倍率
		} else if (Village.Instance ().isBuildMode == false) {
			if (villageParent.localScale.x < 1) {
				villageParent.localScale = new Vector3(1,1,1);
			}
		}
	}

	//檢查拖曳限制
	private void CheckPanLimits(){
		//放大比例
		float scale = villageParent.localScale.x - ( Village.Instance ().isBuildMode ? Village.BUILD_SCALE.x : 1f );
		//拖曳
		Vector2 drag = (scale * 0.5f) * new Vector2(1334f,750f) * 0.01f;

		//蓋房子模式 拖曳偏移
		Vector2 buildDragPos = Village.Instance ().isBuildMode ? new Vector2 (Village.BUILD_OFFSET.x,Village.BUILD_OFFSET.y) : new Vector2(0,0);
		//設定拖曳
		float nx = Mathf.Clamp(villageParent.localPosition.x,(drag.x * -1) + buildDragPos.x ,(drag.x) + buildDragPos.x );
		float ny = Mathf.Clamp(villageParent.localPosition.y,(drag.y * -1) + buildDragPos.y ,(drag.y) + buildDragPos.y );
		villageParent.localPosition = new Vector3(nx,ny);
	}

}
