/*
 * A full-screen overlay whose alpha moves toward a target on each update. FadeStart targets full
 * color, KeyFade shows it fully transparent, and FadeEnd targets zero and hides the object once
 * alpha reaches zero. While it is not ending, a mouse-up on it sends OnClickFade to
 * messageReciever.
 */
using UnityEngine;

// 画面を覆うフェード(後ろの操作を止める)
//  タップされると messageReciever に "OnClickFade"
public class KTUIFade : ExMonoBehaviour
{
	public Color color = new Color(0.0f, 0.0f, 0.0f, 0.5f);	// 覆ったときの色
	public float fFadeTime = 0.2f;
	public bool isAbsoluteTime = false;		// trueならTime.deltaTime(ゲーム内時間の停止に影響されない)

	public GameObject messageReciever { get; set; }

	private float fRate = 0.0f;				// 0:透明 1:color
	private float fRateTo = 0.0f;
	private bool isEnd = false;				// 消え終わったら非表示

	// 覆う(isImmediate:すぐに)
	public void FadeStart(bool isImmediate)
	{
		gameObject.SetActive(true);
		isEnd = false;
		fRateTo = 1.0f;
		if (isImmediate)
		{
			fRate = 1.0f;
		}
		UpdateColor();
	}

	// 見えないまま操作だけ止める
	public void KeyFade()
	{
		gameObject.SetActive(true);
		isEnd = false;
		fRate = fRateTo = 0.0f;
		UpdateColor();
	}

	// 消す(isImmediate:すぐに)
	public void FadeEnd(bool isImmediate)
	{
		// Setting isEnd at once also stops OnClickFade, so taps made during the fade-out are
		// ignored.
		isEnd = true;
		fRateTo = 0.0f;
		if (isImmediate)
		{
			fRate = 0.0f;
			gameObject.SetActive(false);
		}
	}

	protected override void OnUpdate()
	{
		base.OnUpdate();

		float fDelta = isAbsoluteTime ? Time.deltaTime : (float)GameMath.DeltaTime();
		// The step is delta / fFadeTime. With 0.2 s at 60 fps that is about 0.083 per frame, so a
		// full fade takes 12 frames. A fade time of 0 or less jumps in one update.
		fRate = GameMath.MoveValue(fRate, fRateTo, fFadeTime > 0.0f ? fDelta / fFadeTime : 1.0f);
		UpdateColor();

		if (isEnd && fRate <= 0.0f)
		{
			gameObject.SetActive(false);
		}
	}

	void UpdateColor()
	{
		gameObject.SetObjectColor(new Color(color.r, color.g, color.b, color.a * fRate));
	}

	public override void OnMouseEvent_MouseUp(bool isThis, MouseManager_EventParam p)
	{
		if (isThis && !isEnd && messageReciever != null)
		{
			messageReciever.SendMessage("OnClickFade", SendMessageOptions.DontRequireReceiver);
		}
	}
}
