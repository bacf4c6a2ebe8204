/*
 * Lays out and edits a five-slot card formation in one of two modes. In battle setup, slots hold
 * shrine units taken from the battle's pu_* arrays. In deck management, slots hold card unique IDs
 * in a DeckData, and ldr marks the leader slot counting from 1. Init builds one CardStill per slot
 * with its own DeckDrag and places it from the formation table; slotToCardMap starts as the
 * identity and only SwapPosition changes it. Add, remove, swap and leader calls edit the data,
 * then call Refresh or RefreshBattleSetup to redraw faces and total cost.
 */
using UnityEngine;
using UnityEngine.UI;
using KTUIParam;
using DG.Tweening;

public class Deck : MonoBehaviour
{
    // Properties
    public CardStill cardStillPrefab;
    /// <summary>
    /// Background frames, one per formation slot, placed at framePos; the rounded ones sit 2 units
    /// lower and are tweened rather than moved at once when the formation changes.
    /// </summary>
    public RectTransform[] cardBase = new RectTransform[5];
    public RectTransform[] cardBaseRound = new RectTransform[5];
    /// <summary>
    /// Local offset of the leader icon inside whichever card it is parented to. Awake replaces it
    /// according to showKouken, and each reparenting of the icon reapplies it.
    /// </summary>
    private Vector3 leaderIconOffset = new Vector3(26f, 45f, 0f);
    public LeaderDrag leaderIcon;
    public GameObject blockPanel;

    [HideInInspector]
    public CardStill[] cardStillList;
    [HideInInspector]
    public Vector3[] framePos;
    [HideInInspector]
    public int[] slotToCardMap; //slotToCardMap[fmtSlot] == id in loaded cards array

    /// <summary>
    /// Index into the searched source list (cardData or the unit list) for each card object; reset
    /// to 0 on every rebuild.
    /// </summary>
    [HideInInspector]
    private int[] deckCardId;
    [HideInInspector]
    public float deckCost;
    [HideInInspector]
    public DeckData deckData;
    private DeckList deckList;
    [HideInInspector]
    public DeckDrag[] deckDragList;
    /// <summary>
    /// Set only by the battle Init; most methods branch on whether it is null to pick battle mode
    /// over deck mode.
    /// </summary>
    private BattleSetup battleSetup;
    /// <summary>
    /// Chooses cost over level on card faces; set only by ToggleDisplay and read by Refresh.
    /// </summary>
    private bool showCost;
    private bool showKouken;

    // Public Methods
    void Awake()
    {
        // showKouken turns true only when the chosen request has a killer skill and the stored
        // "ps" value is 13 or 15; otherwise it keeps its default false.
        int id = PlayerPrefs.GetInt("ps", 0);

        int requestDetailId = GameWorkData.Instance.chosenRequestDetailId;
        int requestId = ConstData.Instance.requestDetailData[requestDetailId].request_id;

        ConstRequestData requestData = ConstData.Instance.requestData[requestId];
        if(requestData.hasKillerSkill())
        {
            this.showKouken = (id == 13 || id == 15);
        }

        // The offset is fixed here, before either Init parents the icon to a card.
        if (this.showKouken)
        {
            this.leaderIconOffset = new Vector3(47f, 6f, 0f);
        }
        else
        {
            this.leaderIconOffset = new Vector3(26f, 45f, 0f);
        }
    }

