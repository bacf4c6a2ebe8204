/*
 * Controls a slide-out resource panel on the left edge: Start hides four leftBar containers, sizes
 * the panel and parks it off-screen by its own width, and OnPushButton tweens it in or out with
 * DOTween.
 */
using UnityEngine;
using DG.Tweening;

public class VillageResource : MonoBehaviour {

	[SerializeField] LeftBar		leftBar;					//leftbar;
	

	private bool					isShowResource;				//是否顯示資源
	private RectTransform			rect;						
	private static VillageResource	villageResource;





	
	/// <summary>
	/// Instance(取得單例)
	/// </summary>
	public static VillageResource Instance () {
		// Found with FindObjectOfType on first use and cached; if none is active, an error is
		// logged and null returned.
		if (!villageResource) {
			villageResource = FindObjectOfType(typeof (VillageResource)) as VillageResource;
			if (!villageResource) {
				Debug.LogError ("There needs to be one active VillageResource script on a GameObject in your scene.");
			}    
		}
		return villageResource;
	}






















	/// <summary>
	/// 初始化
	/// </summary>
	void Start () {

		//left bar
		leftBar.stewContainer.SetActive(false);
		leftBar.stewRecoverContainer.SetActive(false);
		leftBar.riceballContainer.SetActive(false);
		leftBar.riceballRecoverContainer.SetActive(false);
		
		rect = transform as RectTransform;


		// Width is 450 only when the aspect ratio is within 0.01 of 2.1653333; e.g. 1334×750 gives
		// about 1.779, so 350.
		if( Mathf.Abs( ( (float)Screen.width / (float)Screen.height ) - 2.1653333f ) < 0.01f ){
			rect.sizeDelta = new Vector2(450,750);
		}
		else{
			rect.sizeDelta = new Vector2(350,750);
		}


		rect.anchoredPosition = new Vector2(-rect.sizeDelta.x,0);
	}



	/// <summary>
	/// 按鈕資源 收闔
	/// </summary>
	public void OnPushButton(string name){
		if (name == "ResourceToggle") {
			SoundManager.Instance.PlaySE( SE_ID.N_113 );
			if (isShowResource == false) {
				rect.DOAnchorPosX(0, 0.5f).SetEase(Ease.OutBack);
			} else {
				rect.DOAnchorPosX(-rect.sizeDelta.x, 0.5f).SetEase (Ease.OutBounce);
			}
			// The flag flips when the tween starts, so a second press mid-tween sends the panel
			// back the other way.
			isShowResource = ! isShowResource;
		}
	}
}
