/*
 * Acts as a scroll bar's track button: while held it sends OnScrollPage to its receiver, first
 * after fInitialScrollIntervalTime and then every fScrollIntervalTime, and pulses a light effect.
 */
using UnityEngine;
/// <summary>
/// スクロールバー用の背景スクリプト
/// </summary>
public class KTUIScrollBarBase : KTUIButton
{	//何か押されたかのバックグラウンドイメージ
	public Vector3 pushPosGlobal;
	//スクロールバーの背景が押された際の移動を制限する
	private float fWaitTime;
	public float fInitialScrollIntervalTime = 0.05f;
	public float fScrollIntervalTime = 0.2f;
	
	public override void OnMouseEvent_MouseDown(MouseManager_EventParam p) {//下の空白部分が押された場合
		this.fWaitTime = this.fInitialScrollIntervalTime;
		// Kept for the scroll bar, which converts it to world space to decide whether the press
		// was above or below the knob.
		this.pushPosGlobal = p.posGlobal.Duplicate();
		base.OnMouseEvent_MouseDown(p); //バックグランドを押された事を示す
	}
	
	protected override void OnUpdate() {
		base.OnUpdate();
		
		if(this.isMousePush){
			if( this.fWaitTime <= Time.deltaTime ) { 
                if( this.messageReciever != null ) {
                    this.messageReciever.SendMessage("OnScrollPage", this.name);
                }
				this.fWaitTime = this.fScrollIntervalTime;
			}
			else { this.fWaitTime -= Time.deltaTime; }
			
			this.lightAnimeCycle = 0.1f;
			this.lightAnimePower = 0.5f;
		}
		else{
			this.lightAnimeCycle = 0.0f;
			this.lightAnimePower = 0.0f;
		}
	}
}
