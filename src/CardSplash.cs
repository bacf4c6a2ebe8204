/*
 * Shows one drawn card: Init fills its sprites and texts from the card tables, StartAnimation pops
 * them in with tweens and sounds, and one of two exits follows. The phase field tracks the flow: 1
 * while the intro plays, 2 once it ends, 3 after a tap starts the exit, and 0 when the exit
 * finishes. RunOneDrawAnimation reshapes the card in place for a single result. A tap on the
 * splash in phase 2 instead fades everything out and hides the splash.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CardSplash : MonoBehaviour
{
	[HideInInspector]
	public int phase;

	[SerializeField]
	private Sprite[] baseSprite;
	[SerializeField]
	private Transform lightBeamEffectParent;
	[SerializeField]
	private SpriteRenderer lotteryBase;
	[SerializeField]
	private GameObject block;
	[SerializeField]
	private CardCharaIcon chara;
	[SerializeField]
	private CanvasGroup balloon;
	[SerializeField]
	private TextMeshProUGUI personality;
	[SerializeField]
	private CanvasGroup catNameContainer;
	[SerializeField]
	private TextMeshProUGUI catName;
	[SerializeField]
	private Image rank;
	[SerializeField]
	private Image military;
	[SerializeField]
	private Image property;
	[SerializeField]
	private Image newCard;
	[SerializeField]
	private GameObject button;

	private ConstCardData cardData;
	private ConstCardBaseData cardBaseData;
	[SerializeField]
	private GameObject[] lightBeamEffectPrefab = new GameObject[7];
	private GameObject lightBeamEffect;

	private bool isNew;

	/// <summary>
	/// Holds only the intro tweens so SkipAnimation can finish them; the exit tweens are not stored
	/// here.
	/// </summary>
	List<Tweener> tweenerList = new List<Tweener>();
	/// <summary>
	/// Collapses or hides every animated part so StartAnimation can grow them from nothing. The
	/// new-card badge is also turned a quarter turn, which RunOneDrawAnimation undoes.
	/// </summary>
	public void Start()
	{
		lotteryBase.transform.localScale = new Vector3(0f, 0f, 1f);
		chara.transform.localScale = new Vector3(0f, 0f, 1f);
		balloon.alpha = 0f;
		balloon.transform.localScale = new Vector3(0.2f, 0.2f, 1f);
		catNameContainer.alpha = 0f;
		rank.transform.localScale = new Vector3(0f, 0f, 1f);
		military.transform.localScale = new Vector3(0f, 0f, 1f);
		property.transform.localScale = new Vector3(0f, 0f, 1f);
		newCard.color = newCard.color.SetAlpha(0);
		newCard.transform.Rotate(new Vector3(0f, 0f, -90f));
	}

	public void OnPushButton(string name)
	{
		switch (name)
		{
			case "Button":
				KTUIRoot.CardDetail(cardData);
				break;
			case "CardSplash":
				// Taps count only once the intro has finished, and moving to phase 3 first keeps a
				// second tap from starting the exit again.
				if (phase == 2)
				{
					phase = 3;
					RunTenDrawAnimation();
				}
				break;
		}
	}

	/// <summary>
	/// Must run before StartAnimation, which reads cardData. Rank indexes the sprite arrays as rank
	/// minus one, so rank 1 picks element 0. The line key pads the id to four digits, so 42 becomes
	/// 0042, while the name key uses the id unpadded.
	/// </summary>
	public void Init(int cardID, bool isNew)
	{
		this.gameObject.SetActive(true);
		this.isNew = isNew;

		cardData = ConstData.Instance.cardData[cardID];
		cardBaseData = ConstData.Instance.cardBaseData[cardData.nCardBaseId];
		lotteryBase.sprite = baseSprite[cardData.nRank - 1];
		chara.faceID = cardData.nImageId;
		personality.text = LocalizationManager.instance.GetLocalizedValue("MSG_CARD_CHARACTER_LINES_" + cardData.id.ToString("0000"));
		catName.text = LocalizationManager.instance.GetLocalizedValue("MSG_BUSHO_CATNAME_" + cardData.id);
		rank.sprite = SpriteCorrecter.GetRankIconText(cardData.nRank - 1);
		military.sprite = SpriteCorrecter.GetMilitaryIcon(cardBaseData.nMilType);
		property.sprite = SpriteCorrecter.GetPropertyIcon(cardData.nProperty);
	}
	public IEnumerator StartAnimation(System.Action onComplete = null)
	{
		// Waits frame by frame until the character icon reports it is ready.
		while (!chara.isFinish)
		{
			yield return null;
		}
		if (block != null)
		{
			block.SetActive(true);
		}
		phase = 1;
		if (cardData.nRank != 1)
		{
			lightBeamEffect = Instantiate(lightBeamEffectPrefab[cardData.nRank - 1], lightBeamEffectParent);
		}

		var charaImage = chara.GetComponent<Image>();
		charaImage.color = charaImage.color.SetAlpha(1);
		lotteryBase.transform.localScale = new Vector3(0f, 0f, 1f);
		lotteryBase.color = lotteryBase.color.SetAlpha(1);
		// The timeline in seconds: the character grows until 0.8 and the base until 0.5. The name
		// and balloon start at 0.8, and the three icons pop at 1.1, 1.15 and 1.2. The balloon
		// scale ends last at 1.4, so phase 2 and onComplete come after every other intro tween.
		tweenerList.Clear();
		tweenerList.Add(chara.transform.DOScale(1, 0.8f).SetEase(Ease.OutElastic, 1.2f));
		tweenerList.Add(lotteryBase.transform.DOScale(1, 0.4f).SetDelay(0.1f));
		tweenerList.Add(catNameContainer.DOFade(1, 0.2f).SetDelay(0.8f));
		tweenerList.Add(balloon.DOFade(1, 0.1f).SetDelay(0.8f));
		tweenerList.Add(balloon.transform.DOScale(1, 0.6f).SetEase(Ease.OutElastic, 0f).SetDelay(0.8f).OnComplete(() =>
		{
			phase = 2;
			if (onComplete != null)
			{
				onComplete();
			}
		}));
		tweenerList.Add(rank.transform.DOScale(1, 0.1f).SetDelay(1.1f));
		tweenerList.Add(military.transform.DOScale(1, 0.1f).SetDelay(1.15f));
		tweenerList.Add(property.transform.DOScale(1, 0.1f).SetDelay(1.2f));
		// Rank 1 and rank 7 each get their own jingle and every other rank shares one; a cat voice
		// for the card's base data plays on top.
		if (cardData.nRank == 1)
		{
			SoundManager.Instance.PlaySE(SE_ID.G_011);
		}
		else if (cardData.nRank == 7)
		{
			SoundManager.Instance.PlaySE(SE_ID.G_060);
		}
		else
		{
			SoundManager.Instance.PlaySE(SE_ID.G_012);
		}
		SoundManager.Instance.PlaySE(SoundManager.Instance.getRandomCatSE(cardBaseData));
	}
	/// <summary>
	/// Completing the stored tweens jumps them to their end state and runs their callbacks, so a
	/// skip still sets phase 2 and calls onComplete.
	/// </summary>
	public void SkipAnimation()
	{
		foreach (var tween in tweenerList)
		{
			tween.Complete();
		}
	}
	public void RunOneDrawAnimation()
	{
		// Runs only after the intro. The character is resized and raised once the balloon and name
		// have finished fading at 0.2 seconds.
		if (phase == 2)
		{
			catNameContainer.DOFade(0, 0.2f);
			balloon.DOFade(0, 0.2f);
			balloon.transform.DOScale(0.2f, 0.2f);
			var charaRTransform = chara.transform as RectTransform;
			charaRTransform.DOSizeDelta(new Vector2(362f, 496f), 0.3f).SetDelay(0.3f);
			charaRTransform.DOAnchorPosY(45f, 0.3f).SetDelay(0.3f);
			lightBeamEffectParent.DOScale(1, 0.3f).SetDelay(0.3f);
			lightBeamEffectParent.DOLocalMoveY(0.45f, 0.3f).SetDelay(0.3f);
			LotteryResult.Instance().OnDisplayMenu();
			// The badge fades in while rotating back from its -90 degree start.
			if(isNew)
			{
				newCard.DOFade(1, 0.1f).SetDelay(1.2f);
				newCard.transform.DOLocalRotate(new Vector3(0, 0), 0.1f).SetDelay(1.2f);
			}
			button.SetActive(true);
		}
	}
	/// <summary>
	/// The balloon and name fade first, and the base, character and effect follow after 0.2
	/// seconds. The icons shrink in reverse order, property first.
	/// </summary>
	public void RunTenDrawAnimation()
	{
		catNameContainer.DOFade(0, 0.2f);
		balloon.DOFade(0, 0.2f);
		balloon.transform.DOScale(0.2f, 0.2f);
		lotteryBase.DOFade(0, 0.2f).SetDelay(0.2f);
		chara.transform.DOScale(0, 0.2f).SetDelay(0.2f);
		// Completes at 0.4 seconds and returns the card to phase 0; the blocker and the splash are
		// hidden only when a blocker is assigned.
		chara.GetComponent<Image>().DOFade(0, 0.2f).SetDelay(0.2f).OnComplete(() =>
		{
			phase = 0;
			if (block != null)
			{
				block.SetActive(false);
				this.gameObject.SetActive(false);
			}
		});
		if (lightBeamEffect != null)
		{
			// The effect object is destroyed only after its shrink finishes.
			lightBeamEffect.transform.DOScale(0, 0.2f).SetDelay(0.2f).OnComplete(() =>
			{
				Destroy(lightBeamEffect);
			});
		}
		rank.transform.DOScale(0, 0.1f).SetDelay(0.2f);
		military.transform.DOScale(0, 0.1f).SetDelay(0.15f);
		property.transform.DOScale(0, 0.1f).SetDelay(0.1f);
	}
}
