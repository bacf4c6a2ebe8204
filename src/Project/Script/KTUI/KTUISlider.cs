/*
 * Horizontal slider whose value lives in a separate cursor object's position, the cursor's rate
 * from 0 to 1 mapping onto valueRange. Setting value only records a clamped target, which
 * UpdateValue applies to the cursor on Start and each Update before calling OnChangeValue.
 * InitSlider sets the cursor's x limits, a mouse collider and optional step markers, and
 * GetMagnetRate snaps dragged rates to those steps.
 */
using UnityEngine;

public class KTUISlider : ExMonoBehaviour
{
	public GameObject frameObject, cursorObject;
	public GameObject rectSlider;
	public Vector2 valueRange = new Vector2(-1f, 1f);
	
	public GameObject valueDispObject;
	
	//============================================
	//分割数を表示するかどうか
	//============================================
	public int divideNum;
	public bool isDispDivide;
	public bool isDispValue;
	public int valueDispLength;
	public Font dispValueFont;
	public Material dispValueFontMaterial;
	public float dispValueSize = 0.05f;
	public float magnetRange;
	
	public Sprite spriteSeparator;
	public Vector2 scaleSeperator = new Vector2(1f, 1f);
	
	private float __valueSet;
	private bool isChangeValue;
	
	private Rect rectCursor;
	
	//振り分け先
	public GameObject messageReciever;
	
	KTUISliderCursor cursorScript;
	//============================================
	bool isCreateColl=false;
	//============================================
	string strFormatFloat = string.Empty;
	
	public float value{
		get{
			// With valueRange (-1, 1), a cursor rate of 0.75 reads as 0.5.
			return cursorScript.rate*(this.valueRange.y-this.valueRange.x)+this.valueRange.x;
		}
		set{
			// The write is deferred: the getter keeps returning the cursor's value until the next
			// UpdateValue.
			this.__valueSet = GameMath.MinMax(value, this.valueRange.x, this.valueRange.y);
			this.isChangeValue = true;
		}
	}
	
	protected override void OnAwake(){
		base.OnAwake();
		this.InitSlider();
	}
	
	protected override void OnStart(){
		base.OnStart();
		this.UpdateValue();
	}
	
	protected override void OnUpdate(){
		base.OnUpdate();
		this.UpdateValue();
	}
	
	private void InitSlider(){
		//小数点以下の表示桁数文字列に設定
		this.strFormatFloat = "F" + this.valueDispLength.ToString();
		
		cursorScript = this.cursorObject.GetComponent<KTUISliderCursor>();
		cursorScript.sliderScript = this;
		
		//カーソルのリミット値設定
		if(this.rectSlider != null){ this.rectCursor = this.rectSlider.GetRect(false);}
		else{ this.rectCursor = this.frameObject.GetRect(false); } 
		cursorScript.fMinPosX = this.rectCursor.xMin;
		cursorScript.fMaxPosX = this.rectCursor.xMax;
		
		// isCreateColl records that this component added the collider, so a repeated InitSlider
		// removes it before creating a fresh one.
		if(this.isCreateColl){
			Destroy(this.GetComponent<MouseCollider>());
			this.isCreateColl = false;
		}
		//コライダーをセット
		MouseCollider coll = this.gameObject.GetCollider();
		if(coll == null){
			coll = this.gameObject.AddComponent<MouseCollider>();
			this.isCreateColl = true;
			coll.size = new Vector2(this.rectCursor.width,this.rectCursor.height);
			coll.center = new Vector2(this.rectCursor.center.x,this.rectCursor.center.y);
		}
		
		//区切りを表示するオブジェ作成
		GameObject parentSpriteSeparator = this.gameObject.FindFromNameInChild("UIParent", int.MaxValue);
		// Earlier marker objects are removed so repeated initialisation does not stack them.
		if(parentSpriteSeparator!=null){GameObject.Destroy(parentSpriteSeparator);}
		
		//divideNumを0にすれば表示しない
		if(this.isDispDivide && this.divideNum > 1){
			GameObject parent = new GameObject("UIParent");
			parent.transform.parent = this.transform;
			parent.transform.localPosition = Vector3.zero;
			parent.transform.localScale = Vector3.one;
			int i;
			// divideNum steps give divideNum + 1 positions; with 4 they fall at rates 0, 0.25,
			// 0.5, 0.75 and 1, separator sprites go only at the three inner ones, and value labels
			// sit at every position along the rect's top.
			for(i=0; i<this.divideNum+1; i++){
				float rateStep = (float)i / (float)this.divideNum;
				float stepPosX = this.rectCursor.xMin + rateStep * this.rectCursor.width;
				
				//区切り線
				if(this.spriteSeparator != null && i != 0 && i != this.divideNum){
					GameObject obj = new GameObject("Separator");
					obj.transform.parent = parent.transform;
					obj.transform.localPosition = new Vector3(stepPosX, 0, 0);
					obj.transform.localScale = new Vector3(this.scaleSeperator.x, this.scaleSeperator.y, 1f);

					SpriteRenderer sr = obj.AddComponent<SpriteRenderer>();
					sr.sprite = this.spriteSeparator;
					sr.color = Color.white;
				}
				//分割表示
				if(this.isDispValue && this.dispValueFontMaterial != null && this.dispValueFont != null){
					GameObject obj = new GameObject("SeparatorValue");
					obj.transform.parent = parent.transform;
					obj.transform.localPosition = new Vector3(stepPosX, this.rectCursor.yMax, 0);

					obj.AddComponent<MeshFilter>();
					MeshRenderer mr = obj.AddComponent<MeshRenderer>();
					mr.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
					mr.receiveShadows = false;
					mr.material = null;
				}
			}
		}
		OnChangeValue();
	}
	
	private void UpdateValue(){
		if(this.isChangeValue){
			// Inverse of the getter: with valueRange (-1, 1), a stored 0.5 becomes rate 0.75.
			this.cursorScript.rate = (this.__valueSet - this.valueRange.x) / (this.valueRange.y - this.valueRange.x);
			this.isChangeValue = false;
			this.OnChangeValue();
		}
	}
	
	/// <summary>
	/// Snaps a rate to the first step whose window of width magnetRange contains it; with divideNum
	/// 4 and magnetRange 0.1, 0.27 becomes 0.25 while 0.32 stays. With divideNum 0 the rate is
	/// returned as is.
	/// </summary>
	public float GetMagnetRate(float fRate){
		if(this.divideNum > 0){
			int i;
			for(i=0; i < this.divideNum + 1; i++){
				float rateStep = (float)i/(float)this.divideNum;
				//範囲内であれば１にしておわる
				if(fRate > rateStep - this.magnetRange*0.5f && fRate < rateStep + this.magnetRange*0.5f){
					fRate = rateStep;
					break;
				}
			}
		}
		return fRate;
	}
	
	//
	//	Mouse Event
	//
	public override GameObject GetMouseProcessObject(){
		// Mouse events for the slider are handled by the cursor object.
		return this.cursorObject;
	}
	
	//値が変わった時の処理
	public void OnChangeValue(){
		//値表示が変わる
		if(this.valueDispObject!=null){
			this.valueDispObject.ChangeText(this.value.ToString(this.strFormatFloat));
		}
		
		//メッセージ送信先があればメッセージ送信
		if (this.messageReciever != null){
			this.messageReciever.SendMessage("OnChangeValue", this.name, SendMessageOptions.DontRequireReceiver);
		}
	}
}