    /// <summary>
    /// Battle-mode setup. A pu_id of 0 marks an empty slot; other ids are matched against
    /// listPlayerUnits by shrine unit id. deckData and deckList stay unset, so the deck-mode
    /// methods that read them, such as Refresh, belong to the other Init.
    /// </summary>
    public void Init(BattleSetup battleSetup, Transform dragParent)
    {
        this.cardStillList = new CardStill[5];
        this.deckDragList = new DeckDrag[5];
        this.deckCardId = new int[5];
        this.framePos = new Vector3[5];
        this.slotToCardMap = new int[5];
        this.deckCost = 0f;
        this.battleSetup = battleSetup;
        // In battle mode the leader icon's image ignores raycasts, so pointer events pass through
        // it.
        this.leaderIcon.gameObject.GetComponent<Image>().raycastTarget = false;

        bool leaderPresent = false;
        for(int i = 0; i < 5; i++)
        {
            //Place cards at start in numerical order
            this.deckCardId[i] = 0;
            
            //First, get formation position of this card and move it there
            this.framePos[i] = Vector3.Scale(GetFormationXY(battleSetup.battle.fmt, i),
                new Vector3(130f, -130f, 0f)) + new Vector3(65f+1f, 130f, 0f);
            // framePos is the table position scaled by 130 with y flipped, plus (66, 130). For
            // example, table (1, 2) gives (196, -130, 0); the table's z of 1 is zeroed by the
            // scale.
            this.cardBase[i].localPosition = this.framePos[i];
            this.cardBaseRound[i].localPosition = this.framePos[i] - new Vector3(0f, 2f, 0f);

            //then, rebuild slotToCardMap and put at their same position
            this.cardStillList[i] = Instantiate(this.cardStillPrefab);
            // The name "Card_i" is what OnPushButton and OnPushButtonLong split to recover the
            // card index i. This index stays with the object even after swaps.
            this.cardStillList[i].name = "Card_" + i;
            this.cardStillList[i].transform.SetParent(gameObject.transform, false);
            this.cardStillList[i].SetMessageReceiver(gameObject);
            this.cardStillList[i].GetComponent<KTUIButton>().isDepressedOnPush = false;

            // Each card object gets its own DeckDrag, which places it at framePos and reports
            // drops back to this Deck using fmtSlot.
            this.deckDragList[i] = this.cardStillList[i].gameObject.AddComponent<DeckDrag>();
            this.deckDragList[i].SetPosition(this.framePos[i]);
            this.deckDragList[i].dragParent = dragParent;
            this.deckDragList[i].deck = this;
            this.deckDragList[i].fmtSlot = i; //track position of original certain card

            //set card accordingly
            this.slotToCardMap[i] = i;
            // The first list entry whose shrine unit id matches supplies the face, the health bar
            // from pu_hp and half of its cost.
            if (battleSetup.battle.pu_id[i] != 0)
            {
                bool cardFound = false;
                ShrineUnitData foundData = null;
                for(int j = 0; j < battleSetup.battle.listPlayerUnits.Count; j++)
                {
                    ShrineUnitData data = battleSetup.battle.listPlayerUnits[j].shrineUnitData;
                    if (data != null && battleSetup.battle.pu_id[i] == battleSetup.battle.listPlayerUnits[j].shrineUnitData.id)
                    {
                        this.deckCardId[i] = j;
                        this.cardStillList[i].Init(data, gameObject);
                        this.cardStillList[i].cardFace.UpdateHealth(battleSetup.battle.pu_hp[i], data.nMaxHp);
                        this.deckCost += data.getCardData().nCost * 0.5f;
                        cardFound = true;
                        foundData = data;
                        break;
                    }
                    
                }
                // When no unit matches, the card stays blank and the leader check is skipped for
                // this slot.
                if(!cardFound)
                {
                    continue;
                }

                // In battle mode the leader is whichever unit reports isLeader, so the icon
                // becomes a child of that card object and moves with it.
                if(foundData.isLeader == true)
                {
                    this.leaderIcon.transform.SetParent(this.cardStillList[i].transform);
                    this.leaderIcon.transform.localPosition = leaderIconOffset;
                    leaderPresent = true;
                }
            }
        }
        // With no leader the icon is hidden. Otherwise it goes last among its siblings so it draws
        // above them.
        if(!leaderPresent)
        {
            this.leaderIcon.gameObject.SetActive(false);
        }
        else
        {
            this.leaderIcon.transform.SetAsLastSibling();
        }
        // The block panel goes last so it covers every card; battle mode starts with it inactive.
        this.blockPanel.transform.SetAsLastSibling();
        this.blockPanel.SetActive(false);
    }

