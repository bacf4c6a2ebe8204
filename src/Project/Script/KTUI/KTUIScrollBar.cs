/*
 * Draws a vertical scroll bar from two 9-slice windows, a base track and a draggable knob, and
 * keeps the knob's size and position in step with page, total and pos. Start attaches, when
 * present, a knob drag component and a base press component that send OnDragging and OnScrollPage
 * back to this object. Those handlers update pos, and Update calls UpdateBar every frame to
 * resize, place and show or hide the knob. The static registry links scroll-bar objects to the
 * items they scroll and is shared by all instances.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class KTUIScrollBar : MonoBehaviour
{
	//
	//	Variables
	//
	public GameObject objBar;
	public GameObject objBase;
	public KTUIDrawWindow scriptBar;
	public KTUIDrawWindow scriptBase;
	public float _pos;
	
	private bool m_isShowingScrollBar = false;

	/// <summary> Requirement to be appeared GUI of a scroll bar </summary>
	public float width { get { return scriptBase.size.x; } }
	/// <summary> Requirement to be appeared GUI of a scroll bar </summary>
	public float length { 
		get { return scriptBase.size.y; } 
		set { 
			float newLength = value;
			// The track cannot be shorter than its two 9-slice end caps times 0.01; caps of 20 and
			// 20 give a floor of 0.4, so 0.1 becomes 0.4. UpdateBar runs at once so the knob
			// follows in the same frame.
			if( newLength < ( scriptBase.sizeLT.y + scriptBase.sizeRB.y ) * 0.01f )
			{//9-Slice での最小サイズ制限
				newLength = ( scriptBase.sizeLT.y + scriptBase.sizeRB.y ) * 0.01f;
			}
			scriptBase.size.y = newLength;
			this.UpdateBar();
		} 
	}
	/// <summary> Requirement to be appeared GUI of a scroll bar </summary>
	public float alpha { 
		get { return scriptBar.color.a; }
		set { 
			scriptBar.color = new Color(scriptBar.color.r, scriptBar.color.g, scriptBar.color.b, value);
			scriptBase.color = new Color(scriptBase.color.r, scriptBase.color.g, scriptBase.color.b, value); 
		} 
	}
	/// <summary> Ratio in [0.0, 1.0]; Requirement to be appeared GUI of a scroll bar </summary>
    public float page { get; set; }
	/// <summary> Ratio in [0.0, 1.0]; Requirement to be appeared GUI of a scroll bar </summary>
    public float total { get; set; }
	/// <summary> The start position of the item shown in the list (0 ~ (total - page))</summary>
    public float pos { get { return this._pos; } set { this._pos = value; } }

	private KTUIScrollBarKnob scriptScrollBarKnob;
	private GameObject objectMessageReceiver;
	private KTUIScrollBarBase scriptScrollBarBase;
	/// <summary>
	/// Shared by every instance: maps each registered scroll-bar object to the set of items it
	/// scrolls, and entries last until unregistered or cleared.
	/// </summary>
	private static Dictionary<GameObject, HashSet<GameObject>> registeredScrollBars = new Dictionary<GameObject, HashSet<GameObject>>();
	//
	//	Static Function
	//
	public static void RegisterScrollBar(GameObject objScrollBar) {
		if (objScrollBar != null && registeredScrollBars != null && !registeredScrollBars.ContainsKey(objScrollBar)) {
			registeredScrollBars.Add(objScrollBar, new HashSet<GameObject>());
		}
	}
	/// <summary>
	/// Registers the scroll bar on demand, so callers need not call RegisterScrollBar first; adding
	/// the same item twice keeps one entry because a HashSet is used.
	/// </summary>
	public static void RegisterScrolledItem(GameObject objScrollBar, GameObject objScrolledItem) {
		if (objScrollBar != null && objScrolledItem != null && registeredScrollBars != null) {
			if (!registeredScrollBars.ContainsKey(objScrollBar)) {
				RegisterScrollBar(objScrollBar);
			}
			HashSet<GameObject> scrolledItems = registeredScrollBars[objScrollBar];
			if (scrolledItems != null) {
				scrolledItems.Add(objScrolledItem);
			}	
		}
	}
	public static void UnregisterScrollBar(GameObject objScrollBar) {
		if (objScrollBar != null && registeredScrollBars != null) {
			registeredScrollBars.Remove(objScrollBar);
		}
	}
	public static void UnregisterAllScrollBar() {
		registeredScrollBars.Clear();
	}
	public static bool IsScrollBarConnectedTo(GameObject objScrollBar, GameObject objScrolledItem) {
		if (objScrollBar != null && objScrolledItem != null && registeredScrollBars != null) {
			if (!registeredScrollBars.ContainsKey(objScrollBar)) {
				return false;
			}
			HashSet<GameObject> scrolledItems = registeredScrollBars[objScrollBar];
			if (!scrolledItems.Contains(objScrolledItem)) {
				return false;
			}
			return true;
		}
		return false;
	}

	public bool IsShowingScrollBar() {
		return this.m_isShowingScrollBar;
	}
	//
	//	Unity Function
	//
	private void Start(){
		//GUIスクロール用のClass追加
		//Kneeのスクロールバー
		if (this.scriptBar != null) {
			// The knob and base components send their events to this object by name, which is why
			// OnDragging and OnScrollPage compare the sender name with scriptBar and scriptBase.
			this.scriptScrollBarKnob = this.scriptBar.gameObject.AddComponent<KTUIScrollBarKnob>();
			this.scriptScrollBarKnob.moveObject = this.scriptBar.gameObject;			
			this.scriptScrollBarKnob.messageReciever = this.gameObject;
			this.scriptScrollBarKnob.normalSortingLayerName = string.Empty; // デフォは this.scriptBar.sortingLayerName
			this.scriptScrollBarKnob.draggingSortingLayerName = string.Empty; // デフォは this.scriptBar.sortingLayerName
		}
		//スクロールバーの背景のボタン
		if (this.scriptBase != null) {
			this.scriptScrollBarBase = this.scriptBase.gameObject.AddComponent<KTUIScrollBarBase>();
			this.scriptScrollBarBase.messageReciever = this.gameObject;
			this.scriptScrollBarBase.pushDelayMin = 0.1f;
		}
	}

	protected void OnDragging(string name){
		//つまみがドラッグされた処理
		if(name == scriptBar.name){
			if(this.objectMessageReceiver != null){
				this.objectMessageReceiver.SendMessage("OnDragging", this.name, SendMessageOptions.DontRequireReceiver);
			}
			
			// The knob centre is clamped so the knob never crosses the track ends, then its
			// position becomes a rate that is flipped because the top is the list start. A track
			// of half-height 2 and knob of half-height 0.5 allow -1.5 to 1.5; y 0 gives rate 0.5
			// and, with total 10 and page 4, pos 3.
			float _y = scriptBar.transform.localPosition.y;
			float fRate;
			_y = this.ClampLocalPosY(_y, out fRate);
			this.pos = (1f - fRate) * (this.total - this.page); 
			scriptBar.transform.localPosition = new Vector3(scriptBar.transform.localPosition.x, _y, scriptBar.transform.localPosition.z);
		}
	}
		
	//つまみの下の部分を押した時
	protected void OnScrollPage(string name){
		if(name == scriptBase.name){
			if(this.objectMessageReceiver != null){
				this.objectMessageReceiver.SendMessage("OnScrollPage", this.name, SendMessageOptions.DontRequireReceiver);
			}
			
			Vector3 posGlobal = this.scriptScrollBarBase.pushPosGlobal;
			Vector3 posAbsolute = GameObjectExtension.GetCamera(this.gameObject).GlobalPixel2Pos(posGlobal);
			// One step is page/total of the scrollable range; page 4 and total 10 give 0.4 × 6 =
			// 2.4. A press above the knob moves up by it, below moves down, on the knob changes
			// nothing, and the result is clamped to 0 to total - page.
			float barpos = (this.page / this.total) * (this.total - this.page); 
			float scrollValue = this.pos;
			if(this.IsPushedAboveKnob(posAbsolute)){
				scrollValue -= barpos;
			}
			else if(this.IsPushedBelowKnob(posAbsolute)){
				scrollValue += barpos;
			}
			this.pos = this.ClampPos(scrollValue);
		}
	}
		
	private bool IsPushedAboveKnob(Vector3 pos){
		//ハンドルの上を押したかどうか
		if(pos.y > (this.scriptBar.transform.position.y+(this.scriptBar.size.y*this.scriptBar.transform.lossyScale.y)*0.5f)){
			return true;
		}
		return false;
	}
	private bool IsPushedBelowKnob(Vector3 pos){
		//ハンドルの下を押したかどうか
		if(pos.y < (this.scriptBar.transform.position.y-(this.scriptBar.size.y*this.scriptBar.transform.lossyScale.y)*0.5f)){
			return true;
		}
		return false;
	}

	public void SetMouseMessageReceiver(GameObject receiver){
		this.objectMessageReceiver = receiver;
	}
	
	/// <summary>
	/// スクロールバーにマウスホイールが投げられたときの処理
	/// </summary>
	/// <param name="p"></param>
	public void OnMouseWheel(MouseManager_EventParamDirect p) {
		//スクロールバー以外の有効なメッセージ送信先がある場合、受信側の処理に投げる
		if (this.objectMessageReceiver != null && this.objectMessageReceiver != this.gameObject) {
			// Wheel events are only passed on to a separate receiver; sending to this same object
			// would call OnMouseWheel on itself again.
			this.objectMessageReceiver.SendMessage("OnMouseWheel", p, SendMessageOptions.DontRequireReceiver);
		}
	}
	
	private float ClampPos(float p){
		float max = total - page;
		float min = 0;
		
		return Mathf.Clamp(p, min, max);
	}
	
	private float ClampLocalPosY(float y, out float fRate){
		//
		//	GUIの移動範囲に制限をかける
		//	hand: ハンドルオブジェクト, base: ハンドルの動く量
		//	Return: ハンドルをはみ出さないローカルポジション.Y
		//	return = ハンドルが移動できるローカルポジションの最小値
		//
		float baseMaxY = scriptBase.size.y * 0.5f * scriptBase.transform.localScale.y;
		float handMaxY = scriptBar.size.y * 0.5f * scriptBar.transform.localScale.y; 
		float maxLocalPosY = baseMaxY - handMaxY;
		float minLocalPosY = -baseMaxY + handMaxY;
		
		//スクロールバーノブのポジションがはみ出す場合は丸める
		y = Mathf.Clamp(y, minLocalPosY, maxLocalPosY);
		// When the knob fills the track, min and max meet and the rate would divide by zero, so it
		// is set to 0, which OnDragging turns into pos = total - page.
		if( Mathf.Abs(minLocalPosY - maxLocalPosY) > 0.0001f ){
			fRate = (y - minLocalPosY) / (maxLocalPosY - minLocalPosY);
		}
		else{
			fRate = 0.0f; //分母が0にならないようにアドホックな処理
		}
		return y;
	}
	
	/// <summary>
	/// Converts a list position into the knob's local y with the same 9-slice height floor as
	/// UpdateBar; total 10, page 4, length 5 and barpos 3 give an offset of 1.5 from the top, so
	/// with a knob of size 2 the result is -1.5 + 2.5 - 1 = 0.
	/// </summary>
	public float ScriptBarPosToLocalPosY(float barpos){
		// スクロールバー上の座標を本来表示したいローカル座標に変換する
		float localPosY = 0;
		// 総数とスクロールバー長が0だと(0/0)になって腐るので回避
		if( this.total * this.length != 0 ){
			float barScaleFactor = page / total;
			float barHeight = barScaleFactor * length;
			if( barHeight < ( scriptBar.sizeLT.y + scriptBar.sizeRB.y ) * 0.01f )
			{//9-Slice での最小サイズ制限
				barHeight = ( scriptBar.sizeLT.y + scriptBar.sizeRB.y ) * 0.01f;
			}
			localPosY = barpos / total * length;
			if( localPosY + barHeight > length)
			{
				localPosY = length - barHeight;
			}
			localPosY = -localPosY + scriptBase.size.y * 0.5f - scriptBar.size.y * 0.5f;
		}
		return localPosY;
	}

    void Update() {
        UpdateBar();
    }

    public void UpdateBar() {
		// When one page holds all items the knob and track are hidden. Otherwise total - page is
		// above zero, and the knob height is page/total of the track, raised to the 9-slice floor.
		if(this.page >= this.total){
			scriptBar.GetComponent<Renderer>().enabled = false;
			scriptBase.GetComponent<Renderer>().enabled = false;
		}else{
			float barScaleFactor = this.page / this.total;
			float barHeight = barScaleFactor * this.length;
			if( barHeight < ( this.scriptBar.sizeLT.y + this.scriptBar.sizeRB.y ) * 0.01f )
			{//9-Slice での最小サイズ制限
				barHeight = ( this.scriptBar.sizeLT.y + this.scriptBar.sizeRB.y ) * 0.01f;
			}
			scriptBar.size = new Vector2(scriptBar.size.x, barHeight);
			
			//スクロールバーノブを表示範囲外へはみ出させない(スクロールの制限)
			float baseMaxY = scriptBase.size.y * 0.5f * scriptBase.transform.localScale.y;
			float handMaxY = scriptBar.size.y * 0.5f * scriptBar.transform.localScale.y; 
			float maxLocalPosY = baseMaxY - handMaxY;
			float minLocalPosY = -baseMaxY + handMaxY;

			// pos 0 gives rate 1 and puts the knob at maxLocalPosY, the top; pos equal to total -
			// page puts it at the bottom. Local x and z are reset to 0.
			float rate = 1f - this.pos / (this.total - this.page); // 上が0,下が1になるように反転する
			float y = minLocalPosY + (maxLocalPosY - minLocalPosY) * rate;
			scriptBar.transform.localPosition = new Vector3(0f, y, 0f);
			
			scriptBar.GetComponent<Renderer>().enabled = true; // unsedで動いているScrollBarのレンダラーをつけるにはここしかない
			scriptBase.GetComponent<Renderer>().enabled = true; 
		}
		// The mouse colliders follow visibility: shown parts get their size plus 0.3 in width,
		// hidden parts get zero size so they no longer take presses.
		this.m_isShowingScrollBar = scriptBar.GetComponent<Renderer>().enabled;
		if (this.scriptScrollBarKnob != null) {
			MouseCollider scriptCol = this.scriptScrollBarKnob.gameObject.GetComponent<MouseCollider>();
			if (scriptCol != null) {
				if (this.m_isShowingScrollBar) {
					scriptCol.size = this.scriptBar.size + new Vector2(0.3f, 0f);
				} else {
					scriptCol.size = Vector2.zero;
				}
			}
		}
		if (this.scriptScrollBarBase != null) {
			MouseCollider scriptCol = this.scriptScrollBarBase.gameObject.GetComponent<MouseCollider>();
			if (scriptCol != null) {
				if (this.m_isShowingScrollBar) {
					scriptCol.size = this.scriptBase.size + new Vector2(0.3f, 0f);
				} else {
					scriptCol.size = Vector2.zero;
				}
			}
		}
    }
	
}
