/*
 * A full-screen color whose alpha is lerped from its current value to a target over a given time:
 * FadeOut targets 1 and FadeIn targets 0. Each call starts from wherever the previous fade
 * stopped, so reversing halfway has no jump.
 */
using UnityEngine;

// 画面全体の暗転(シーン切り替えなど)
//  FadeOut : 暗くする  FadeIn : 明るくする  isFinish : 終わった
public class KTUIFadeOut : ExMonoBehaviour
{
	public enum Type
	{
		Default,	// 一定の速さで
		FadeOut,	// ゆっくり始まる
	}

	public Color color = Color.black;

	private float fRate = 0.0f;			// 0:明るい 1:暗い
	private float fFrom = 0.0f;
	private float fTo = 0.0f;
	private float fTime = 0.0f;
	private float fTimeLength = 0.0f;
	private Type type = Type.Default;

	public bool isFinish
	{
		get { return fTime >= fTimeLength; }
	}

	public void FadeIn(float fTimeLength)
	{
		Fade(0.0f, fTimeLength, Type.Default);
	}

	public void FadeOut(float fTimeLength, Type type = Type.Default)
	{
		Fade(1.0f, fTimeLength, type);
	}

	void Fade(float fRateTo, float _fTimeLength, Type _type)
	{
		gameObject.SetActive(true);
		fFrom = fRate;
		fTo = fRateTo;
		fTime = 0.0f;
		fTimeLength = Mathf.Max(_fTimeLength, 0.0f);
		type = _type;
		// A length of 0 or less sets the target at once. isFinish is then true, so OnUpdate never
		// divides by zero.
		if (fTimeLength <= 0.0f)
		{
			fRate = fTo;
		}
		UpdateColor();
	}

	protected override void OnUpdate()
	{
		base.OnUpdate();

		if (isFinish)
		{
			return;
		}
		fTime += Time.deltaTime;
		float t = Mathf.Clamp01(fTime / fTimeLength);
		if (type == Type.FadeOut)
		{
			// Squaring gives a slow start: halfway through the time, the fade is only a quarter
			// done.
			t *= t;
		}
		fRate = Mathf.Lerp(fFrom, fTo, t);
		UpdateColor();
	}

	void UpdateColor()
	{
		gameObject.SetObjectColor(new Color(color.r, color.g, color.b, color.a * fRate));
	}
}