    /// <summary>
    /// Deck-mode setup from a saved deck. Slot contents are card unique IDs looked up in
    /// GameData.Instance.cardData. Edits go to the object returned by Clone, not to orgDeckData.
    /// isDisable switches on the block panel, and while it is active every add and remove method
    /// returns false.
    /// </summary>
    public void Init(DeckData orgDeckData, DeckList deckList, Transform dragParent, bool isDisable)
    {
        this.deckData = orgDeckData.Clone();
        this.deckList = deckList;
        this.cardStillList = new CardStill[5];
        this.deckDragList = new DeckDrag[5];
        this.deckCardId = new int[5];
        this.framePos = new Vector3[5];
        this.slotToCardMap = new int[5];
        this.deckCost = 0f;

        bool leaderPresent = false;
        for (int i = 0; i < 5; i++)
        {
            //Place cards at start in numerical order
            this.deckCardId[i] = 0;
            
            //First, get formation position of this card and move it there
            this.framePos[i] = Vector3.Scale(GetFormationXY(this.deckData.fid, i),
                new Vector3(130f, -130f, 0f)) + new Vector3(65f+1f, 130f, 0f);
			this.cardBase[i].localPosition = this.framePos[i];
			this.cardBaseRound[i].localPosition = this.framePos[i] - new Vector3(0f, 2f, 0f);

            //then, rebuild slotToCardMap and put at their same position
            this.cardStillList[i] = Instantiate(this.cardStillPrefab);
            this.cardStillList[i].name = "Card_" + i;
            this.cardStillList[i].transform.SetParent(gameObject.transform, false);
            this.cardStillList[i].SetMessageReceiver(gameObject);
            this.cardStillList[i].GetComponent<KTUIButton>().isDepressedOnPush = false;

            this.deckDragList[i] = this.cardStillList[i].gameObject.AddComponent<DeckDrag>();
            this.deckDragList[i].SetPosition(this.framePos[i]);
            this.deckDragList[i].dragParent = dragParent;
            this.deckDragList[i].deck = this;
            this.deckDragList[i].fmtSlot = i; //track position of original certain card


            //set card accordingly
            this.slotToCardMap[i] = i;
            if (this.deckData.GetCardUniqueID(i) != 0)
            {
                bool cardFound = false;
                // This search stops at the first null entry in cardData.
                for (int j = 0; j < GameData.Instance.cardData.Length; j++)
                {
                    CardData cardData = GameData.Instance.cardData[j];
                    if (cardData == null)
                    {
                        break;
                    }
                    if (this.deckData.GetCardUniqueID(i) == cardData.uniqueID)
                    {
                        this.deckCardId[i] = j;
                        this.cardStillList[i].Init(cardData, gameObject, false, this.showCost, this.showKouken, false);
                        this.deckCost += cardData.nCost * 0.5f;
                        cardFound = true;
                        break;
                    }

                }
                // A unique ID with no matching card is cleared from the deck and
                // requireDeckCardUpdate is raised; continue skips the leader check for this slot.
                if (!cardFound)
                {
                    this.deckData.SetCardUniqueID(i, 0);
                    ManageDeck.requireDeckCardUpdate = true;
                    continue;
                }

                // ldr counts slots from 1, so ldr 3 puts the icon on slot index 2.
                if (this.deckData.ldr - 1 == i)
                {
                    this.leaderIcon.transform.SetParent(this.cardStillList[i].transform);
                    this.leaderIcon.transform.localPosition = this.leaderIconOffset;
                    leaderPresent = true;
                }
            }
        }
        // Without a leader on a shown card, the first slot with a face becomes leader. If all five
        // are blank, ldr falls back to 1 and the icon sits on card 0.
        if (!leaderPresent)
        {
            this.deckData.ldr = 1;
            for (int i = 0; i < 5; i++)
            {
                if (this.cardStillList[i].cardFace != null)
                {
                    this.deckData.ldr = (byte)(i + 1);
                    break;
                }
            }
            this.leaderIcon.transform.SetParent(this.cardStillList[this.deckData.ldr - 1].transform);
            this.leaderIcon.transform.localPosition = this.leaderIconOffset;
        }
        this.leaderIcon.transform.SetAsLastSibling();
        this.blockPanel.transform.SetAsLastSibling();
        this.blockPanel.SetActive(isDisable);
    }

    /// <summary>
    /// The second part of the name is the card index. fmtSlot is the formation slot now holding
    /// that card, found by a reverse lookup in slotToCardMap. For example, after slots 0 and 2 are
    /// swapped, "Card_0" gives fmtSlot 2. The selection goes to BattleSetup in battle mode and to
    /// ManageDeck otherwise.
    /// </summary>
    public void OnPushButton(string name)
    {
        string kind = name.SplitName(0, '_');
        int id = name.SplitNameInt(1, '_');

        int fmtSlot = -1;
        for (int i = 0; i < 5; i++)
        {
            if (id == this.slotToCardMap[i])
            {
                fmtSlot = i;
                break;
            }
        }

        if (kind == "Card")
        {
            if (this.battleSetup != null)
            {
                this.battleSetup.OnSelectDeck(this.cardStillList[id], fmtSlot);
            }
            else
            {
                ManageDeck.Instance().OnSelectDeck(this.cardStillList[id], fmtSlot);
            }
        }
    }
    
