/*
 * Shows rate as a row of numChip chip sprites. Start creates each chip as a child, spaced along x
 * by chip width times space, with an optional empty chip at the same spot at z 0.1. numChip is
 * read only in Start, so Start must run before Update uses the arrays. Each Update colours the
 * filled chips with a colour interpolated from barColor, gives the next chip an alpha equal to the
 * fractional fill and disables the rest.
 */
using UnityEngine;

/// <summary>
/// Chipで構成されるバーを管理するコンポーネント
/// </summary>
public class KTUIChippedBar : KTUIBar {

	/// <summary>
	/// バーのゲージが変色するレートと色
	/// </summary>
	[System.Serializable]
	public struct BarColor
	{
		public float rate;
		public Color color;
	}

	// バーの色の変化＝グラデーションの配列
	public BarColor[] barColor = new BarColor[1];

	// Chipのスプライト
	public Sprite spriteChip;
	// ゲージの後部分に置く空っぽのチップのスプライト
	public Sprite spriteEmptyChip;

	// チップの数
	public int numChip = 10;
	// チップとチップの間のスペース
	public float space=1.0f;

	// チップのオブジェクトの配列
	private GameObject[] chipObj;
	private GameObject[] chipEmptyObj;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public KTUIChippedBar() {
		// The default single entry is rate 0 and white, so GetBarColor always has an entry to work
		// from.
		barColor[0].rate = 0.0f;
		barColor[0].color = Color.white;
	}

	// Use this for initialization
	void Start () {

		chipObj		= new GameObject[numChip];
		chipEmptyObj	= new GameObject[numChip];
		chipEmptyObj.Clear();


		// チップオブジェクトの作成
		float chipWidth = spriteChip.bounds.size.x;
		float pos = 0.0f;
		for (int i=0; i<numChip; ++i) {
			chipObj[i]		=  CreateChip("Chip",	  spriteChip		, new Vector3(pos	,0,0) );

			if (spriteEmptyChip != null) {
				chipEmptyObj[i] =  CreateChip("ChipEmpty",spriteEmptyChip	,new Vector3(pos	,0,0.1f));
			}
			// Example: a chip width of 0.2 with space 1.5 places chips at x 0, 0.3 and 0.6; space
			// 1 butts them together.
			pos += chipWidth * space;
		}

		gameObject.SetLayerChildAll( gameObject, 0 );
		
    }

	GameObject CreateChip( string name, Sprite s, Vector3 pos ) {
		// オブジェクトの生成
		GameObject go   = new GameObject(name);
		go.transform.parent = transform;

		// オブジェクトにSpriteRendererをアタッチ
		SpriteRenderer sr = go.AddSpriteRenderer();
		sr.sprite = s;

		// 位置設定
		go.transform.localPosition = pos;

		return go;
	}

	/// <summary>
	/// col1 becomes the entry with the highest rate at or below the bar's rate, and col2 the entry
	/// with the lowest rate above it; the result is interpolated between them. Example: entries 0
	/// red, 0.5 yellow and 1 green with rate 0.75 give the colour halfway between yellow and green.
	/// When the two rates are within 0.0001, col1's colour is returned.
	/// </summary>
	private Color GetBarColor() {
		
		BarColor col1 = barColor[0];
		BarColor col2 = barColor[0];
		col1.rate = -9999.9f;
		col2.rate = 9999.9f;
		for (int i=0; i<barColor.Length; ++i) {
			if (barColor[i].rate <= rate) {
				if (barColor[i].rate > col1.rate) {
					col1 = barColor[i];
				}
			} else {
				if (barColor[i].rate  < col2.rate) {
					col2 = barColor[i];
				}
			} 
		}
		float r = 0.0f;
		if ((col2.rate - col1.rate) > 0.0001f) {
			r = (rate - col1.rate)/(col2.rate - col1.rate);
		}
		return Color.Lerp(col1.color,col2.color,r);
	}

	/// <summary>
	/// アップデート
	/// </summary>
	void Update () {

		int index;
		
		// 飛ばして描画されているチップとチップの間を描画して、残りは見えないようにしておきます
		// なんらかの現象で、見えなくなったチップが飛ばしていたチップに重なり見えなくなっていって、
		// どんどん見えなくなってしまってた不具合対応としてとりあえず
		int index_max = (int)(rate*numChip);
		Color colBar = GetBarColor();
		for (index = 0; index < index_max; index++) {
			(chipObj[index].GetComponent<Renderer>() as SpriteRenderer).color       = colBar  	;
			chipObj[index].transform.localScale = Vector3.one;
			chipObj[index].GetComponent<Renderer>().enabled  = isVisible;
			if (chipEmptyObj[index] != null) {
				chipEmptyObj[index].transform.localScale = Vector3.one;
				chipEmptyObj[index].GetComponent<Renderer>().enabled  = isVisible;
			}
		}
		if (index_max < numChip) {
			float a = rate*numChip - index_max;
			(chipObj[index].GetComponent<Renderer>() as SpriteRenderer).color       = colBar *new Color(1,1,1,a);
			chipObj[index].GetComponent<Renderer>().enabled  = isVisible;
		}
		for (index = index_max + 1; index < numChip; index++) {
			chipObj[index].GetComponent<Renderer>().enabled  = false;
		}
	}    
}
