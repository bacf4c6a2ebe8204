/*
 * Drives a pop-out navigation menu: a single open button fans seven menu buttons out from its own
 * position to fixed spots, and a close button pulls them back to its position. Opening and closing
 * use DOTween moves, fades and scales that start one after another. A shared completion counter
 * keeps the open and close buttons disabled until all seven move tweens have finished. Pressed
 * buttons arrive as names in OnPushButton, which asks CationGameController for a scene and then
 * collapses the menu. OnEnable snaps the menu shut, turns the open button off or on depending on
 * tutorial progress, and decides whether the village button is shown.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

//---------------------------------------------------------------------------
public class CommonMenu : ExMonoBehaviour
{
	/// <summary>
	/// Set in OnStart and cleared in OnDestroyCalled, so it is null before the first OnStart and
	/// after the menu is destroyed.
	/// </summary>
	private static CommonMenu _instance;
	public static CommonMenu Instance { get { return _instance; } set { _instance = value; } }

	/// <summary>
	/// The two positions are the animation anchors: items start at buttonOpen's local position when
	/// opening and collapse to buttonClose's local position when closing; only one of the two is
	/// active at a time.
	/// </summary>
	public KTUIButton   buttonOpen;
	public KTUIButton   buttonClose;
	/// <summary>
	/// Active only while the menu is open; OpenMenu turns it on, and CloseMenu and
	/// ImmediateCloseMenu turn it off.
	/// </summary>
	public GameObject   greyBg;

	/// <summary>
	/// Only the seven buttons other than buttonReport are moved, faded and scaled by the open and
	/// close code; buttonReport is not touched by it.
	/// </summary>
	public KTUIButton   buttonVillage;
	public KTUIButton   buttonHome;
	public KTUIButton   buttonSortie;
	public KTUIButton   buttonCard;
	public KTUIButton   buttonLottery;
	public KTUIButton   buttonShop;
	public KTUIButton   buttonReport;
	public KTUIButton   buttonOthers;

	public GameObject   objMessage;
	public GameObject   objMessageBar;
	public GameObject   objEmergencyInfoParent;
	public GameObject   objSearchInfoParent;
	public GameObject   objFriendInfoParent;
	public GameObject   objOtherInfoParent;
	public GameObject   objSponsorInfoParent;
	public Texture2D    messageTextureNormal;
	public Texture2D    messageTextureNotice;

	/// <summary>
	/// The order is Village, Home, Sortie, Card, Lottery, Shop, Report, Others, so Num equals 8,
	/// the count of real entries.
	/// </summary>
	public enum Menu
	{
		Village,
		Home,
		Sortie,
		Card,
		Lottery,
		Shop,
		Report,
		Others,
		Num
	}

	private float _fMessageStart { get { return 3.2f; } }
	private float _fMessageLeft { get { return -3.16f; } }
	private float _fMessageRight { get { return -3.16f - Mathf.Max(0.0f, fMessageLength - 6.4f); } }
	private float _fMessageLimit { get { return -3.16f - fMessageLength; } }
	private float fMessageLength;
	private bool _isNeedScroll { get { return fMessageLength > 6.32f; } }
	private float _fMessageScrollSpeed_Change { get { return -6.4f * UnityEngine.Time.deltaTime / 0.35f; } }
	private float _fMessageScrollSpeed_Show { get { return -6.4f * UnityEngine.Time.deltaTime / 1.0f; } }
	private float _fMessageScrollSpeed_Normal { get { return -6.4f * UnityEngine.Time.deltaTime / 5.0f; } }
	private float _fMessageScrollSpeed_StopTime { get { return 3.0f; } }

	/// <summary>
	/// End positions for OpenMenu's move tweens, in the parent's local space; there is no entry for
	/// buttonReport because it is not animated.
	/// </summary>
	private Vector3 villageOrigin = new Vector3(583.0f, 298.0f, 1.0f);
	private Vector3 homeOrigin = new Vector3(583.0f, 164.0f, 1.0f);
	private Vector3 sortieOrigin = new Vector3(507.0f, -230.0f, 1.0f);
	private Vector3 cardOrigin = new Vector3(443.0f, -76.0f, 1.0f);
	private Vector3 lotteryOrigin = new Vector3(583.0f, -46.0f, 1.0f);
	private Vector3 shopOrigin = new Vector3(339.0f, -172.0f, 1.0f);
	private Vector3 othersOrigin = new Vector3(309.0f, -298.0f, 1.0f);

	// 1が1秒、 < 1で早くopenClose。大体0.3～0.5がベストかな
	private float openCloseSpeed = 0.3f;

	// Use this for initialization
	//---------------------------------------------------------------------------
	protected override void OnStart()
	{
		// The base call runs before the singleton is set and Refresh reads player data.
		base.OnStart();

		CommonMenu._instance = this;
		Refresh();
	}

	//---------------------------------------------------------------------------
	private void OnEnable()
	{
		// Runs on every enable, so the menu always reappears collapsed, with no open tweens
		// carried over from before the disable.
		ImmediateCloseMenu();

		// Both branches set the flags because they persist across enables: after a tutorial result
		// screen, the next enable outside it must turn the open button back on.
		if (!GameData.Instance.playerData.isTutorialComplete() &&
			CationGameController.Instance.IsSceneNow(CationGameController.GameScene.TrainingResult))
		{
			// チュートリアル中のリザルト画面ではButton_Openが押せないようにする。
			if (buttonOpen != null)
			{
				buttonOpen.disable = true;
				buttonOpen.isUseDisablePlate = true;
			}
		}
		else if ( buttonOpen != null )
		{
			buttonOpen.disable = false;
			buttonOpen.isUseDisablePlate = false;
		}

		if ( buttonVillage != null )
		{
			// The village entry needs both the village first view to be finished and a player
			// level of at least 7; at level 6 it stays hidden even after the first view.
			bool isUse = GameData.Instance.playerData.hasFinishFirstView(TutorialFirstView.VILLAGE) &&
						 GameData.Instance.playerData.nLevel >= 7;
			buttonVillage.gameObject.SetActive(isUse);
		}
	}

	//---------------------------------------------------------------------------
	private void ImmediateCloseMenu()
	{
		// buttonHome stands in for the whole set; if it is unassigned, the method leaves
		// everything unchanged, including greyBg and the open/close toggle.
		if (buttonHome == null) return;

		greyBg.SetActive(false);
		buttonVillage.transform.localPosition = buttonClose.transform.localPosition;
		buttonHome.transform.localPosition = buttonClose.transform.localPosition;
		buttonSortie.transform.localPosition = buttonClose.transform.localPosition;
		buttonCard.transform.localPosition = buttonClose.transform.localPosition;
		buttonLottery.transform.localPosition = buttonClose.transform.localPosition;
		buttonShop.transform.localPosition = buttonClose.transform.localPosition;
		buttonOthers.transform.localPosition = buttonClose.transform.localPosition;
		// The collapsed state is 1% scale with zero alpha rather than an inactive object, so
		// OpenMenu can tween straight from here.
		Vector3 scale = Vector3.one * 0.01f;
		buttonVillage.transform.localScale = scale;
		buttonHome.transform.localScale = scale;
		buttonSortie.transform.localScale = scale;
		buttonCard.transform.localScale = scale;
		buttonLottery.transform.localScale = scale;
		buttonShop.transform.localScale = scale;
		buttonOthers.transform.localScale = scale;
		buttonVillage.GetComponent<Image>().color = Color.white.SetAlpha(0.0f);
		buttonHome.GetComponent<Image>().color = Color.white.SetAlpha(0.0f);
		buttonSortie.GetComponent<Image>().color = Color.white.SetAlpha(0.0f);
		buttonCard.GetComponent<Image>().color = Color.white.SetAlpha(0.0f);
		buttonLottery.GetComponent<Image>().color = Color.white.SetAlpha(0.0f);
		buttonShop.GetComponent<Image>().color = Color.white.SetAlpha(0.0f);
		buttonOthers.GetComponent<Image>().color = Color.white.SetAlpha(0.0f);
		buttonClose.gameObject.SetActive(false);
		buttonOpen.gameObject.SetActive(true);
	}

	//---------------------------------------------------------------------------
	private void CloseMenu()
	{
		// The block panel is released before the null guard, so input is freed even when the menu
		// buttons are not assigned.
		if (BlockPanel.instance != null) BlockPanel.instance.SetActive(false);

		if (buttonHome == null) return;

		// Items stop taking clicks while they shrink; each one is enabled again only by
		// TurnOnButton at the end of the next open.
		buttonVillage.disable = true;
		buttonHome.disable = true;
		buttonSortie.disable = true;
		buttonCard.disable = true;
		buttonLottery.disable = true;
		buttonShop.disable = true;
		buttonOthers.disable = true;
		// With openCloseSpeed 0.3, the delay step is 0.03 s and every tween lasts 0.3 s. Sortie
		// leaves at once, then Others at 0.03 s, Shop, Card, Lottery and Home, and Village last at
		// 0.18 s, so the last tween ends at 0.48 s. This is the reverse of the opening order.
		float openclose = 0.1f * openCloseSpeed;
		float closetimer = 1.0f * openCloseSpeed;
		// Each of the seven move tweens reports to TurnOffButton when it finishes; the seventh
		// report enables the open and close buttons again.
		buttonVillage.transform.DOLocalMove(buttonClose.transform.localPosition, closetimer).SetEase(Ease.Linear).OnComplete(TurnOffButton).SetDelay(openclose * 6);
		buttonHome.transform.DOLocalMove(buttonClose.transform.localPosition, closetimer).SetEase(Ease.Linear).OnComplete(TurnOffButton).SetDelay(openclose * 5);
		buttonLottery.transform.DOLocalMove(buttonClose.transform.localPosition, closetimer).SetEase(Ease.Linear).OnComplete(TurnOffButton).SetDelay(openclose * 4);
		buttonCard.transform.DOLocalMove(buttonClose.transform.localPosition, closetimer).SetEase(Ease.Linear).OnComplete(TurnOffButton).SetDelay(openclose * 3);
		buttonShop.transform.DOLocalMove(buttonClose.transform.localPosition, closetimer).SetEase(Ease.Linear).OnComplete(TurnOffButton).SetDelay(openclose * 2);
		buttonOthers.transform.DOLocalMove(buttonClose.transform.localPosition, closetimer).SetEase(Ease.Linear).OnComplete(TurnOffButton).SetDelay(openclose * 1);
		buttonSortie.transform.DOLocalMove(buttonClose.transform.localPosition, closetimer).SetEase(Ease.Linear).OnComplete(TurnOffButton);
		float fadeTimer = 1.0f * openCloseSpeed;
		buttonVillage.GetComponent<Image>().DOFade(0.0f, fadeTimer).SetEase(Ease.Linear).SetDelay(openclose * 6);
		buttonHome.GetComponent<Image>().DOFade(0.0f, fadeTimer).SetEase(Ease.Linear).SetDelay(openclose * 5);
		buttonLottery.GetComponent<Image>().DOFade(0.0f, fadeTimer).SetEase(Ease.Linear).SetDelay(openclose * 4);
		buttonCard.GetComponent<Image>().DOFade(0.0f, fadeTimer).SetEase(Ease.Linear).SetDelay(openclose * 3);
		buttonShop.GetComponent<Image>().DOFade(0.0f, fadeTimer).SetEase(Ease.Linear).SetDelay(openclose * 2);
		buttonOthers.GetComponent<Image>().DOFade(0.0f, fadeTimer).SetEase(Ease.Linear).SetDelay(openclose * 1);
		buttonSortie.GetComponent<Image>().DOFade(0.0f, fadeTimer).SetEase(Ease.Linear);
		Vector3 scale = Vector3.one * 0.01f;
		float scaletimer = 1.0f * openCloseSpeed;
		buttonVillage.transform.DOScale(scale, scaletimer).SetEase(Ease.Linear).SetDelay(openclose * 6);
		buttonHome.transform.DOScale(scale, scaletimer).SetEase(Ease.Linear).SetDelay(openclose * 5);
		buttonLottery.transform.DOScale(scale, scaletimer).SetEase(Ease.Linear).SetDelay(openclose * 4);
		buttonCard.transform.DOScale(scale, scaletimer).SetEase(Ease.Linear).SetDelay(openclose * 3);
		buttonShop.transform.DOScale(scale, scaletimer).SetEase(Ease.Linear).SetDelay(openclose * 2);
		buttonOthers.transform.DOScale(scale, scaletimer).SetEase(Ease.Linear).SetDelay(openclose * 1);
		buttonSortie.transform.DOScale(scale, scaletimer).SetEase(Ease.Linear);
		// The background and the open/close swap change at once, not when the tweens end, so the
		// open button is visible but still disabled while items fly back.
		greyBg.SetActive(false);
		buttonClose.gameObject.SetActive(false);
		buttonOpen.gameObject.SetActive(true);
	}

	//---------------------------------------------------------------------------
	private void OpenMenu()
	{
		// The block panel stays active while the menu is open and is turned off again in
		// CloseMenu.
		if (BlockPanel.instance != null) BlockPanel.instance.SetActive(true);

		// Every item is snapped to the open button before its tween starts, so each open begins
		// from the same spot whatever the earlier close left behind; ResetPositionOrg runs after
		// every snap, and TurnOnButton runs it again at the final spot.
		buttonVillage.transform.localPosition = buttonOpen.transform.localPosition;
		buttonVillage.ResetPositionOrg();
		buttonHome.transform.localPosition = buttonOpen.transform.localPosition;
		buttonHome.ResetPositionOrg();
		buttonSortie.transform.localPosition = buttonOpen.transform.localPosition;
		buttonSortie.ResetPositionOrg();
		buttonCard.transform.localPosition = buttonOpen.transform.localPosition;
		buttonCard.ResetPositionOrg();
		buttonLottery.transform.localPosition = buttonOpen.transform.localPosition;
		buttonLottery.ResetPositionOrg();
		buttonShop.transform.localPosition = buttonOpen.transform.localPosition;
		buttonShop.ResetPositionOrg();
		buttonOthers.transform.localPosition = buttonOpen.transform.localPosition;
		buttonOthers.ResetPositionOrg();
		// Village starts with no delay and Sortie is last at 0.18 s. At speed 0.3 each move takes
		// 0.3 s, while fades and scales take 0.21 s, so every button reaches full size and opacity
		// before it arrives.
		float openclose = 0.1f * openCloseSpeed;
		float openTimer = 1.0f * openCloseSpeed;
		// Each lambda captures its own button, so only the button whose move has finished is
		// enabled, while the others are still travelling.
		buttonVillage.transform.DOLocalMove(villageOrigin, openTimer).SetEase(Ease.Linear).OnComplete(()=> TurnOnButton(buttonVillage));
		buttonHome.transform.DOLocalMove(homeOrigin, openTimer).SetEase(Ease.Linear).OnComplete(()=> TurnOnButton(buttonHome)).SetDelay(openclose * 1);
		buttonLottery.transform.DOLocalMove(lotteryOrigin, openTimer).SetEase(Ease.Linear).OnComplete(()=> TurnOnButton(buttonLottery)).SetDelay(openclose * 2);
		buttonCard.transform.DOLocalMove(cardOrigin, openTimer).SetEase(Ease.Linear).OnComplete(()=> TurnOnButton(buttonCard)).SetDelay(openclose * 3);
		buttonShop.transform.DOLocalMove(shopOrigin, openTimer).SetEase(Ease.Linear).OnComplete(()=> TurnOnButton(buttonShop)).SetDelay(openclose * 4);
		buttonOthers.transform.DOLocalMove(othersOrigin, openTimer).SetEase(Ease.Linear).OnComplete(()=> TurnOnButton(buttonOthers)).SetDelay(openclose * 5);
		buttonSortie.transform.DOLocalMove(sortieOrigin, openTimer).SetEase(Ease.Linear).OnComplete(()=> TurnOnButton(buttonSortie)).SetDelay(openclose * 6);

		float fadeTimer = 0.7f * openCloseSpeed;
		buttonVillage.GetComponent<Image>().DOFade(1.0f, fadeTimer).SetEase(Ease.Linear);
		buttonHome.GetComponent<Image>().DOFade(1.0f, fadeTimer).SetEase(Ease.Linear).SetDelay(openclose * 1);
		buttonLottery.GetComponent<Image>().DOFade(1.0f, fadeTimer).SetEase(Ease.Linear).SetDelay(openclose * 2);
		buttonCard.GetComponent<Image>().DOFade(1.0f, fadeTimer).SetEase(Ease.Linear).SetDelay(openclose * 3);
		buttonShop.GetComponent<Image>().DOFade(1.0f, fadeTimer).SetEase(Ease.Linear).SetDelay(openclose * 4);
		buttonOthers.GetComponent<Image>().DOFade(1.0f, fadeTimer).SetEase(Ease.Linear).SetDelay(openclose * 5);
		buttonSortie.GetComponent<Image>().DOFade(1.0f, fadeTimer).SetEase(Ease.Linear).SetDelay(openclose * 6);

		Vector3 scale = Vector3.one;
		float scaleTimer = 0.7f * openCloseSpeed;
		buttonVillage.transform.DOScale(scale, scaleTimer).SetEase(Ease.Linear);
		buttonHome.transform.DOScale(scale, scaleTimer).SetEase(Ease.Linear).SetDelay(openclose * 1);
		buttonLottery.transform.DOScale(scale, scaleTimer).SetEase(Ease.Linear).SetDelay(openclose * 2);
		buttonCard.transform.DOScale(scale, scaleTimer).SetEase(Ease.Linear).SetDelay(openclose * 3);
		buttonShop.transform.DOScale(scale, scaleTimer).SetEase(Ease.Linear).SetDelay(openclose * 4);
		buttonOthers.transform.DOScale(scale, scaleTimer).SetEase(Ease.Linear).SetDelay(openclose * 5);
		buttonSortie.transform.DOScale(scale, scaleTimer).SetEase(Ease.Linear).SetDelay(openclose * 6);
		greyBg.SetActive(true);
		buttonClose.gameObject.SetActive(true);
		buttonOpen.gameObject.SetActive(false);
	}
	/// <summary>
	/// Enables the arrived button, then counts completions in a counter shared with TurnOffButton.
	/// On the seventh completion it enables the open and close buttons, which OnPushButton
	/// disabled, and sets the counter back to 0 so the next open or close counts from scratch.
	/// </summary>
	public void TurnOnButton(KTUIButton but)
	{
		but.disable = false;
		but.ResetPositionOrg();

		// 最後のボタンのOpenが終了タイミングだったら、open,closeボタンを解除する
		openCloseDoneCounter++;
		if (openCloseDoneCounter == 7)
		{
			buttonClose.disable = false;
			buttonOpen.disable = false;
			openCloseDoneCounter = 0;
		}
	}
	/// <summary>
	/// Same counting as TurnOnButton, but it takes no button, since the menu items stay disabled
	/// after a close.
	/// </summary>
	public void TurnOffButton()
	{
		// 最後のボタンのCloseが終了タイミングだったら、open,closeボタンを解除する
		openCloseDoneCounter++;
		if (openCloseDoneCounter == 7)
		{
			buttonClose.disable = false;
			buttonOpen.disable = false;
			openCloseDoneCounter = 0;
		}
	}
	/// <summary>
	/// Counts finished move tweens in the current open or close; it goes up to 7 and then back to
	/// 0.
	/// </summary>
	private int openCloseDoneCounter = 0;

	//---------------------------------------------------------------------------
	protected override void OnDestroyCalled()
	{
		// The singleton is cleared before the base teardown runs.
		_instance = null;
		base.OnDestroyCalled();
	}

	//---------------------------------------------------------------------------
	protected override void OnUpdate()
	{
		base.OnUpdate();

		if(NetConf.Instance.VERSION < NetConf.NewestVersion)
		{
		}
	}

	public void Refresh()
	{
		int ticketNum = GameData.Instance.playerData.nLotteryPoint / 100;
		if (ticketNum > 0)
		{
		}
	}

	//---------------------------------------------------------------------------
	public void OnPushButton( string name )
	{
		// シーン遷移中は無視するようにする
		if (CationHomeMain.instance != null && !CationHomeMain.instance.canPushButton)
			return;

		// The names come from the UI buttons. Base_Open opens the menu; any other name, known or
		// not, closes it after the matching scene request.
		if ( name == "Base_Open" )
		{
			OpenMenu();
			SoundManager.Instance.PlaySE(SE_ID.N_113, 1.0f);
			// Open and close stay disabled until all seven open tweens report to TurnOnButton, so
			// a second press cannot start overlapping tweens.
			this.buttonClose.disable = true;
			this.buttonOpen.disable = true;
		}
		else
		{
			if (name == "Button_Home")
				CationGameController.Instance.SceneReply_CationHome();
			else if (name == "Button_Card")
				CationGameController.Instance.SceneReply_CardMenu();
			else if (name == "Button_Sortie")
				CationGameController.Instance.SceneReply_EventMain();
			else if (name == "Button_Lottery")
				CationGameController.Instance.SceneReply_Lottery(0);
			else if (name == "Button_Shop")
				CationGameController.Instance.SceneReply_Employment();
			else if (name == "Button_Report")
			{
				// Report does not change the scene; it only shows a blocking message in a
				// coroutine on this component, and the menu still closes below.
				KTUIYesNo.Blocked b = new KTUIYesNo.Blocked();
				StartCoroutine(b.Message("※pre-pro版では未実装です"));
			}
			else if ( name == "Button_Village" )
			{
				CationGameController.Instance.SceneReply_Village();
			}
			else if ( name == "Button_Others" )
			{
				CationGameController.Instance.SceneReply_GoMenu();
			}

			// The close runs after the scene request, so the collapse plays while the controller
			// is already changing scenes.
			CloseMenu();

			// 別のボタンから、ここに押してきた場合はすでに遷移中なので音流さない
			if (!CationGameController.Instance.isChangingScene)
				SoundManager.Instance.PlaySE(SE_ID.N_113, 1.0f);
			// Open and close stay disabled until TurnOffButton has counted all seven close tweens.
			if ( this.buttonClose != null )
			{
				this.buttonClose.disable = true;
				this.buttonOpen.disable = true;
			}
		}
	}

	//---------------------------------------------------------------------------
	private void ChangeScene(CationGameController.GameScene _scene)
	{
		// A request for the scene that is already current does nothing, so the same scene is not
		// loaded again.
		if (CationGameController.Instance.scene != _scene)
		{
			CationGameController.Instance.ChangeScene(_scene);
		}
	}

	//---------------------------------------------------------------------------
	public void UpdateMessage()
	{
		// Lets other code run this menu's per-frame update on demand, including the base OnUpdate.
		OnUpdate();
	}
	/// <summary>
	/// Maps the current or incoming scene, read through sceneWithNext, to a menu entry. Several
	/// scenes share one entry, for example every card, training and level-up scene maps to Card.
	/// Unlisted scenes, and the case with no controller, fall back to Home, so no scene maps to
	/// Shop or Others.
	/// </summary>
	private Menu GetCurrentMenu()
	{
		if ( CationGameController.Instance != null )
		{
			switch( CationGameController.Instance.sceneWithNext )
			{
			case CationGameController.GameScene.Village:
				return Menu.Village;
			case CationGameController.GameScene.CationHome:
				return Menu.Home;
			case CationGameController.GameScene.EventMain:
			case CationGameController.GameScene.EventQuest:
			case CationGameController.GameScene.EventDiff:
			case CationGameController.GameScene.EventPrep:
			case CationGameController.GameScene.ShrineFriendSelect:
				return Menu.Sortie;
			case CationGameController.GameScene.CardMenu:
			case CationGameController.GameScene.ManageDeck:
			case CationGameController.GameScene.ManageCard:
			case CationGameController.GameScene.DeleteCard:
			case CationGameController.GameScene.TrainingMain:
			case CationGameController.GameScene.TrainingResult:
			case CationGameController.GameScene.LevelUp:
				return Menu.Card;
			case CationGameController.GameScene.Lottery:
			case CationGameController.GameScene.LotteryResult:
				return Menu.Lottery;
			case CationGameController.GameScene.BattleReplay:
				return Menu.Report;
			default:
				return Menu.Home;
			}
		}

		return Menu.Home;
	}

	//---------------------------------------------------------------------------
	[System.Diagnostics.Conditional("DEBUG_NAVIGATION")]
	private void _DebugForceTicket()
	{
	}
}
