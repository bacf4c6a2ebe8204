/*
 * Lottery result still for one card: a cat image is shown first, then the card face is revealed,
 * and new cards also get a shine, a rotating New icon and a rank-based effect. Awake builds the
 * hidden card face. SetCardFace must run before DisplayCat or DisplayFace, because it sets the cat
 * sprite, card data and isNew flag those steps read. For new cards, DisplayFace leaves the card
 * hidden and DisplayFaceNew reveals it.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class LotteryStill : MonoBehaviour
{
	public CardFace cardFacePrefab;
	public Image catIcon;
	public Image newIcon;
	public GameObject shine;
	
	[HideInInspector]
	public CardFace cardFace;

	ConstCardData cardData;
	bool isNew;
	
	void Awake()
	{
		this.cardFace = Instantiate<CardFace>(this.cardFacePrefab);
		this.cardFace.transform.SetParent(transform, false);
		// Index 1 places the face second among this object's children, so the first child draws
		// beneath it.
		this.cardFace.transform.SetSiblingIndex(1);
		this.cardFace.GetComponent<CanvasGroup>().alpha = 0;
		// Sends the face button's messages to this object, whose OnPushButton opens card detail
		// once cardData is set.
		this.cardFace.GetComponent<KTUIButton>().messageReciever = gameObject;
		this.cardFace.transform.localScale = new Vector3(1.3f, 1.3f, 1);
		
		this.catIcon.gameObject.SetActive(false);
		this.catIcon.transform.localScale = new Vector3(2,2,1);
		
		this.newIcon.color = this.newIcon.color.SetAlpha(0);
		// Starts invisible and turned -90 degrees; DisplayFaceNew rotates it back to 0 while
		// fading it in.
		this.newIcon.transform.Rotate(new Vector3(0,0,-90));
	}

	public void OnPushButton(string name)
	{
		if (cardData != null)
			KTUIRoot.CardDetail(cardData);
	}	
	
	public void SetCardFace(int cardID, bool isNew)
	{
		ConstCardData cardData = ConstData.Instance.cardData[cardID];
		this.cardData = cardData;
		
		this.cardFace.SetCardFace(cardID);
		this.catIcon.sprite = SpriteCorrecter.GetCatStill(cardData.nRank);
		
		this.isNew = isNew;
	}
	
	public void DisplayCat()
	{
		SoundManager.Instance.PlaySE(SE_ID.G_019);
		this.catIcon.gameObject.SetActive(true);
		this.catIcon.transform.DOScale(1, 0.35f);
		
		if (isNew)
		{
			shine.SetActive(true);
		}
	}
	
	public void DisplayFace()
	{
		shine.gameObject.SetActive(false);
		this.catIcon.DOFade(0, 0.2f);
		this.catIcon.transform.DOScale(1.8f, 0.2f);

		if (!isNew)
		{
			this.cardFace.GetComponent<CanvasGroup>().DOFade(1, 0.1f).SetDelay(0.2f);
			this.cardFace.transform.DOScale(1, 0.1f).SetDelay(0.2f);
		}
	}
	
	public void DisplayFaceNew()
	{
		this.cardFace.GetComponent<CanvasGroup>().DOFade(1, 0.1f).SetDelay(0.2f);
		this.cardFace.transform.DOScale(1, 0.1f).SetDelay(0.2f);
		
		this.newIcon.DOFade(1, 0.2f).SetDelay(0.2f);
		this.newIcon.transform.DOLocalRotate(new Vector3(0,0), 0.2f).SetDelay(0.2f);
		
		// cardRank is 1-based, so rank 1 uses element 0 of resultEffectPrefab.
		GameObject rsEff = Instantiate<GameObject>(LotteryResult.Instance().resultEffectPrefab[this.cardFace.cardRank-1], transform);
		rsEff.transform.localScale = new Vector3(100,100,100);
		rsEff.AddComponent<RectTransform>();
	}
}