    /// <summary>
    /// Battle mode opens details from the unit data without checking for a face. Deck mode opens
    /// them only for cards that have a face.
    /// </summary>
    public void OnPushButtonLong(string name)
    {
        string kind = name.SplitName(0, '_');
        int id = name.SplitNameInt(1, '_');

        if (kind == "Card")
        {
            if (this.battleSetup != null)
            {
                KTUIRoot.CardDetail(this.cardStillList[id].unitData);
            }
            else if (this.cardStillList[id].cardFace != null)
            {
                KTUIRoot.CardDetail(this.cardStillList[id].cardFace.cardData, gameObject, null);
            }
        }
    }

    /// <summary>
    /// Rebuilds the ManageDeck card list.
    /// </summary>
    public void OnDetailClose()
    {
        ManageDeck.Instance().cardList.RefreshList();
    }

    /// <summary>
    /// Reads the slot's x and y from formation table row fmt, with z set to 1. A slot outside 0..4
    /// gives the zero vector.
    /// </summary>
    private Vector3 GetFormationXY(int fmt, int slot)
    {
        switch (slot)
        {
            case 0:
                return new Vector3(ConstData.Instance.formationData[fmt].unit_1_x, ConstData.Instance.formationData[fmt].unit_1_y, 1f);
            case 1:
                return new Vector3(ConstData.Instance.formationData[fmt].unit_2_x, ConstData.Instance.formationData[fmt].unit_2_y, 1f);
            case 2:
                return new Vector3(ConstData.Instance.formationData[fmt].unit_3_x, ConstData.Instance.formationData[fmt].unit_3_y, 1f);
            case 3:
                return new Vector3(ConstData.Instance.formationData[fmt].unit_4_x, ConstData.Instance.formationData[fmt].unit_4_y, 1f);
            case 4:
                return new Vector3(ConstData.Instance.formationData[fmt].unit_5_x, ConstData.Instance.formationData[fmt].unit_5_y, 1f);
            default:
                return Vector3.zero;
        }
    }

    /// <summary>
    /// Moves the five frames to formation fmt. Card bases jump there, and the rounded bases tween
    /// over 0.36 s with OutCubic easing. The card now in each slot gets the new position as its
    /// return target, so DeckDrag.Update eases it there. No deck or battle data changes.
    /// </summary>
    public void UpdateFormation(int fmt)
    {
        for (int i = 0; i < 5; i++)
        {
            this.framePos[i] = Vector3.Scale(GetFormationXY(fmt, i),
                new Vector3(130f, -130f, 0f)) + new Vector3(65f + 1f, 130f, 0f);
            this.cardBase[i].localPosition = this.framePos[i];
            this.cardBaseRound[i].DOLocalMove(this.framePos[i] - new Vector3(0f, 2f, 0f), 0.36f).SetEase(Ease.OutCubic);

            this.deckDragList[this.slotToCardMap[i]].SetOriginalPosition(this.framePos[i]);
        }
    }

    /// <summary>
    /// Switches each card face between cost and level display, skipping blank cards. The choice is
    /// kept, and later Refresh calls reuse it.
    /// </summary>
    public void ToggleDisplay(bool isCost)
    {
        this.showCost = isCost;
        foreach (CardStill card in this.cardStillList)
        {
            if (card.cardFace != null)
            {
                if (this.showCost)
                {
                    card.cardFace.UpdateCost();
                }
                else
                {
                    card.cardFace.UpdateLevel();
                }
            }
        }
    }

