/*
 * Plays a looping cross-faded frame animation. The object's own SpriteRenderer shows the current
 * frame, while a child renderer set slightly in front shows the next frame with alpha rising over
 * the frame's span. Each cycle lasts _animeTime + _delayTime; during its first _delayTime seconds
 * only frame 0 is shown. With isSynchroTime the cycle clock comes from a shared timer keyed by
 * cycle length, so objects with equal lengths play in phase. Subclasses must fill _sprites (at
 * least one entry) and the other protected fields before BuildAnimeObject runs.
 */
using UnityEngine;

public class KTUISpriteAnimeBase : MonoBehaviour {

	[HideInInspector] public bool isEnableAnime = true;		// アニメーションの動画の同期用

	public bool isSynchroTime;	// シーン切り替え時に同一時間で同期するか

	#region メンバ変数
	protected Sprite[] _sprites;
	
	protected Color _color = Color.white;

	protected float _animeTime = 1.0f;
	
	protected float _delayTime;			// 1周し終わった後の遅れ時間
	

	// 内部メンバ変数
	protected bool isAnime;				// アニメーションするかどうか
	protected bool isBuild;				// 子供オブジェクトを作成したかどうか
	protected float fTime;
	protected SpriteRenderer srThis;
	protected GameObject objChild;
	protected SpriteRenderer srChild;
	#endregion
	
	// Use this for initialization
	void Start()
	{
		// The cast yields null when the Renderer is not a SpriteRenderer, and BuildAnimeObject
		// then adds one.
		srThis = GetComponent<Renderer>() as SpriteRenderer;

		OnStart();
	}
	
	
	protected virtual void OnStart()
	{
		BuildAnimeObject();
	}

	#region アニメーション

	/// <summary>
	/// Builds the child renderer only once (isBuild), but sets isAnime on every call, so calling it
	/// again after a stop resumes playback.
	/// </summary>
	protected void BuildAnimeObject()
	{
		if (isBuild == false)
		{
			// 無かったら作る
			if (srThis == null)
			{
				srThis = gameObject.AddSpriteRenderer();
			}
			
			// サイズを対象のサイズと同じにする
			srThis.sprite = _sprites[0];
			srThis.color = _color;
			
			
			// 見える用のアニメーション用オブジェクトを作る（必ず親の直下においてZを少しずらしておく）
			objChild = gameObject.CreateChildObject(string.Empty);

			// The -0.01 z offset puts the fading next frame just in front of the current frame.
			objChild.transform.localPosition = new Vector3(0, 0, -0.01f);
			
			srChild = objChild.AddSpriteRenderer();
			srChild.sprite = null;
			srChild.color = _color;
			
			// The child copies the sorting layer, order and material so that the two frames blend
			// as a single sprite.
			srChild.sortingLayerID = srThis.sortingLayerID;
			srChild.sortingOrder = srThis.sortingOrder;
			
			srChild.enabled = false;
			
			srChild.sharedMaterial = srThis.sharedMaterial;
			
			isBuild = true;
		}
		
		isAnime = true; 
	}
	
	protected void DestroyAnimeObject()
	{
		// Clears isAnime even if nothing was built, which stops OnUpdate before it touches
		// srChild.
		if (isBuild)
		{
			// 作ったオブジェクトを削除する
			if (objChild != null)
			{
				Destroy(objChild);

				objChild = null;

				srChild = null;
			}
			
			isBuild = false;
		}
		
		isAnime = false; 
	}
	#endregion
	
	// Update is called once per frame
	void Update()
	{
		OnUpdate();
	}
	
	protected virtual void OnUpdate()
	{
		// アニメーション
		if (isAnime && _animeTime + _delayTime > 0.001f)
		{
            if (isSynchroTime)
            {
                // The shared timer already wraps at the cycle length, so fTime stays below
                // _animeTime + _delayTime.
                fTime = KTUIGlobalSynchroTime.Instance.buttonAnime.Get(_animeTime + _delayTime).GetTime();
            }
            else
            {
                fTime = (fTime + Time.deltaTime) % (_animeTime + _delayTime);
            }

			// The delay part of the cycle, and any time isEnableAnime is false, shows frame 0
			// alone with the child hidden.
			if (fTime <= _delayTime || isEnableAnime == false)
			{
				// アニメーション修了
				srThis.sprite = _sprites[0];
				srChild.sprite = null;
				srChild.enabled = false;
			}
			else if (_animeTime > 0.001f)
			{
				// 一枚の画像のアニメーション時間
				float _ft = (fTime - _delayTime) / _animeTime * _sprites.Length;
				
				int _nIndex =  (int)_ft;
				float _fLerp = _ft % 1.0f;
				
				// スプライト入れ替え
				srThis.sprite = _sprites[_nIndex];
				
				// The next frame wraps to 0 after the last one, so the final frame fades back into
				// the first.
				srChild.sprite = _sprites[(_nIndex + 1) % _sprites.Length];
				
				
				srChild.color = new Color(_color.r, _color.g, _color.b, _color.a * _fLerp);
				
				srChild.enabled = true;
			}
		}

	}
}
