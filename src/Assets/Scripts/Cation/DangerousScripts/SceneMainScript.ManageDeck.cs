/*
 * Drives the deck-editing screen: it tracks which deck page is shown, which deck slot is selected
 * and which list card is selected, and pushes edits into the Deck, CardList, FormationList and
 * JointSkillList components. Taps arrive through OnSelectDeck and OnSelectCard. Once both a slot
 * and a list card are chosen, DoDeckMove places the card, while a second slot tap swaps two slots.
 * OnUpdate runs OnCheckDeckValid every frame to enable or disable the save and register buttons
 * and to show warnings. OnPushButton saves to the server, registers for wrestle mode, auto-fills
 * the deck or leaves the scene, storing the shown deck index in PlayerPrefs so it is restored on
 * return.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//出陣管理

public class ManageDeck : SceneMainBase
{

	/// <summary>
	/// Static, so it outlives this scene object. It is set to true on a formation change or a slot
	/// swap, and reset to false just before a save is sent.
	/// </summary>
	public static bool requireDeckCardUpdate = false;  // 編成リストが更新された場合true

	/// <summary>
	/// Cached result of Instance(), filled on first use.
	/// </summary>
	static ManageDeck manageDeck;
	/// <summary>
	/// Index into the current deck's slots, or -1 when no deck slot is selected.
	/// ClearSelectedDeckCard always puts it back to -1.
	/// </summary>
	[HideInInspector]
	public int selectedDeckSlot = -1;
	/// <summary>
	/// Zero-based index into deckList.deckList. Server calls and the request and war deck ids use
	/// it plus one, so deck 0 is sent as id 1.
	/// </summary>
	public static int CURRENT_DECK = 0;
	/// <summary>
	/// Read by the wrestle save branch of OnPushButton, which changes scene only when this is true
	/// after the send finishes.
	/// </summary>
	private bool isDeckSent = false;	// 最後の SendDeckData が保存できた場合true

	public GameObject deckOption;
	public DeckList deckList;
	public CardList cardList;
	public FormationList formationList;
	public JointSkillList jointSkillList;

	/// <summary>
	/// The deck slot picked first. A second deck tap then swaps with it, or a list card tap fills
	/// it through DoDeckMove.
	/// </summary>
	[HideInInspector]
	public CardStill selectedDeckCard;
	/// <summary>
	/// The card picked in the owned-card list. It is consumed by DoDeckMove once a deck slot is
	/// also selected.
	/// </summary>
	[HideInInspector]
	public CardStill selectedCard;

	[SerializeField]
	private KTUIButton leaderButton;

	[SerializeField]
	private KTUIButton saveButton;

	public KTUIButton autoButton;

	[SerializeField]
	private GameObject warningContainer;

	[SerializeField]
	private TMPro.TextMeshProUGUI warningText;

	[Header("Wrestle")]
	public KTUIButton registerWrestleDeckButton;
	public KTUIButton viewThemeButton;

	//===================================//
	public static ManageDeck Instance()
	{

		// The scene search runs only while the cache is empty. If no ManageDeck exists, a message
		// is logged and null is returned, so callers get null rather than an exception.
		if (!manageDeck)
		{
			manageDeck = FindObjectOfType(typeof(ManageDeck)) as ManageDeck;
			if (!manageDeck)
				Debug.Log("There needs to be one active ManageDeck script on a GameObject in your scene.");
		}

		return manageDeck;
	}
	//===================================//
	/// <summary>
	/// START
	/// </summary>
	protected override void OnStart()     // 開始
	{
		// The buttons below are disabled right away, before the deck is known. OnUpdate and
		// OnSelectDeck re-enable them later.
		base.OnStart();

		//コルーチン経由でdeckListのStart() を待つ
		StartCoroutine(AfterStart());

		//Buttonは初期化時押せないように
		leaderButton.disable = true;
		saveButton.disable = true;

		//初回表示時はチュートリアルブロッカーを出す
		var playerData = GameData.Instance.playerData;
		// A blocker object is spawned only until the player has finished the first view of this
		// screen.
		if (playerData.hasFinishFirstView(TutorialFirstView.MANAGE_DECK) == false)
		{
			Instantiate((GameObject)KTUIRoot.Instance.tutorialBlockObject);
		}

        // In wrestle mode, a registered player sees Save and an unregistered one sees the register
        // button, never both. Auto-fill is hidden and the theme button is shown.
        if (GameWorkData.Instance.isWrestle)
        {
            if (GameWorkData.Instance.wrestlePlayer.registered)
            {
                saveButton.gameObject.SetActive(true);
                registerWrestleDeckButton.gameObject.SetActive(false);
            }
            else
            {
                saveButton.gameObject.SetActive(false);
                registerWrestleDeckButton.gameObject.SetActive(true);
            }
            autoButton.gameObject.SetActive(false);
            viewThemeButton.gameObject.SetActive(true);
        }
    }

    //===================================//
    /// <summary>
    /// UPDATE
    /// </summary>
    protected override void OnUpdate()      // 更新
    {
        // Runs every frame, so the warning panel set by OnCheckDeckValid always reflects the
        // current deck.
        base.OnUpdate();

        //編成ボタンの有効無効の確認
        //編成された武将に差がなければ保存ボタンを無効化する
        //保存ボタンへの変更
        if (GameWorkData.Instance.isWrestle)
        {
            // In wrestle mode, saving or registering is allowed only when the deck passes
            // OnCheckDeckValid and also fits the current wrestle theme. Whether the deck differs
            // from the stored copy is not checked here.
            registerWrestleDeckButton.disable = !(OnCheckDeckValid() && WrestleTheme.checkWrestleTheme(deckList.deckList[CURRENT_DECK].deckData, GameWorkData.Instance.wrestleInfo.theme));
            saveButton.disable = !(OnCheckDeckValid() && WrestleTheme.checkWrestleTheme(deckList.deckList[CURRENT_DECK].deckData, GameWorkData.Instance.wrestleInfo.theme));
        }
        else
        {
            // Outside wrestle mode, Save stays disabled when the edited deck equals the stored
            // GameData copy or when validation fails. The name isAvailableDeck holds the negated
            // validity.
            bool isSameDeckData = GameData.Instance.deckData[CURRENT_DECK].Equals(deckList.deckList[CURRENT_DECK].deckData);
            bool isAvailableDeck = !OnCheckDeckValid();
            saveButton.disable = isSameDeckData || isAvailableDeck;
        }
    }

    /// <summary>
    /// Started from OnStart and runs one frame later. The deck page index and any pending option
    /// action are applied only after the deck list has started.
    /// </summary>
    IEnumerator AfterStart()
    {
        yield return null;

        // PlayerPrefs.GetInt returns 0 when the key is absent, so the first visit opens deck 0.
        CURRENT_DECK = PlayerPrefs.GetInt("mdid");

        //deckListのページ送りをイベント登録。RightButton等でもページ送りが発生するため
        deckList.horizontalScrollSnap.OnSelectionPageChangedEvent.AddListener(OnChangeDeck);
        // The listener is registered before the page change, so page changes from any source reach
        // OnChangeDeck.
        deckList.horizontalScrollSnap.ChangePage(CURRENT_DECK);
        // A pending option name stored under "mdt" is replayed once on deckOption and then
        // cleared. DontRequireReceiver keeps the call silent if no component handles it.
        deckOption.SendMessage("OnPushButton", PlayerPrefs.GetString("mdt"), SendMessageOptions.DontRequireReceiver);
        PlayerPrefs.SetString("mdt", string.Empty);
    }

    //===================================//
    /// <summary>
    /// ボタンが押された時の処理
    /// </summary>
    public IEnumerator OnPushButton(string name)
    {
        // The button name is split on '_'. Part 0 selects the action, and part 1 is read as a
        // number that only the Formation branch uses.
        string splitName = name.SplitName(0, '_');
        int splitNum = name.SplitNameInt(1, '_');

        //戻るボタンを押した
        if (splitName == "Back")
        {
            // Returning to the event, daimyo and war prep scenes stores the shown deck index
            // first, so AfterStart reopens it next time. The wrestle registration and default
            // returns do not store it.
            switch (GameWorkData.Instance.prevScene)
            {
                //戦闘合戦招集メニュー
                case CationGameController.GameScene.EventPrep:
                    PlayerPrefs.SetInt("mdid", CURRENT_DECK);
                    CationGameController.Instance.SceneReply_EventPrep();
                    break;
                //大名対軍師格闘場
                case CationGameController.GameScene.DaimyoPrep:
                    PlayerPrefs.SetInt("mdid", CURRENT_DECK);
                    CationGameController.Instance.SceneReply_DaimyoPrep();
                    break;
                case CationGameController.GameScene.WrestleRegist:
                    CationGameController.Instance.SceneReply_WrestleRegist();
                    break;
                case CationGameController.GameScene.WarPrep:
                    PlayerPrefs.SetInt("mdid", CURRENT_DECK);
                    CationGameController.Instance.SceneReply_WarPrep();
                    break;
                default:
                    CationGameController.Instance.SceneReply_CardMenu();            // 志氣メニュー画面に戻る
                    break;
            }
        }

        //ヘルプを押した(ヘルプ画面に遷移)
        else if (name == "Help")
        {
            WebViewWindow.Open(
                LocalizationManager.GetValue("MSG_GENERAL_HOW_TO_PLAY"),
                WebAddress.getHelpUrl(WebAddress.HelpPages.ManageDeck)
            );
        }

        else if (splitName == "Formation")
        {
            // The formation id is written into the deck data as a byte before the deck view and
            // the formation list are refreshed.
            deckList.deckList[CURRENT_DECK].deckData.fid = (byte)splitNum;
            deckList.deckList[CURRENT_DECK].UpdateFormation(splitNum);
            formationList.OnChangeFormation(splitNum);
            requireDeckCardUpdate = true;
        }

        else if (splitName == "Leader")
        {
            // Ignored when no deck slot is selected. Afterwards the selection is cleared, which
            // also turns the leader toggle off.
            if (selectedDeckSlot != -1)
            {
                deckList.deckList[CURRENT_DECK].SetLeader(selectedDeckSlot);
                ClearSelectedDeckCard();
            }
        }

        else if (name == "AutoDistribute")
        {
            AutoCreateDeck();
        }

        else if (GameWorkData.Instance.isWrestle)
        {
            // A registered wrestle player saves and waits for the result. Only a successful send
            // leads on to the daimyo prep scene, and a failure is handled inside SendDeckData. An
            // unregistered player must confirm the dialog before WrestleRegister runs.
            if (name == "Regist" || splitName == "Save")
            {
                if (GameWorkData.Instance.wrestlePlayer.registered)
                {
                    requireDeckCardUpdate = false;

                    PlayerPrefs.SetInt("mdid", CURRENT_DECK);

                    yield return StartCoroutine(SendDeckData(CURRENT_DECK + 1, deckList.deckList[CURRENT_DECK].deckData));
                    if (isDeckSent) CationGameController.Instance.SceneReply_DaimyoPrep();
                }
                else
                {
                    // 予選の本登録の場合はこのアイコンが出ないと思いたい
                    // やっぱり出ることがあるかもしれないので、念のため
                    KTUIYesNo.Blocked yesno = new KTUIYesNo.Blocked();
                    yield return StartCoroutine(yesno.YesNo(LocalizationManager.instance.GetLocalizedValue("MSG_WRESTLE_DIALOGBODY_REGISTER")));
                    if (yesno.isYes)
                    {
                        yield return StartCoroutine(WrestleRegister(CURRENT_DECK + 1, deckList.deckList[CURRENT_DECK].deckData));
                    }
                }
            }
            else if (name == "ViewTheme")
            {
                KTUIConfirm.Blocked confirm2 = new KTUIConfirm.Blocked();
                // The theme requirement text is looked up by a key built from the theme's integer
                // value and formatted into the general requirement message. The dialog is started
                // but not awaited.
                string msg = string.Format(
                        LocalizationManager.instance.GetLocalizedValue("MSG_WRESTLE_REQUIREMENT_COLON"),
                        LocalizationManager.instance.GetLocalizedValue("MSG_WRESTLE_REQUIREMENT_" + ((int)GameWorkData.Instance.wrestleInfo.theme).ToString()));
                StartCoroutine(confirm2.Confirm(msg));
            }
        }
        else if (splitName == "Save")
        {
            // The flag is cleared and the index stored before the send. The coroutine is not
            // awaited, so this screen stays open while the deck is saved.
            requireDeckCardUpdate = false;
            PlayerPrefs.SetInt("mdid", CURRENT_DECK);
            StartCoroutine(SendDeckData(CURRENT_DECK + 1, deckList.deckList[CURRENT_DECK].deckData));
        }
    }

    /// <summary>
    /// Called by the page-snap event with the new page index. Every list is switched to that deck,
    /// and any slot or card selection from the old page is dropped.
    /// </summary>
    public void OnChangeDeck(int id)
    {
        CURRENT_DECK = id;

        cardList.OnChangeDeck(id);
        formationList.OnChangeDeck(id);
        jointSkillList.OnChangeDeck(id);

        if (selectedDeckCard != null)
        {
            ClearSelectedDeckCard();
        }

        if (selectedCard != null)
        {
            selectedCard.status.SetActive(false);
            selectedCard = null;
        }

        deckList.deckList[CURRENT_DECK].ShowRelation(null);

        if (KoukenTotalBonusController.Instance)
        {
            int SceneEnum = PlayerPrefs.GetInt("ps");
            // The bonus panel is set up from the deck only when the "ps" preference holds 13 or
            // 15. For any other value it is hidden.
            if (SceneEnum == 13 || SceneEnum == 15)
            {
                KoukenTotalBonusController.Instance.Init(deckList.deckList[CURRENT_DECK].deckData);
            }
            else
            {
                KoukenTotalBonusController.Instance.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// The first tap selects a slot. A tap on another slot swaps the two, provided at least one
    /// holds a card, and then clears the selection. A tap on the same slot deselects it. DoDeckMove
    /// runs at the end in every case.
    /// </summary>
    public void OnSelectDeck(CardStill cardStill, int slot)
    {
        // リクエスト中は編集できない
        if (GameData.Instance.playerRequestData.currRequestId > 0 && CURRENT_DECK == GameData.Instance.playerRequestData.deckId - 1)
        {
            return;
        }

        if (selectedDeckCard != cardStill)
        {
            if (selectedDeckCard != null)
            {
                if (selectedDeckCard.cardFace != null ||
                    cardStill.cardFace != null)
                {
                    deckList.deckList[CURRENT_DECK].SwapPosition(selectedDeckSlot, slot);
                }
                ClearSelectedDeckCard();
            }
            else
            {
                cardStill.SetText(LocalizationManager.GetValue("MSG_GENERAL_SELECTED"), 2);
                selectedDeckCard = cardStill;
                selectedDeckSlot = slot;
                if (cardStill.cardFace != null)
                {
                    // Leader can be pressed only for a slot with a card. The toggle shows on when
                    // the leader icon is already parented to this slot.
                    leaderButton.disable = false;
                }
                leaderButton.GetComponent<KTUIToggle>().isOn = deckList.deckList[CURRENT_DECK].leaderIcon.transform.parent == cardStill.transform;
                deckList.deckList[CURRENT_DECK].ShowRelation(cardStill);
                cardList.ShowRelation(cardStill);
            }

        }
        else if (selectedDeckCard != null)
        {
            ClearSelectedDeckCard();
        }

        DoDeckMove();
    }

    /// <summary>
    /// Selects a card from the owned list, or deselects it on a second tap. When a deck slot is
    /// already selected, the DoDeckMove call at the end places the card at once.
    /// </summary>
    public void OnSelectCard(CardStill cardStill)
    {
        // リクエスト中は編集できない
        if (GameData.Instance.playerRequestData.currRequestId > 0 && CURRENT_DECK == GameData.Instance.playerRequestData.deckId - 1)
        {
            return;
        }

        // When switching from one list card to another, the old card's status is reset before the
        // new one is marked.
        if (selectedCard != cardStill)
        {
            if (selectedCard != null)
            {
                cardList.UpdateStatus(selectedCard, false);
            }
            cardStill.SetText(LocalizationManager.GetValue("MSG_GENERAL_SELECTED"), 2);
            selectedCard = cardStill;
            cardList.ShowRelation(cardStill);
            deckList.deckList[CURRENT_DECK].ShowRelation(cardStill);
        }
        else if (selectedCard != null)
        {
            cardList.UpdateStatus(selectedCard, false);
            selectedCard = null;
            cardList.ShowRelation(null);
            deckList.deckList[CURRENT_DECK].ShowRelation(null);
        }

        DoDeckMove();
    }

    //カードがデッキ内のスロットを選択し、
    //かつカードがカード一覧を選択した状態で、
    //二番目に選択された方の処理を行うメソッド
    public void DoDeckMove()
    {
        // Does nothing until both a deck slot and a list card are selected.
        if (selectedDeckCard != null && selectedCard != null)
        {
            Deck deck = deckList.deckList[CURRENT_DECK];
            for (int i = 0; i < 5; i++)
            {
                // The number after '_' in the selected slot's object name is matched against
                // slotToCardMap, so the card goes to the slot index that maps to it.
                if (deck.slotToCardMap[i] == selectedDeckCard.name.SplitNameInt(1, '_'))
                {
                    deck.AddToDeck(selectedCard.cardFace.cardData, i);
                }
            }

            selectedCard = null;
            // The list statuses are refreshed before the slot selection is cleared.
            cardList.UpdateAllStatus();
            ClearSelectedDeckCard();
        }
    }

    /// <summary>
    /// Removes the card in the selected deck slot. An empty slot only has its selection cleared.
    /// </summary>
    public void RemoveSelected()
    {
        if (selectedDeckCard != null)
        {
            Deck deck = deckList.deckList[CURRENT_DECK];
            if (selectedDeckCard.cardFace != null)
            {
                deck.RemoveFromDeck(selectedDeckCard.cardFace.cardData);
            }
            if (selectedDeckCard != null) ClearSelectedDeckCard();     // a removed card was cleared by OnDragRemove
        }
    }

    /// <summary>
    /// Swaps the unique ids stored at two slot positions in the deck data, for example ids 11 and 0
    /// at slots 1 and 4 become 0 and 11.
    /// </summary>
    public void OnSwapPosition(int slotID0, int slotID1)
    {
        DeckData deckData = deckList.deckList[CURRENT_DECK].deckData;
        uint tmpId0 = deckData.GetCardUniqueID(slotID0);
        uint tmpId1 = deckData.GetCardUniqueID(slotID1);

        deckData.SetCardUniqueID(slotID0, tmpId1);
        deckData.SetCardUniqueID(slotID1, tmpId0);
        requireDeckCardUpdate = true;
    }

    /// <summary>
    /// Called with a card dropped out of the deck. The card list is updated and both selections are
    /// cleared, so no stale highlight stays behind.
    /// </summary>
    public void OnDragRemove(CardData card)
    {
        cardList.RemoveCardFromDeck(card);

        if (selectedCard != null)
        {
            selectedCard.status.SetActive(false);
        }

        selectedCard = null;
        cardList.ShowRelation(null);
        deckList.deckList[CURRENT_DECK].ShowRelation(null);

        if (selectedDeckCard != null)
        {
            ClearSelectedDeckCard();
        }
    }

    /// <summary>
    /// Returns whether the shown deck may be saved, and shows or hides the warning text as a side
    /// effect. Checks run in order and the first failure wins: fewer than 2 cards, then a deck cost
    /// over 10, then a deck locked by a request or a war. For example, a one-card deck reports
    /// lacking members even when its cost is also over.
    /// </summary>
    public bool OnCheckDeckValid()
    {
        Deck deck = deckList.deckList[CURRENT_DECK];
        List<byte> cannotEditDeckCandidate = new List<byte>();

        // リクエスト中のデッキの候補
        if (GameData.Instance.playerRequestData.currRequestId > 0)
        {
            // Both lock ids are one-based, and zero means none, so they are compared against
            // CURRENT_DECK + 1.
            cannotEditDeckCandidate.Add(GameData.Instance.playerRequestData.deckId);
        }

        // 出陣合戦戦闘中のデッキの候補
        if (GameData.Instance.playerRequestData.warDeckId > 0)
        {
            cannotEditDeckCandidate.Add(GameData.Instance.playerRequestData.warDeckId);
        }

        //!! 履歴　志氣の数が2人未満の場合は保存できない
        if (deck.deckData.GetCardCount() < 2)
        {
            warningContainer.SetActive(true);
            warningText.text = LocalizationManager.GetValue("MSG_TEAM_ERROR_LACK_MEMBER");
            return false;
        }
        //!! 履歴　コストが10を超えている場合は保存できない
        else if (deck.deckCost > 10)
        {
            warningContainer.SetActive(true);
            warningText.text = LocalizationManager.GetValue("MSG_TEAM_ERROR_COST_OVER");
            return false;
        }
        // リクエスト中のデッキの場合は保存できない
        else if (cannotEditDeckCandidate.Contains((byte)(CURRENT_DECK + 1)))
        {
            warningContainer.SetActive(true);
            warningText.text = LocalizationManager.GetValue("MSG_TEAM_WARNING");
            return false;
        }

        else
        {
            warningContainer.SetActive(false);
            return true;
        }
    }

    /// <summary>
    /// Forwarded to the deck list, which switches the card display between cost and the other view.
    /// </summary>
    public void OnToggleDisplay(bool isCost)
    {
        deckList.ToggleDisplay(isCost);
    }

    /// <summary>
    /// The selected deck card is dereferenced without a check, so each caller tests for null first.
    /// The leader button is turned off and disabled as well.
    /// </summary>
    private void ClearSelectedDeckCard()
    {
        selectedDeckCard.status.SetActive(false);
        selectedDeckCard = null;
        selectedDeckSlot = -1;
        leaderButton.GetComponent<KTUIToggle>().isOn = false;
        leaderButton.disable = true;
        deckList.deckList[CURRENT_DECK].ShowRelation(null);
        cardList.ShowRelation(null);
    }

    /// <summary>
    /// Auto-fills the shown deck. It empties all 5 slots, then for each slot ranks every owned card
    /// for the skill type that the formation position wants and adds the best one that fits the
    /// cost limits.
    /// </summary>
    private void AutoCreateDeck()
    {
        if (selectedDeckCard != null)
        {
            ClearSelectedDeckCard();
        }

        if (selectedCard != null)
        {
            selectedCard.status.SetActive(false);
            selectedCard = null;
        }

        // Cards are removed first, so they rejoin the candidates and the cost starts from the
        // formation alone.
        for (int i = 0; i < 5; i++)
        {
            if (deckList.deckList[CURRENT_DECK].cardStillList[i].cardFace != null)
            {
                deckList.deckList[CURRENT_DECK].RemoveFromDeck(deckList.deckList[CURRENT_DECK].cardStillList[i].cardFace.cardData);
            }
        }

        ConstFormationData formationData = ConstData.Instance.formationData[deckList.deckList[CURRENT_DECK].deckData.fid];
        bool costExceeds = false;
        bool hightCostOver = false;

        for (int i = 0; i < 5; i++)
        {
            int systemType = 0;
            // Maps the formation's strategy value for this position to a skill type. A value not
            // listed leaves systemType at 0.
            switch (formationData.getStrategyOfPos(i))
            {
                case 1:
                case 3:
                case 5:
                case 6:
                case 7:
                case 8:
                case 9:
                case 10:
                case 11:
                case 13:
                case 18:
                case 19:
                case 23:
                case 26:
                case 28:
                case 30:
                case 31:
                    {
                        systemType = (int)ConstParam.SkillType.ATK;
                        break;
                    }
                case 2:
                case 14:
                case 17:
                case 20:
                case 21:
                case 24:
                case 25:
                case 27:
                    {
                        systemType = (int)ConstParam.SkillType.DEF;
                        break;
                    }
                case 15:
                case 16:
                    {
                        systemType = (int)ConstParam.SkillType.MAG;
                        break;
                    }
                case 4:
                case 12:
                case 22:
                case 29:
                    {
                        systemType = (int)ConstParam.SkillType.SUP;
                        break;
                    }
            }

            // The list is copied and re-sorted for each slot because the wanted skill type changes
            // per position.
            List<CardStill> cardStills = new List<CardStill>(cardList.cardStillList);
            cardStills.Sort(delegate (CardStill a, CardStill b)
            {
                int result = 0;
                CardData cardDataA = a.cardData;
                CardData cardDataB = b.cardData;

                if (cardDataA != null && cardDataB == null)
                {
                    return 1;
                }
                else if (cardDataA == null && cardDataB != null)
                {
                    return -1;
                }

                bool thisSkillTypeA = false;
                bool thisSkillTypeB = false;
                ConstSkillData skillDataData;
                ConstSkillBaseData skillBaseData;
                // A card counts as matching when one of its three skills has the SYOKI flag set
                // and a system equal to the wanted type.
                for (int skillCount = 0; skillCount < 3; skillCount++)
                {
                    skillDataData = ConstData.Instance.skillData[cardDataA.nSkillIndex[skillCount]];
                    skillBaseData = ConstData.Instance.skillBaseData[skillDataData.nSkillBaseId];
                    if ((skillBaseData.nSkillFlag & (long)ConstParam.SkillSlot.SYOKI) > 0 && skillBaseData.nSystem == systemType)
                    {
                        thisSkillTypeA = true;
                    }
                    skillDataData = ConstData.Instance.skillData[cardDataB.nSkillIndex[skillCount]];
                    skillBaseData = ConstData.Instance.skillBaseData[skillDataData.nSkillBaseId];
                    if ((skillBaseData.nSkillFlag & (long)ConstParam.SkillSlot.SYOKI) > 0 && skillBaseData.nSystem == systemType)
                    {
                        thisSkillTypeB = true;
                    }
                }

                bool sysytemCompatible = true;
                // When neither card has such a skill, the card property decides the match instead,
                // and sysytemCompatible is false so the property test is not repeated below.
                if (thisSkillTypeA == false &&
                    thisSkillTypeB == false)
                {
                    sysytemCompatible = false;

                    switch (systemType)
                    {
                        case (int)ConstParam.SkillType.ATK:
                            {
                                if (cardDataA.nProperty == (int)ConstParam.PropertyType.CLOSE ||
                                    cardDataA.nProperty == (int)ConstParam.PropertyType.FORCE)
                                {
                                    thisSkillTypeA = true;
                                }

                                if (cardDataB.nProperty == (int)ConstParam.PropertyType.CLOSE ||
                                    cardDataB.nProperty == (int)ConstParam.PropertyType.FORCE)
                                {
                                    thisSkillTypeB = true;
                                }
                                break;
                            }
                        case (int)ConstParam.SkillType.DEF:
                            {
                                if (cardDataA.nProperty == (int)ConstParam.PropertyType.DISTANCE)
                                {
                                    thisSkillTypeA = true;
                                }

                                if (cardDataB.nProperty == (int)ConstParam.PropertyType.DISTANCE)
                                {
                                    thisSkillTypeB = true;
                                }
                                break;
                            }
                        case (int)ConstParam.SkillType.SUP:
                            {
                                if (cardDataA.nProperty == (int)ConstParam.PropertyType.AD)
                                {
                                    thisSkillTypeA = true;
                                }

                                if (cardDataB.nProperty == (int)ConstParam.PropertyType.AD)
                                {
                                    thisSkillTypeB = true;
                                }
                                break;
                            }
                        case (int)ConstParam.SkillType.MAG:
                            {
                                if (cardDataA.nProperty == (int)ConstParam.PropertyType.MAGIC)
                                {
                                    thisSkillTypeA = true;
                                }

                                if (cardDataB.nProperty == (int)ConstParam.PropertyType.MAGIC)
                                {
                                    thisSkillTypeB = true;
                                }
                                break;
                            }
                    }
                }


                // Ordering keys: the match, then train level limit, then rank, then cost. For
                // example, if only A matches, true.CompareTo(false) is 1 and the negated return
                // puts A first.
                result = thisSkillTypeA.CompareTo(thisSkillTypeB);
                if (result == 0)
                {
                    result = cardDataA.nTrainLevelLimit.CompareTo(cardDataB.nTrainLevelLimit);
                }

                if (result == 0)
                {
                    result = cardDataA.nRank.CompareTo(cardDataB.nRank);
                }

                if (result == 0)
                {
                    result = cardDataA.nCost.CompareTo(cardDataB.nCost);
                }

                // When both cards matched through skills and are still tied, the property test
                // serves as a further tie-break.
                if (sysytemCompatible &&
                    thisSkillTypeA &&
                    thisSkillTypeB)
                {
                    thisSkillTypeA = false;
                    thisSkillTypeB = false;

                    if (result == 0)
                    {
                        switch (systemType)
                        {
                            case (int)ConstParam.SkillType.ATK:
                                {
                                    //攻撃力関係　武将は　体術　武力
                                    if (cardDataA.nProperty == (int)ConstParam.PropertyType.CLOSE ||
                                        cardDataA.nProperty == (int)ConstParam.PropertyType.FORCE)
                                    {
                                        thisSkillTypeA = true;
                                    }

                                    if (cardDataB.nProperty == (int)ConstParam.PropertyType.CLOSE ||
                                        cardDataB.nProperty == (int)ConstParam.PropertyType.FORCE)
                                    {
                                        thisSkillTypeB = true;
                                    }
                                    break;
                                }
                            case (int)ConstParam.SkillType.DEF:
                                {
                                    if (cardDataA.nProperty == (int)ConstParam.PropertyType.DISTANCE)
                                    {
                                        thisSkillTypeA = true;
                                    }
                                    if (cardDataB.nProperty == (int)ConstParam.PropertyType.DISTANCE)
                                    {
                                        thisSkillTypeB = true;
                                    }
                                    break;
                                }
                            case (int)ConstParam.SkillType.SUP:
                                {
                                    if (cardDataA.nProperty == (int)ConstParam.PropertyType.AD)
                                    {
                                        thisSkillTypeA = true;
                                    }
                                    if (cardDataB.nProperty == (int)ConstParam.PropertyType.AD)
                                    {
                                        thisSkillTypeB = true;
                                    }
                                    break;
                                }
                            case (int)ConstParam.SkillType.MAG:
                                {
                                    if (cardDataA.nProperty == (int)ConstParam.PropertyType.MAGIC)
                                    {
                                        thisSkillTypeA = true;
                                    }

                                    if (cardDataB.nProperty == (int)ConstParam.PropertyType.MAGIC)
                                    {
                                        thisSkillTypeB = true;
                                    }

                                    break;
                                }
                        }
                        result = thisSkillTypeA.CompareTo(thisSkillTypeB);
                    }
                }

                if (result == 0)
                {
                    // The last tie-break compares each card's parameter at the index of its own
                    // property.
                    result = cardDataA.nParameters[cardDataA.nProperty].CompareTo(cardDataB.nParameters[cardDataB.nProperty]);
                }

                // Negated, so the list ends up in descending order and the best candidate comes
                // first.
                return -result;
            });

            if (cardStills.Count > i)
            {
                for (int index = 0; index < cardStills.Count; index++)
                {
                    // Candidates are tried in ranked order, and one is accepted only if the total
                    // stays at or below 20. For example, a current cost of 12 allows an 8-cost
                    // card (20) but not a 9-cost one (21).
                    if (deckList.deckList[CURRENT_DECK].deckData.GetCost() + cardStills[index].cardData.nCost <= 20)
                    {
                        //High Cost Range Check
                        if (costExceeds && cardStills[index].cardData.nCost == 8)
                            continue;
                        // Once a cost-8 card has been placed, further cost-8 cards are skipped,
                        // and the same applies to cost-6 cards.
                        if (hightCostOver && cardStills[index].cardData.nCost == 6)
                            continue;

                        deckList.deckList[CURRENT_DECK].AddToDeck(cardStills[index].cardData, i);
                        //Prevent same character
                        if (deckList.deckList[CURRENT_DECK].deckData.GetCardUniqueID(i) > 0)
                        {
                            if (cardStills[index].cardData.nCost == 8)
                                costExceeds = true;
                            if (cardStills[index].cardData.nCost == 6)
                                hightCostOver = true;
                            break;
                        }
                    }
                }
            }
        }

        // The card list is refreshed against the rebuilt deck so that the placed cards show as
        // used.
        CardList.Instance.OnChangeDeck(ManageDeck.CURRENT_DECK);
    }

    /// <summary>
    /// Sends the deck with its one-based id. isDeckSent records the outcome before any branching,
    /// so callers can read it after awaiting this coroutine. A failure leaves for the title error
    /// scene. A success merges the returned game data and shows a saved notice.
    /// </summary>
    IEnumerator SendDeckData(int deckID, DeckData deckData)
    {
        AsyncProcess asyncProcess = new AsyncProcess(
            new AsyncProcess_Network<NetworkSendData_SetDeckData, NetworkRecieveData_SetDeckData>(
                new NetworkSendData_SetDeckData(deckID, deckData)
            )
        );
        yield return asyncProcess.WaitEnd();
        isDeckSent = asyncProcess.isSuccess;
        if (!asyncProcess.isSuccess)
        {
            CationGameController.Instance.SceneReply_Error_GotoTitle((int)asyncProcess.m_nErrorCode, true);
            yield break;
        }

        AsyncProcess_ResultData_Network<NetworkRecieveData_SetDeckData> resultData = asyncProcess.GetResult(0) as AsyncProcess_ResultData_Network<NetworkRecieveData_SetDeckData>;

        //マイデータ情報反映
        GameData.Instance.RecieveData(resultData.recieveData.gd);

        KTUIRoot.Confirm(
            LocalizationManager.GetValue("MSG_TEAM_CONFIGURE_DECK"),
            LocalizationManager.GetValue("MSG_TEAM_FINISH_SQUAD_EDIT_SAVED"),
            "MSG_GENERAL_CLOSE",
            TMPro.TextAlignmentOptions.Center,
            SE_ID.Default
        );
    }

    /// <summary>
    /// Registers the deck for wrestle mode and does nothing outside it. On success, the player,
    /// wrestle player and wrestle deck data are all updated before the scene is chosen by phase.
    /// </summary>
    IEnumerator WrestleRegister(int deckID, DeckData deckData)
    {
        if (!GameWorkData.Instance.isWrestle)
        {
            yield break;
        }

        AsyncProcess asyncProcess = new AsyncProcess(
            new AsyncProcess_Network<
                NetworkSendData_WrestleRegister,
                NetworkReceiveData_WrestleRegister>(
                    new NetworkSendData_WrestleRegister(
                        deckID,
                        deckData)));

        yield return asyncProcess.WaitEnd();

        if (!asyncProcess.isSuccess)
        {
            CationGameController.Instance.SceneReply_Error_GotoTitle((int)asyncProcess.m_nErrorCode, true);
            yield break;
        }

        AsyncProcess_ResultData_Network<NetworkReceiveData_WrestleRegister> resultData = asyncProcess.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_WrestleRegister>;

        //マイデータ情報反映
        GameData.Instance.RecieveData(resultData.recieveData.gd);
        GameWorkData.Instance.wrestlePlayer.RecieveData(resultData.recieveData.wrpd);
        GameWorkData.Instance.wrestleDeck.RecieveData(resultData.recieveData.wrdd);

        // Pre-registration returns to the registration scene, and the three day phases go to the
        // wrestle main scene. Any other phase stays on this screen.
        switch (GameWorkData.Instance.wrestleInfo.phase)
        {
            case WrestlePhase.PHASE_PREREGISTRATION:
                CationGameController.Instance.SceneReply_WrestleRegist();
                break;

            case WrestlePhase.PHASE_FIRST_DAY:
            case WrestlePhase.PHASE_SECOND_DAY:
            case WrestlePhase.PHASE_FINAL_DAY:
                CationGameController.Instance.SceneReply_WrestleMain();
                break;

            default:
                yield break;
        }
    }
}