    /// <summary>
    /// Deck-mode redraw. For each formation slot i, card object slotToCardMap[i] shows the card
    /// whose unique ID deckData holds at i, either by reusing its face or through a fresh Init; an
    /// ID of 0 removes the face. The cost is summed anew and passed to deckList, which only the
    /// deck-mode Init sets.
    /// </summary>
    public void Refresh()
    {
        this.deckCost = 0f;
        for (int i = 0; i < 5; i++)
        {
            int slotId = this.slotToCardMap[i];
            this.deckCardId[slotId] = 0;
            if (this.deckData.GetCardUniqueID(i) != 0)
            {
                // Unlike Init, this search skips null entries instead of stopping at them.
                for (int j = 0; j < GameData.Instance.cardData.Length; j++)
                {
                    CardData cardData = GameData.Instance.cardData[j];
                    if (cardData != null && this.deckData.GetCardUniqueID(i) == cardData.uniqueID)
                    {
                        this.deckCardId[slotId] = j;
                        if (this.cardStillList[slotId].cardFace != null)
                        {
                            this.cardStillList[slotId].cardData = cardData;
                            this.cardStillList[slotId].cardFace.SetCardFace(cardData, false);
                        }
                        else
                        {
                            this.cardStillList[slotId].Init(cardData, gameObject, false, false, this.showKouken, false);
                        }
                        // Cost or level display is reapplied to every filled card, including ones
                        // given a face just now.
                        if (this.showCost)
                        {
                            this.cardStillList[slotId].cardFace.UpdateCost();
                        }
                        else
                        {
                            this.cardStillList[slotId].cardFace.UpdateLevel();
                        }
                        if (showKouken)
                            this.cardStillList[slotId].ShowKouken();
                        
                        this.deckCost += cardData.nCost * 0.5f;
                        break;
                    }
                }
            }
            else if (this.cardStillList[slotId].cardFace != null)
            {
                this.cardStillList[slotId].DestroyFace();
            }
        }

        //deck update to update kouken total
        if (KoukenTotalBonusController.Instance != null)
        {
            // The kouken total is rebuilt from deckData only for the same "ps" values, 13 and 15,
            // that Awake checks; otherwise its object is hidden.
            int id = PlayerPrefs.GetInt("ps", 0);
            if (id == 13 || id == 15)
                KoukenTotalBonusController.Instance.Init(this.deckData, null,null);
            else
                KoukenTotalBonusController.Instance.gameObject.SetActive(false);

        }

        this.deckList.SetCostParam(this.deckCost);
    }

    /// <summary>
    /// Battle-mode redraw from the pu_* arrays. For each slot i, pu_type 0 looks the id up among
    /// ShrineBattleData's player units, pu_type 2 uses the single friend unit, and an empty slot
    /// loses its face. A non-zero id with any other type leaves that card as it was and adds no
    /// cost.
    /// </summary>
    public void RefreshBattleSetup()
    {
        this.deckCost = 0f;
        for (int i = 0; i < 5; i++)
        {
            int slotId = this.slotToCardMap[i];
            this.deckCardId[slotId] = 0;
            if (this.battleSetup.battle.pu_id[i] != 0)
            {
                if (this.battleSetup.battle.pu_type[i] == 0)
                {
                    for (int j = 0; j < ShrineBattleData.Instance.playerUnitData.Length; j++)
                    {
                        ShrineUnitData unitData = ShrineBattleData.Instance.playerUnitData[j];
                        if (unitData != null && this.battleSetup.battle.pu_id[i] == ShrineBattleData.Instance.playerUnitData[j].id)
                        {
                            this.deckCardId[slotId] = j;
                            if (this.cardStillList[slotId].cardFace != null)
                            {
                                this.cardStillList[slotId].cardFace.SetCardFace(unitData.getCardData(), false);
                                this.cardStillList[slotId].unitData = unitData;
                                this.cardStillList[slotId].cardFace.UpdateHealth(this.battleSetup.battle.pu_hp[i], unitData.nMaxHp);
                            }
                            else
                            {
                                this.cardStillList[slotId].Init(unitData, gameObject);
                            }
                            this.deckCost += unitData.getCardData().nCost * 0.5f;
                            break;
                        }
                    }
                }
                else if (this.battleSetup.battle.pu_type[i] == 2)
                {
                    ShrineUnitData friendData = ShrineBattleData.Instance.friendUnitData;
                    if (friendData != null)
                    {
                        // A friend unit has no index in the player list, so its entry is left at
                        // 0.
                        this.deckCardId[slotId] = 0;
                        if (this.cardStillList[slotId].cardFace != null)
                        {
                            this.cardStillList[slotId].cardFace.SetCardFace(friendData.getCardData(), false);
                            this.cardStillList[slotId].unitData = friendData;
                            this.cardStillList[slotId].cardFace.UpdateHealth(this.battleSetup.battle.pu_hp[i], friendData.nMaxHp);
                        }
                        else
                        {
                            this.cardStillList[slotId].Init(friendData, gameObject);
                        }
                        this.deckCost += friendData.getCardData().nCost * 0.5f;
                    }
                }
            }
            else if (this.cardStillList[slotId].cardFace != null)
            {
                this.cardStillList[slotId].DestroyFace();
            }
        }
    }

