/*
 * Moves the slider's cursor along x between fMinPosX and fMaxPosX, keeping the y and z it had at
 * Awake, and exposes its position as a rate from 0 to 1. Dragging converts the pointer into that
 * range and lets the slider snap and report it.
 */
using UnityEngine;

public class KTUISliderCursor : ExMonoBehaviour
{
	private Vector3 posOrg;
	
	//左端
	public float fMinPosX{get;set;}
	//右端
	public float fMaxPosX{get;set;}
	
	public KTUISlider sliderScript{get; set;}
	
	public float rate{
		get{
			return  (this.transform.localPosition.x-this.fMinPosX) / (this.fMaxPosX-this.fMinPosX);
		}
		set{
			this.transform.localPosition = new Vector3(
				this.fMinPosX + value*(this.fMaxPosX - this.fMinPosX),
				this.posOrg.y,
				this.posOrg.z
			);
		}
	}
	
	protected override void OnAwake(){
		base.OnAwake();
		
		this.CreateCollider();
		this.posOrg = this.transform.localPosition.Duplicate();
	}
	
	//
	//Mouse Event
	//
	public void OnSliding(MouseManager_EventParam param){
		//カメラ座標
		Camera camera = this.gameObject.GetCamera();
		if(camera!=null){
			CameraBase cameraScript = camera.gameObject.GetComponent<CameraBase>();
			if(cameraScript!=null){
				// The pointer is made relative to the slider's world position, clamped to the
				// limits and snapped by the slider; with limits -2 and 2, x 0.1 gives rate 0.525.
				Vector3 posAbsolute = cameraScript.GlobalPixel2Pos(param.posGlobal);
				//スライダーの位置
				posAbsolute-=sliderScript.gameObject.transform.position;
				//値丸め
				float fMoveValue = GameMath.MinMax(posAbsolute.x, fMinPosX, fMaxPosX);
				//磁石値
				float fMagnetRate = sliderScript.GetMagnetRate((fMoveValue - fMinPosX)/(fMaxPosX-fMinPosX));
				fMoveValue = fMagnetRate*(fMaxPosX - fMinPosX) + fMinPosX;
				//ポジション設定
				this.transform.localPosition = new Vector3(
					fMoveValue,
					posOrg.y,
					posOrg.z
				);
				sliderScript.OnChangeValue();
			}
		}
	}
}
