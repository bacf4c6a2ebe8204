/*
 * Runs the recruit (scout) dialog for one shrine NPC. Init loads the NPC's card from the constant
 * tables, finds the shrine boss entry whose nRewardProb is the base chance, and draws the card's
 * icons and stats. OnPushButton lets the player choose how many scout feed items to spend, and
 * OnUpdate recomputes the success rate every frame from that count. Accept sends the request with
 * accept set to true and the feed count; Cancel sends it with false. After a successful accept,
 * TryScout plays the result animation, waits for Close to clear closingWait, records the card as a
 * drop on success, and exits.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using TMPro;
using System.Collections;
using DG.Tweening;

public class Scout : KTUIWindowBase
{
	public GameObject	window;
	public CardDetail	masterCardDetail;
	public ShopItemDialogController	masterShopItemDialog;

	[SerializeField]
	private Image rank					= null;

	[SerializeField]
	private Image military				= null;

	[SerializeField]
	private Image property				= null;
	
	[SerializeField]
	private Image unit					= null;

	[SerializeField]
	private TextMeshProUGUI	job			= null;

	[SerializeField]
	private TextMeshProUGUI	cost		= null;

	[SerializeField]
	private TextMeshProUGUI	health		= null;

	[SerializeField]
	private CardCharaIcon	cardChara	= null;

	[SerializeField]
	private TextMeshProUGUI	feedText	= null;

	[SerializeField]
	private TextMeshProUGUI	successRateText	= null;

	public RectTransform	successRateBar	= null;


	public TMP_Text	currFeed	= null;
	public KTUIButton	feedMore	= null;
	public KTUIButton	feedLess	= null;
	public CanvasGroup	fadeOut		= null;
	public GameObject	mangaLines	= null;
	public TrainingResultSwfController	resultSwf			= null;
	public CanvasGroup	balloon				= null;
	public TextMeshProUGUI	personality		= null;
	public TMP_Text		bushoName			= null;
	public CanvasGroup	recruitBase			= null;
	public TextMeshProUGUI	recruitText		= null;

	public KTUIButton	btnClose			= null;
	public KTUIButton	btnAccept			= null;
	public KTUIButton	btnCancel			= null;
	public KTUIButton	btnBuy				= null;

	private int				shrineNpcID						= 0;
	private int				requestID						= 0;
	private int				stageNum						= 0;
	private ConstShrineBossData	bossData					= null;
	private CardData	cardData						= null;
	/// <summary>
	/// Chance added per feed item, on the same 0–10000 scale as nRewardProb; Init looks it up by
	/// card rank.
	/// </summary>
	private int			probabilityPerFeed				= 0;
	private int			feedCount						= 0;
	/// <summary>
	/// Fraction from 0 to 1 after clamping; FeedMore stops once it reaches 1.
	/// </summary>
	private float		successRate						= 0;
	/// <summary>
	/// Init sets this to true, and TryScout holds on it until the Close button sets it to false.
	/// </summary>
	private bool		closingWait						= false;

	// Use this for initialization
	protected override void OnStart()
	{
		base.OnStart();
	}

	// Update is called once per frame
	protected override void OnUpdate()
	{
		base.OnUpdate();

		// Redrawn every frame so the stock follows changes, such as the item data TryScout applies
		// from the server.
		currFeed.text	= GameData.Instance.playerItemData.nScoutFeed.ToString();

		// UpdateSuccessRate reads bossData and cardData, so Init has to run before this window
		// updates.
		UpdateSuccessRate();
	}
	
	protected override void OnExit()
	{
		gameObject.CloseDirect(window);
	}

	public IEnumerator OnPushButton(string name)
	{
		if(name == "BuyBtn")
		{
			ShopItemDialogController	shopItemDialog	= Instantiate(masterShopItemDialog) as ShopItemDialogController;
			shopItemDialog.init(KobanCategoryType.SHOP_ITEM);
			// Unity's == null turns true once the dialog object is destroyed, so this coroutine
			// resumes only after the shop closes.
			yield return new WaitWhile(() => shopItemDialog != null);
		}
		else if(name == "Cancel")
		{
			KTUIYesNo.Blocked	yesNo	= new KTUIYesNo.Blocked();
			yield return StartCoroutine(yesNo.YesNo(LocalizationManager.instance.GetLocalizedValue("MSG_DUNGEON_DIALOGHEADER_RECRUIT"), LocalizationManager.instance.GetLocalizedValue("MSG_DUNGEON_DIALOGBODY_RECRUIT_NOT_YN")));
			bool	isOK	= yesNo.isYes;

			if(isOK == true)
			{
				yield return StartCoroutine(RefuseScout());
			}
		}
		else if(name == "Accept")
		{
			KTUIYesNo.Blocked	yesNo	= new KTUIYesNo.Blocked();
			// With feed selected, the question also states how many items will be used; otherwise
			// it only names the card.
			if(feedCount > 0)
			{
				yield return StartCoroutine(yesNo.YesNo(LocalizationManager.instance.GetLocalizedValue("MSG_DUNGEON_DIALOGHEADER_RECRUIT"), string.Format(LocalizationManager.instance.GetLocalizedValue("MSG_DUNGEON_DIALOGBODY_RECRUIT_YN"), feedCount) + "\n" + string.Format(LocalizationManager.instance.GetLocalizedValue("MSG_DUNGEON_DIALOGBODY_RECRUIT_YN_1"), cardData.catName)));
			}
			else
			{
				yield return StartCoroutine(yesNo.YesNo(LocalizationManager.instance.GetLocalizedValue("MSG_DUNGEON_DIALOGHEADER_RECRUIT"), string.Format(LocalizationManager.instance.GetLocalizedValue("MSG_DUNGEON_DIALOGBODY_RECRUIT_YN_1"), cardData.catName)));
			}
			bool	isOK	= yesNo.isYes;

			if(isOK == true)
			{
				// Cancel and Buy stay disabled for the rest of the scout so neither can run while
				// the request and animation play.
				btnCancel.disable	= true;
				btnBuy.disable		= true;
				yield return StartCoroutine(TryScout());
			}
			else
			{
				// On No, Accept is enabled again so the player can retry.
				btnAccept.disable	= false;
			}
		}
		else if(name == "FeedLess")
		{
			if(feedCount > 0)
			{
				feedCount--;
				feedText.text	= feedCount.ToString();
			}
		}
		else if(name == "FeedMore")
		{
			// Both checks match the FeedMore disabling in UpdateSuccessRate: no more feed past
			// 100% or beyond the player's stock.
			if(successRate < 1 && feedCount < GameData.Instance.playerItemData.nScoutFeed)
			{
				feedCount++;
				feedText.text	= feedCount.ToString();
			}
		}
		else if(name == "CardStatus")
		{
			CardDetail	detail	= Instantiate(masterCardDetail) as CardDetail;
			// Same lookup chain Init uses: shrine NPC to NPC card entry to the constant card data.
			detail.Init(ConstData.Instance.cardData[ConstData.Instance.npcCardData[ConstData.Instance.shrineNpcData[shrineNpcID].nNpcDataId].nCardId]);
		}
		else if(name == "Close")
		{
			// Setting this to false releases the WaitWhile in TryScout, which then finishes and
			// exits.
			closingWait	= false;
		}

		yield break;
	}

	public void Init(int shrineNpcID, int requestID, int stageNum)
	{
		gameObject.SetActive(true);
		window.Open(SE_ID.Default);

		// データセット
		this.shrineNpcID	= shrineNpcID;
		this.requestID		= requestID;
		this.stageNum		= stageNum;

		closingWait			= true;

		// Index 0 is skipped, and the scan stops at the first null entry; if nothing matches,
		// bossData keeps its earlier value.
		for(int i = 1;i < ConstData.Instance.shrineBossData.Length;i++)
		{
			ConstShrineBossData	tmp	= ConstData.Instance.shrineBossData[i];
			if(tmp == null)
			{
				break;
			}

			if(tmp.nShrineNpcDataId == shrineNpcID)
			{
				bossData	= tmp;
				break;
			}
		}
		cardData			= ConstData.Instance.npcCardData[ConstData.Instance.shrineNpcData[shrineNpcID].nNpcDataId].getCardData();
		// Row 1 of the feed table is always used, and the per-feed chance depends only on the
		// card's rank.
		probabilityPerFeed	= ConstData.Instance.scoutFeedRankData[1].GetProbability(cardData.nRank);

		// UIの描画
		rank.sprite			= SpriteCorrecter.GetRankIconText(cardData.nRank - 1);
		military.sprite		= SpriteCorrecter.GetMilitaryIcon(cardData.nMilType);
		property.sprite		= SpriteCorrecter.GetPropertyIcon(cardData.nProperty);
		unit.sprite			= SpriteCorrecter.GetMilJobFront((MilitaryType)cardData.nMilType, cardData.nJob);

		// Cost is shown halved with one decimal; nCost 7 shows "3.5", and nCost 1 shows ".5"
		// because "#" drops a leading zero.
		cost.text			= (cardData.nCost / 2.0f).ToString("#.0");

		// Rank 7 cards show 1,500 health; every other rank shows 1,000.
		if(cardData.nRank == 7)
		{
			health.text		= "1,500";
		}
		else
		{
			health.text		= "1,000";
		}

		cardChara.faceID	= cardData.nImageId;
		bushoName.text		= cardData.catName;

		feedText.text		= feedCount.ToString();
		currFeed.text		= GameData.Instance.playerItemData.nScoutFeed.ToString();
		
		job.text			= LocalizationManager.instance.GetLocalizedValue("MSG_BUSHO_OCCUPATION_" + cardData.nJob);

		UpdateSuccessRate();
	}

	private void UpdateSuccessRate()
	{
		// Example: nRewardProb 3000, probabilityPerFeed 500 and feedCount 2 give 4000/10000 = 0.4,
		// shown as "40.0%" with format P1.
		successRate				= Mathf.Clamp(bossData.nRewardProb + probabilityPerFeed * feedCount, 0, 10000) / 10000.0f;
		successRateText.text	= successRate.ToString("P1");

		// 114 is the bar's full width at 100%; at 0.4 it becomes 45.6 wide.
		successRateBar.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, successRate * 114);

		if(feedCount == 0)
		{
			feedLess.disable	= true;
		}
		else
		{
			feedLess.disable	= false;
		}

		// FeedMore is blocked when all owned feed is selected or the rate has reached 100%.
		if(feedCount == GameData.Instance.playerItemData.nScoutFeed || successRate >= 1)
		{
			feedMore.disable	= true;
		}
		else
		{
			feedMore.disable	= false;
		}
	}

	private IEnumerator RefuseScout()
	{
		// Same request as TryScout, but with accept set to false; on success the popup flag is
		// cleared and the window exits, and on failure the error handler returns to the title.
		AsyncProcess    asyncProcess	= new AsyncProcess(new AsyncProcess_Network<NetworkSendData_DoDungeonScout, NetworkReceiveData_DoDungeonScout>(new NetworkSendData_DoDungeonScout(shrineNpcID, requestID, false, feedCount)));
		yield return asyncProcess.WaitEnd();
		
		if(asyncProcess.isSuccess == true)
		{
			ShrineBattle.Instance.isPopUpOpen	= false;
			Exit();
		}
		else
		{
			CationGameController.Instance.SceneReply_Error_GotoTitle(asyncProcess.m_nErrorCode, true);
		}
	}
	
	private IEnumerator TryScout()
	{
		AsyncProcess    asyncProcess	= new AsyncProcess(new AsyncProcess_Network<NetworkSendData_DoDungeonScout, NetworkReceiveData_DoDungeonScout>(new NetworkSendData_DoDungeonScout(shrineNpcID, requestID, true, feedCount)));
		yield return asyncProcess.WaitEnd();
		
		if(asyncProcess.isSuccess == true)
		{
			AsyncProcess_ResultData_Network<NetworkReceiveData_DoDungeonScout>	data	= asyncProcess.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_DoDungeonScout>;
			// The server's item data replaces local item counts, so the spent feed shows in the
			// stock on the next update.
			GameData.Instance.playerItemData.RecieveData(data.recieveData.it);

			SoundManager.Instance.PlaySE(SE_ID.G_015, 1, false);

			fadeOut.interactable	= false;
			fadeOut.DOFade(0, 1.0f);
			mangaLines.SetActive(true);

			// Portrait animation: a 0.5 s move to (699, -647), then the shake below, then a 0.1 s
			// settle at x 701, about 2.1 s in all; the three waits below cover 2.0 s.
			Sequence	seq		= DOTween.Sequence();
			seq.Append(DOTween.To(() => (cardChara.transform as RectTransform).anchoredPosition3D, (x) => { (cardChara.transform as RectTransform).anchoredPosition3D	= x; }, new Vector3(699, -647, 0), 0.5f).SetEase(Ease.Linear));
			// Thirty 0.05 s yoyo loops between x 699 and 703 shake the portrait for 1.5 s.
			seq.Append(DOTween.To(() => (cardChara.transform as RectTransform).anchoredPosition3D, (x) => { (cardChara.transform as RectTransform).anchoredPosition3D	= x; }, new Vector3(703, -647, 0), 0.05f).SetEase(Ease.Linear).SetLoops(30, LoopType.Yoyo));
			seq.Append(DOTween.To(() => (cardChara.transform as RectTransform).anchoredPosition3D, (x) => { (cardChara.transform as RectTransform).anchoredPosition3D	= x; }, new Vector3(701, -647, 0), 0.1f).SetEase(Ease.Linear));
			yield return new WaitForSeconds(0.5f);

			SoundManager.Instance.PlaySE(SE_ID.G_004, 1, false);
			yield return new WaitForSeconds(0.7f);

			SoundManager.Instance.PlaySE(SE_ID.G_004, 1, false);
			yield return new WaitForSeconds(0.8f);
			mangaLines.SetActive(false);

			seq.Append(DOTween.To(() => (cardChara.transform as RectTransform).anchoredPosition3D, (x) => { (cardChara.transform as RectTransform).anchoredPosition3D	= x; }, new Vector3(701, -724, 0), 0.3f).SetEase(Ease.Linear));
			// sc == 1 is the success branch; the same test later decides whether a drop is
			// recorded.
			if(data.recieveData.sc == 1)
			{
				SoundManager.Instance.PlaySE(SE_ID.G_001, 1, false);
				SoundManager.Instance.PlaySE(SE_ID.Shrine_Win, 1, false);
				SoundManager.Instance.PlaySE(SoundManager.Instance.getRandomCatSE(cardData.cardBaseData), 1, false);
				resultSwf.Init(2);
				// Converts HTML line breaks in the personality text to newlines for TextMeshPro.
				personality.text	= cardData.personality.Replace("<br />", "\n");
				balloon.DOFade(1, 0.2f).SetDelay(1);
				(balloon.transform as RectTransform).DOSizeDelta(new Vector2(499, 138), 0.6f).ChangeStartValue(Vector2.zero).SetEase(Ease.OutElastic).SetDelay(1);
				recruitBase.DOFade(1, 0.2f).SetDelay(1);
				recruitText.text	= string.Format(LocalizationManager.instance.GetLocalizedValue("MSG_DUNGEON_RECRUIT_SUCCESS"), cardData.catName);

				yield return new WaitForSeconds(2.0f);
			}
			else
			{
				SoundManager.Instance.PlaySE(SE_ID.Shrine_Lose, 1, false);
				resultSwf.Init(3);
				// On failure, after a 2 s delay, the portrait slides right to x 2006 over 1 s.
				DOTween.To(() => (cardChara.transform as RectTransform).anchoredPosition3D, (x) => { (cardChara.transform as RectTransform).anchoredPosition3D	= x; }, new Vector3(2006, -724, 0), 1).SetEase(Ease.Linear).SetDelay(2);
				recruitBase.DOFade(1, 0.2f).SetDelay(1);
				recruitText.text	= LocalizationManager.instance.GetLocalizedValue("MSG_DUNGEON_RECRUIT_FAILURE");
				yield return new WaitForSeconds(2.0f);
				SoundManager.Instance.PlaySE(SE_ID.G_003, 1, false);
			}
			// The Close button is shown once the result has played, and its press ends the wait
			// below.
			btnClose.gameObject.SetActive(true);

			yield return new WaitWhile(() => closingWait);

			ShrineBattle.Instance.isPopUpOpen	= false;

			if(data.recieveData.sc == 1)
			{
				// A one-entry newestDrops array holds the recruited card, and the same entry is
				// added to the battle's drop list.
				ShrineBattle.Instance.newestDrops	= new DropListData[1];
				ShrineBattle.Instance.newestDrops[0]	= new DropListData(2, cardData.id, 1);
				ShrineBattleData.Instance.dropList.Add(ShrineBattle.Instance.newestDrops[0]);
			}

			Exit();
		}
		else
		{
			// A failed request goes to the game's error handler, which returns to the title.
			CationGameController.Instance.SceneReply_Error_GotoTitle(asyncProcess.m_nErrorCode, true);
		}
	}
}