    /// <summary>
    /// Returns the formation slot whose card lies closest to pos among cards within a squared world
    /// distance below 1, or -1 if there is none. For example, squared distances 0.5 at slot 1 and
    /// 0.2 at slot 3 give 3; with 1.0 or more everywhere the result is -1.
    /// </summary>
    public int getDropSlot(Vector3 pos)
    {
        int dropSlot = -1;
        for (int i = 0; i < 5; i++)
        {
            if ((pos - this.cardStillList[this.slotToCardMap[i]].transform.position).sqrMagnitude < (dropSlot >= 0 ? (pos - this.cardStillList[this.slotToCardMap[dropSlot]].transform.position).sqrMagnitude : 1f))
            {
                dropSlot = i;
            }
        }
        return dropSlot;
    }

    /// <summary>
    /// Runs the same nearest-card search but ignores the dragged card's own slot. A hit swaps the
    /// two slots and returns the target slot; a miss returns -1.
    /// </summary>
    public int DropFormationSlot(Vector3 pos,int dragSlot = -1)
    {
        int dropSlot = -1;
        for (int i = 0; i < 5; i++)
        {
            if(i != dragSlot)
            { 
                if ((pos - this.cardStillList[this.slotToCardMap[i]].transform.position).sqrMagnitude < (dropSlot >= 0 ? (pos - this.cardStillList[this.slotToCardMap[dropSlot]].transform.position).sqrMagnitude : 1f))
                {
                    dropSlot = i;
                }
            }
        }

        if (dropSlot >= 0 && dropSlot != dragSlot)
        {
            return this.SwapPosition(dragSlot, dropSlot);
        }

        return -1;
    }

    /// <summary>
    /// Exchanges two formation slots. Each card's return target and fmtSlot move to the other
    /// slot's frame first, then the mode's data follows.
    /// </summary>
    public int SwapPosition(int slotID1, int slotID2)
    {
        int cardID1 = this.slotToCardMap[slotID1];
        int cardID2 = this.slotToCardMap[slotID2];
        this.deckDragList[cardID1].SetOriginalPosition(this.framePos[slotID2]);
        this.deckDragList[cardID1].fmtSlot = slotID2;
        this.deckDragList[cardID2].SetOriginalPosition(this.framePos[slotID1]);
        this.deckDragList[cardID2].fmtSlot = slotID1;

        if (this.battleSetup != null)
        {
            // When both slots are empty, the method returns at once, and the pu_* arrays and
            // slotToCardMap stay as they were.
            if (this.battleSetup.battle.pu_id[slotID1] == 0 && this.battleSetup.battle.pu_id[slotID2] == 0) //additional check to prevent 0 on empty 0
            {
                return slotID2;
            }

            // The four parallel pu_* arrays swap together, so id, type and hit points stay aligned
            // per slot.
            int swapPu_id = this.battleSetup.battle.pu_id[slotID2];
            int swapPu_type = this.battleSetup.battle.pu_type[slotID2];
            int swapPu_hp = this.battleSetup.battle.pu_hp[slotID2];
            int swapPu_mHp = this.battleSetup.battle.pu_mHp[slotID2];
            this.battleSetup.battle.pu_id[slotID2] = this.battleSetup.battle.pu_id[slotID1];
            this.battleSetup.battle.pu_type[slotID2] = this.battleSetup.battle.pu_type[slotID1];
            this.battleSetup.battle.pu_hp[slotID2] = this.battleSetup.battle.pu_hp[slotID1];
            this.battleSetup.battle.pu_mHp[slotID2] = this.battleSetup.battle.pu_mHp[slotID1];
            this.battleSetup.battle.pu_id[slotID1] = swapPu_id;
            this.battleSetup.battle.pu_type[slotID1] = swapPu_type;
            this.battleSetup.battle.pu_hp[slotID1] = swapPu_hp;
            this.battleSetup.battle.pu_mHp[slotID1] = swapPu_mHp;
            int swap = this.slotToCardMap[slotID1];
            this.slotToCardMap[slotID1] = this.slotToCardMap[slotID2];
            this.slotToCardMap[slotID2] = swap;
        }
        else
        {
            // After the swap, slotToCardMap[slot] still names the card object now standing at that
            // slot.
            int swap = this.slotToCardMap[slotID1];
            this.slotToCardMap[slotID1] = this.slotToCardMap[slotID2];
            this.slotToCardMap[slotID2] = swap;

            //update the formation leader if it's affected
            if (this.deckData.ldr == slotID2 + 1)
            {
                // ldr follows the moved card. For example, swapping slots 0 and 2 with ldr 3 makes
                // ldr 1, which matches the icon still parented to that card.
                this.deckData.ldr = (byte)(slotID1 + 1);
            }
            else if (this.deckData.ldr == slotID1 + 1)
            {
                this.deckData.ldr = (byte)(slotID2 + 1);
            }
            // ManageDeck is told of the swap only after the map and ldr are updated.
            ManageDeck.Instance().OnSwapPosition(slotID1, slotID2);
        }
        return slotID2;
    }

