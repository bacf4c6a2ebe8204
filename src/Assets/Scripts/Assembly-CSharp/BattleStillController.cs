/*
 * Plays a battle cut-in. Init sets the speed of every child animation component from the replay
 * speed and sets the face. It then spells out the skill name one vertical character at a time, and
 * finally blows the characters up and fades them away. animateStill slides the panel in from one
 * side, nudges it, then slides it back out, hiding it and parking it at a reset position.
 * loadStill changes the face only when given a new non-zero id. All three are coroutines, so
 * callers run them through StartCoroutine or yield on them.
 */
using System.Collections;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BattleStillController : MonoBehaviour
{
	private void Start()
	{
	}

	/// <summary>
	/// Zero, or the id already shown, leaves the icon untouched; otherwise the sprite is cleared
	/// before the new id is assigned. It yields once so callers wait a frame.
	/// </summary>
	public IEnumerator loadStill(int faceId)
	{
		if (faceId != 0 && faceId != face.faceID)
		{
			still.sprite = null;
			face.faceID = faceId;
		}
		yield return null;
	}

	/// <summary>
	/// Only the non-attacker case moves the panel: with atker true the sound plays and the group
	/// becomes visible, but nothing is animated. Ids below 5 enter from the left and the rest from
	/// the right.
	/// </summary>
	public IEnumerator animateStill(bool atker, int dmg, int id, string csbd, int layer = 0, float delay = 0f)
	{
		SoundManager.Instance.PlaySE(SE_ID.Training_Result, 1f, false, 0f);
		canvasGroup.alpha = 1f;
		still.transform.SetSiblingIndex(layer);
		still.transform.localScale = Vector3.one * 0.7f;
		RectTransform rt = GetComponent<RectTransform>();
		if (!atker)
		{
			if (id < 5)
			{
				// From() starts the tween at the off-screen x and ends it at the current anchored
				// position, so the resting spot is wherever the panel sits when this is called.
				yield return TweenExtensions.WaitForCompletion(rt.DOAnchorPos(new Vector2(-600f, -96f), 0.5f, false).SetEase(Ease.InQuint).From());
				yield return TweenExtensions.WaitForCompletion(rt.DOPunchAnchorPos(new Vector2(100f, 0f), 0.3f, 1, 1f, false).SetEase(Ease.Linear));
				// After a 0.7 s hold the panel leaves the way it came. The completion callback
				// hides it and parks it at x 200, so the next From() entrance ends there.
				yield return TweenExtensions.WaitForCompletion(rt.DOAnchorPos(new Vector2(-600f, -96f), 0.5f, false).SetEase(Ease.OutQuint).SetDelay(0.7f).OnComplete(delegate
				{
					canvasGroup.alpha = 0f;
					rt.anchoredPosition = new Vector2(200f, -96f);
				}));
			}
			else
			{
				yield return TweenExtensions.WaitForCompletion(rt.DOAnchorPos(new Vector2(1572f, -96f), 0.5f, false).SetEase(Ease.InQuint).From());
				yield return TweenExtensions.WaitForCompletion(rt.DOPunchAnchorPos(new Vector2(-100f, 0f), 0.3f, 1, 1f, false).SetEase(Ease.Linear));
				// Mirrors the left-side case: it enters from x 1572, punches left, and parks at x
				// 772 once hidden.
				yield return TweenExtensions.WaitForCompletion(rt.DOAnchorPos(new Vector2(1572f, -96f), 0.5f, false).SetEase(Ease.OutQuint).SetDelay(0.7f).OnComplete(delegate
				{
					canvasGroup.alpha = 0f;
					rt.anchoredPosition = new Vector2(772f, -96f);
				}));
			}
		}
	}

	public IEnumerator Init(int faceId, ConstSkillBaseData csbd)
	{
		// Replay speed times 1.3 becomes the divisor for every wait and tween below. At replay
		// speed 1 it is 1.3, so the 0.625 s wait becomes about 0.48 s.
		battleStillSpeed = ClientSettingData.Instance.battleReplaySpeed * 1.3f;
		// Passing true includes inactive children, so animations that start hidden also get the
		// speed.
		motionAnms = GetComponentsInChildren<MotionAnime>(true);
		scaleAnms = GetComponentsInChildren<ScaleAnime>(true);
		colorAnms = GetComponentsInChildren<ColorAnime>(true);
		rotateAnms = GetComponentsInChildren<RotateAnime>(true);
		skewAnms = GetComponentsInChildren<SkewAnime>(true);
		foreach (MotionAnime motionAnime in motionAnms)
		{
			motionAnime.speed = battleStillSpeed;
		}
		foreach (ScaleAnime scaleAnime in scaleAnms)
		{
			scaleAnime.speed = battleStillSpeed;
		}
		foreach (ColorAnime colorAnime in colorAnms)
		{
			colorAnime.speed = battleStillSpeed;
		}
		foreach (RotateAnime rotateAnime in rotateAnms)
		{
			rotateAnime.setSpeed(battleStillSpeed);
		}
		foreach (SkewAnime skewAnime in skewAnms)
		{
			skewAnime.speed = battleStillSpeed;
		}
		face.faceID = faceId;
		yield return new WaitForSeconds(0.625f / battleStillSpeed);
		// furiText holds one slot per name length; this line picks it by csbd.name.Length, while
		// the lines below pick it by skillName.Length.
		furiText[csbd.name.Length].text = csbd.furigana.ToVerticalText();
		string skillName = csbd.name.ToVerticalText();
		// Odd lengths fill kanjiTextOdd and even lengths fill kanjiTextEven (3 uses slots 1 to 3,
		// 4 uses 1 to 4, 6 uses 0 to 5). Each character grows to scale one and fades to white over
		// 1/6 s, starting 1/12 s after the previous one, and the furigana follows one step after
		// the last. For three characters at speed 1.3, the starts are 0, about 0.064 and about
		// 0.128 s, and the furigana starts at about 0.19 s. Lengths outside 1 to 6 match no case
		// and show no characters.
		switch (skillName.Length)
		{
		case 1:
			kanjiTextOdd[0].text = skillName;
			kanjiTextOdd[0].transform.DOScale(Vector3.one, 0.16666667f / battleStillSpeed);
			kanjiTextOdd[0].DOColor(Color.white, 0.16666667f / battleStillSpeed);
			furiText[skillName.Length].DOColor(Color.white, 0.16666667f / battleStillSpeed).SetDelay(0.083333336f / battleStillSpeed);
			break;
		case 2:
			kanjiTextEven[2].text = skillName[0].ToString();
			kanjiTextEven[2].transform.DOScale(Vector3.one, 0.16666667f / battleStillSpeed);
			kanjiTextEven[2].DOColor(Color.white, 0.16666667f / battleStillSpeed);
			kanjiTextEven[3].text = skillName[1].ToString();
			kanjiTextEven[3].transform.DOScale(Vector3.one, 0.16666667f / battleStillSpeed).SetDelay(0.083333336f / battleStillSpeed);
			kanjiTextEven[3].DOColor(Color.white, 0.16666667f / battleStillSpeed).SetDelay(0.083333336f / battleStillSpeed);
			furiText[skillName.Length].DOColor(Color.white, 0.16666667f / battleStillSpeed).SetDelay(0.16666667f / battleStillSpeed);
			break;
		case 3:
			kanjiTextOdd[1].text = skillName[0].ToString();
			kanjiTextOdd[1].transform.DOScale(Vector3.one, 0.16666667f / battleStillSpeed);
			kanjiTextOdd[1].DOColor(Color.white, 0.16666667f / battleStillSpeed);
			kanjiTextOdd[2].text = skillName[1].ToString();
			kanjiTextOdd[2].transform.DOScale(Vector3.one, 0.16666667f / battleStillSpeed).SetDelay(0.083333336f / battleStillSpeed);
			kanjiTextOdd[2].DOColor(Color.white, 0.16666667f / battleStillSpeed).SetDelay(0.083333336f / battleStillSpeed);
			kanjiTextOdd[3].text = skillName[2].ToString();
			kanjiTextOdd[3].transform.DOScale(Vector3.one, 0.16666667f / battleStillSpeed).SetDelay(0.16666667f / battleStillSpeed);
			kanjiTextOdd[3].DOColor(Color.white, 0.16666667f / battleStillSpeed).SetDelay(0.16666667f / battleStillSpeed);
			furiText[skillName.Length].DOColor(Color.white, 0.16666667f / battleStillSpeed).SetDelay(0.25f / battleStillSpeed);
			break;
		case 4:
			kanjiTextEven[1].text = skillName[0].ToString();
			kanjiTextEven[1].transform.DOScale(Vector3.one, 0.16666667f / battleStillSpeed);
			kanjiTextEven[1].DOColor(Color.white, 0.16666667f / battleStillSpeed);
			kanjiTextEven[2].text = skillName[1].ToString();
			kanjiTextEven[2].transform.DOScale(Vector3.one, 0.16666667f / battleStillSpeed).SetDelay(0.083333336f / battleStillSpeed);
			kanjiTextEven[2].DOColor(Color.white, 0.16666667f / battleStillSpeed).SetDelay(0.083333336f / battleStillSpeed);
			kanjiTextEven[3].text = skillName[2].ToString();
			kanjiTextEven[3].transform.DOScale(Vector3.one, 0.16666667f / battleStillSpeed).SetDelay(0.16666667f / battleStillSpeed);
			kanjiTextEven[3].DOColor(Color.white, 0.16666667f / battleStillSpeed).SetDelay(0.16666667f / battleStillSpeed);
			kanjiTextEven[4].text = skillName[3].ToString();
			kanjiTextEven[4].transform.DOScale(Vector3.one, 0.16666667f / battleStillSpeed).SetDelay(0.25f / battleStillSpeed);
			kanjiTextEven[4].DOColor(Color.white, 0.16666667f / battleStillSpeed).SetDelay(0.25f / battleStillSpeed);
			furiText[skillName.Length].DOColor(Color.white, 0.16666667f / battleStillSpeed).SetDelay(0.33333334f / battleStillSpeed);
			break;
		case 5:
			kanjiTextOdd[0].text = skillName[0].ToString();
			kanjiTextOdd[0].transform.DOScale(Vector3.one, 0.16666667f / battleStillSpeed);
			kanjiTextOdd[0].DOColor(Color.white, 0.16666667f / battleStillSpeed);
			kanjiTextOdd[1].text = skillName[1].ToString();
			kanjiTextOdd[1].transform.DOScale(Vector3.one, 0.16666667f / battleStillSpeed).SetDelay(0.083333336f / battleStillSpeed);
			kanjiTextOdd[1].DOColor(Color.white, 0.16666667f / battleStillSpeed).SetDelay(0.083333336f / battleStillSpeed);
			kanjiTextOdd[2].text = skillName[2].ToString();
			kanjiTextOdd[2].transform.DOScale(Vector3.one, 0.16666667f / battleStillSpeed).SetDelay(0.16666667f / battleStillSpeed);
			kanjiTextOdd[2].DOColor(Color.white, 0.16666667f / battleStillSpeed).SetDelay(0.16666667f / battleStillSpeed);
			kanjiTextOdd[3].text = skillName[3].ToString();
			kanjiTextOdd[3].transform.DOScale(Vector3.one, 0.16666667f / battleStillSpeed).SetDelay(0.25f / battleStillSpeed);
			kanjiTextOdd[3].DOColor(Color.white, 0.16666667f / battleStillSpeed).SetDelay(0.25f / battleStillSpeed);
			kanjiTextOdd[4].text = skillName[4].ToString();
			kanjiTextOdd[4].transform.DOScale(Vector3.one, 0.16666667f / battleStillSpeed).SetDelay(0.33333334f / battleStillSpeed);
			kanjiTextOdd[4].DOColor(Color.white, 0.16666667f / battleStillSpeed).SetDelay(0.33333334f / battleStillSpeed);
			furiText[skillName.Length].DOColor(Color.white, 0.16666667f / battleStillSpeed).SetDelay(0.41666666f / battleStillSpeed);
			break;
		case 6:
			kanjiTextEven[0].text = skillName[0].ToString();
			kanjiTextEven[0].transform.DOScale(Vector3.one, 0.16666667f / battleStillSpeed);
			kanjiTextEven[0].DOColor(Color.white, 0.16666667f / battleStillSpeed);
			kanjiTextEven[1].text = skillName[1].ToString();
			kanjiTextEven[1].transform.DOScale(Vector3.one, 0.16666667f / battleStillSpeed).SetDelay(0.083333336f / battleStillSpeed);
			kanjiTextEven[1].DOColor(Color.white, 0.16666667f / battleStillSpeed).SetDelay(0.083333336f / battleStillSpeed);
			kanjiTextEven[2].text = skillName[2].ToString();
			kanjiTextEven[2].transform.DOScale(Vector3.one, 0.16666667f / battleStillSpeed).SetDelay(0.16666667f / battleStillSpeed);
			kanjiTextEven[2].DOColor(Color.white, 0.16666667f / battleStillSpeed).SetDelay(0.16666667f / battleStillSpeed);
			kanjiTextEven[3].text = skillName[3].ToString();
			kanjiTextEven[3].transform.DOScale(Vector3.one, 0.16666667f / battleStillSpeed).SetDelay(0.25f / battleStillSpeed);
			kanjiTextEven[3].DOColor(Color.white, 0.16666667f / battleStillSpeed).SetDelay(0.25f / battleStillSpeed);
			kanjiTextEven[4].text = skillName[4].ToString();
			kanjiTextEven[4].transform.DOScale(Vector3.one, 0.16666667f / battleStillSpeed).SetDelay(0.33333334f / battleStillSpeed);
			kanjiTextEven[4].DOColor(Color.white, 0.16666667f / battleStillSpeed).SetDelay(0.33333334f / battleStillSpeed);
			kanjiTextEven[5].text = skillName[5].ToString();
			kanjiTextEven[5].transform.DOScale(Vector3.one, 0.16666667f / battleStillSpeed).SetDelay(0.41666666f / battleStillSpeed);
			kanjiTextEven[5].DOColor(Color.white, 0.16666667f / battleStillSpeed).SetDelay(0.41666666f / battleStillSpeed);
			furiText[skillName.Length].DOColor(Color.white, 0.16666667f / battleStillSpeed).SetDelay(0.5f / battleStillSpeed);
			break;
		}
		// Holds the finished name for 1.25 s (scaled), then grows every slot to five times its
		// size and fades it to transparent white, including slots this name never used. This needs
		// six entries in kanjiTextEven and five in kanjiTextOdd.
		yield return new WaitForSeconds(1.25f / battleStillSpeed);
		for (int i = 0; i < 5; i++)
		{
			kanjiTextEven[i].transform.DOScale(Vector3.one * 5f, 0.16666667f / battleStillSpeed);
			kanjiTextEven[i].DOColor(new Color(1f, 1f, 1f, 0f), 0.16666667f / battleStillSpeed);
			kanjiTextOdd[i].transform.DOScale(Vector3.one * 5f, 0.16666667f / battleStillSpeed);
			kanjiTextOdd[i].DOColor(new Color(1f, 1f, 1f, 0f), 0.16666667f / battleStillSpeed);
		}
		// kanjiTextOdd is used only up to index 4, so the sixth even slot is handled outside the
		// loop.
		kanjiTextEven[5].transform.DOScale(Vector3.one * 5f, 0.16666667f / battleStillSpeed);
		kanjiTextEven[5].DOColor(new Color(1f, 1f, 1f, 0f), 0.16666667f / battleStillSpeed);
		furiText[skillName.Length].transform.DOScale(Vector3.one * 5f, 0.16666667f / battleStillSpeed);
		furiText[skillName.Length].DOColor(new Color(1f, 1f, 1f, 0f), 0.16666667f / battleStillSpeed);
		// The final wait lets the blow-out tweens finish before the coroutine ends; nothing in
		// this class resets the 5x scale or the zero alpha afterwards.
		yield return new WaitForSeconds(0.5f / battleStillSpeed);
		yield break;
	}

	/// <summary>
	/// Divisor for all durations in Init; it stays 1 until Init runs.
	/// </summary>
	private float battleStillSpeed = 1f;

	public Image still;

	public CanvasGroup canvasGroup;

	/// <summary>
	/// Indexed 0 to 5 for even-length names.
	/// </summary>
	public TMP_Text[] kanjiTextEven;

	/// <summary>
	/// Indexed 0 to 4 for odd-length names.
	/// </summary>
	public TMP_Text[] kanjiTextOdd;

	/// <summary>
	/// Indexed by name length, so six-character names need at least seven entries.
	/// </summary>
	public TMP_Text[] furiText;

	/// <summary>
	/// Cached by Init and used there only to push the speed.
	/// </summary>
	private MotionAnime[] motionAnms;

	private ScaleAnime[] scaleAnms;

	private ColorAnime[] colorAnms;

	private RotateAnime[] rotateAnms;

	private SkewAnime[] skewAnms;

	/// <summary>
	/// Its faceID is written by both Init and loadStill.
	/// </summary>
	public CardCharaIcon face;
}