    /// <summary>
    /// DeckDrag calls this when a card is released to the right of x = 0. It removes the card only
    /// in deck mode and only when the slot has a face.
    /// </summary>
    public void ClearFormationSlot(int slotID)
    {
        if (this.cardStillList[this.slotToCardMap[slotID]].cardFace != null && this.battleSetup == null)
        {
            this.RemoveFromDeck(this.cardStillList[this.slotToCardMap[slotID]].cardFace.cardData);
        }
    }

    /// <summary>
    /// Puts a shrine unit in formation slot slotID. In battle mode, an occupied slot is first
    /// released to cardListEdit, unless it holds the leader, which refuses the add. The pu_* arrays
    /// are then filled from the unit and the faces redrawn. Outside battle mode only the leader
    /// icon can change before true is returned.
    /// </summary>
    public bool AddToDeck(ShrineUnitData unit, int slotID)
    {
        if (this.blockPanel.activeSelf)
        {
            return false;
        }
        if (this.cardStillList[this.slotToCardMap[slotID]].unitData != null)
        {
            if (this.battleSetup != null)
            {
                // A leader already in the slot can't be displaced, so the add fails and nothing
                // changes.
                if (this.cardStillList[this.slotToCardMap[slotID]].unitData.isLeader)
                {
                    return false;
                }
                this.battleSetup.cardListEdit.RemoveCardFromDeck(this.cardStillList[this.slotToCardMap[slotID]].unitData);
            }
        }

        if (unit.isLeader)
        {
            this.leaderIcon.gameObject.SetActive(true);
            this.leaderIcon.SetOriginalPosition(this.leaderIconOffset);
            this.leaderIcon.transform.SetParent(this.cardStillList[this.slotToCardMap[slotID]].transform);
        }

        if (this.battleSetup != null)
        {
            this.battleSetup.battle.pu_id[slotID] = unit.id;
            this.battleSetup.battle.pu_type[slotID] = (int)unit.unitType;
            this.battleSetup.battle.pu_hp[slotID] = unit.nHp;
            this.battleSetup.battle.pu_mHp[slotID] = unit.nMaxHp;
            this.battleSetup.cardListEdit.AddCardToDeck(unit);

            this.RefreshBattleSetup();
        }

        return true;
    }

    /// <summary>
    /// Puts card into deck slot slotID. It is refused if another slot already holds a card with the
    /// same nCardBaseId. Dropping onto the slot that holds that base id is allowed, because that
    /// slot is skipped in the check. A card replaced in the slot goes back to ManageDeck's card
    /// list.
    /// </summary>
    public bool AddToDeck(CardData card, int slotID)
    {
        if (this.blockPanel.activeSelf)
        {
            return false;
        }

        //filter duplicate cards
        for (int i = 0; i < 5; i++)
        {
            CardFace temp = this.cardStillList[this.slotToCardMap[i]].cardFace;
            if (i != slotID && temp != null)
            {
                if (temp.cardData.nCardBaseId == card.nCardBaseId)
                {
                    return false;
                }
            }
        }

        if (this.cardStillList[this.slotToCardMap[slotID]].cardFace != null)
        {
            ManageDeck.Instance().cardList.RemoveCardFromDeck(this.cardStillList[this.slotToCardMap[slotID]].cardFace.cardData);
        }

        // Refresh must follow the ID change, because the faces and deckCost are only rebuilt
        // there.
        this.deckData.SetCardUniqueID(slotID, card.uniqueID);
        this.Refresh();
        
        // If this is now the only card in the deck, it becomes leader. For example, the first card
        // added to an empty deck at slot 2 sets ldr to 3.
        int count = 0;
        for(int i = 0; i < 5; i++)
        {
            if(this.deckData.GetCardUniqueID(i) != 0)
            {
                count++;
            }
        }
        if (count == 1)
        {
            this.deckData.ldr = (byte)(slotID + 1);
            this.leaderIcon.SetOriginalPosition(this.leaderIconOffset);
            this.leaderIcon.transform.SetParent(this.cardStillList[this.slotToCardMap[slotID]].transform);
        }

        ManageDeck.requireDeckCardUpdate = true;
        return true;
    }

    /// <summary>
    /// Reads battleSetup, so this is a battle-mode method. It clears the first slot whose pu_id
    /// matches the unit and returns true, or returns false if none matches. A leader unit's icon is
    /// hidden before the search, even when no slot matches.
    /// </summary>
    public bool RemoveFromDeck(ShrineUnitData unit)
    {
        if (this.blockPanel.activeSelf)
        {
            return false;
        }
        if (unit.isLeader)
        {
            this.leaderIcon.gameObject.SetActive(false);
        }

        for (int i = 0; i < 5; i++)
        {
            if (this.battleSetup.battle.pu_id[i] == unit.id)
            {
                this.battleSetup.battle.pu_id[i] = 0;
                this.battleSetup.battle.pu_type[i] = 0;
                this.battleSetup.battle.pu_hp[i] = 0;
                this.battleSetup.battle.pu_mHp[i] = 0;
                this.battleSetup.cardListEdit.RemoveCardFromDeck(unit);

                this.RefreshBattleSetup();
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Clears the first slot holding card's unique ID, redraws and informs ManageDeck. If that slot
    /// was leader, the lowest remaining filled slot takes over; if the deck is now empty, ldr keeps
    /// its old value.
    /// </summary>
    public bool RemoveFromDeck(CardData card)
    {
        if (this.blockPanel.activeSelf)
        {
            return false;
        }
        for (int i = 0; i < 5; i++)
        {
            if (this.deckData.GetCardUniqueID(i) == card.uniqueID)
            {
                this.deckData.SetCardUniqueID(i, 0);

                this.Refresh();

                ManageDeck.Instance().OnDragRemove(card);

                if (this.deckData.ldr == i + 1)
                {
                    for (int j = 0; j < 5; j++)
                    {
                        if (this.deckData.GetCardUniqueID(j) != 0)
                        {
                            //find nearest leader candidate if leader dragged card away
                            this.deckData.ldr = (byte)(j + 1);
                            this.leaderIcon.SetOriginalPosition(this.leaderIconOffset);
                            this.leaderIcon.transform.SetParent(this.cardStillList[this.slotToCardMap[j]].transform);
                            break;
                        }
                    }
                }

                ManageDeck.requireDeckCardUpdate = true;
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Picks the closest card with a face within squared distance 1 of pos, as in getDropSlot. With
    /// no such card, SetLeader(-1) leaves ldr alone and only resets the icon's offset.
    /// </summary>
    public void SetLeader(Vector3 pos)
    {
        int newSlot = -1;
        for (int i = 0; i < 5; i++)
        {
            if ((pos - this.cardStillList[this.slotToCardMap[i]].transform.position).sqrMagnitude < (newSlot >= 0 ? (pos - this.cardStillList[this.slotToCardMap[newSlot]].transform.position).sqrMagnitude : 1f)
                && this.cardStillList[this.slotToCardMap[i]].cardFace != null)
            {
                newSlot = i;
            }
        }
        this.SetLeader(newSlot);
    }

    /// <summary>
    /// A non-negative slot becomes the 1-based ldr and takes the icon. Any call then hands the icon
    /// the offset, including slot -1.
    /// </summary>
    public void SetLeader(int slot)
    {
        if (slot >= 0)
        {
            this.deckData.ldr = (byte)(slot + 1);
            this.leaderIcon.transform.SetParent(this.cardStillList[this.slotToCardMap[slot]].transform);

            ManageDeck.requireDeckCardUpdate = true;
        }
        this.leaderIcon.SetOriginalPosition(this.leaderIconOffset);
    }

    /// <summary>
    /// Marks each shown card with the value getRelation gives between its card data and cardStill's
    /// card data. A null or blank cardStill resets every card to 0.
    /// </summary>
    public void ShowRelation(CardStill cardStill)
    {
        if (cardStill != null && cardStill.cardFace != null)
        {
            for(int i = 0; i < this.cardStillList.Length; i++)
            {
                if (this.cardStillList[i].cardFace != null)
                {
                    this.cardStillList[i].ShowRelation(cardStillList[i].cardFace.cardData.getRelation(cardStill.cardFace.cardData));
                }
            }
        }
        else
        {
            for (int i = 0; i < this.cardStillList.Length; i++)
            {
                this.cardStillList[i].ShowRelation(0);
            }
        }
    }
}
