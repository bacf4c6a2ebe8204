/*
 * Runs the pre-battle setup window for a group fight on the shrine map and also drives one-on-one
 * fights that skip the window. initGroupBattle builds a Battle from both sides' units, fills the
 * player and enemy panels, and copies the result into battleOrg. Edits to formation, joint skills
 * and deck go into battle; Save copies battle into battleOrg, Close rebuilds battle from
 * battleOrg, and OnUpdate disables the save button whenever battle.Equals(battleOrg) is true.
 * Fight sends battleOrg to the server, applies the returned unit data and HP, plays the replay
 * scene and shows drops. The static initSingleBattle builds a one-slot Battle and singleBattle
 * sends it, downloads and plays its replay, then applies deaths and finishes the turn through
 * EndSingleBattle. State is shared through ShrineBattle.Instance (isPopUpOpen, nWeather,
 * nEnemyDefeated, newestDrops) and the static Instance.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Garvetra.TransitionEffect;
using KTUIControls;

/// <summary>
/// Button clicks arrive by name in OnPushButton. Deck editing is a two-part selection: a deck slot
/// plus a list card, combined in DoDeckMove.
/// </summary>
public class BattleSetup : KTUIWindowBase
{
    [HideInInspector]
    public int activeDrag { get; set; }
    /// <summary>
    /// Set in OnAwake, so it refers to the most recently awakened window.
    /// </summary>
    [HideInInspector]
    public static BattleSetup Instance;
    public TMP_Text header;
    public FormationDetailController playerFormationDetail;
    public FormationDetailController enemyFormationDetail;
    public JointSkillListController masterJointSkillList;
    public Transform playerJointSkillListPos;
    public JointSkillListController playerJointSkillList;
    public Transform enemyJointSkillListPos;
    public JointSkillListController enemyJointSkillList;
    public PrepDeck playerDeck;
    public CardCharaIcon playerLeader;
    public PrepDeck enemyDeck;
    public CardCharaIcon enemyLeader;
    public GameObject objWindowParent;
    public KTUIButton battleButton;
    public KTUIButton backButton;
    public KTUIButton saveDeck;
    /// <summary>
    /// Working copy that edits change; Fight does not send it directly.
    /// </summary>
    public Battle battle;
    /// <summary>
    /// Last saved copy. It is the one sent to the server, so edits not yet saved with Save never
    /// reach the battle.
    /// </summary>
    public Battle battleOrg;
    [HideInInspector]
    public List<CardFace> listCardFaces;
    public BattleSetupFormationPosController[] formationSlots;
    public SpriteRenderer[] formationTiles;
    const float X_OFFSET = 0.79f;
    const float Y_OFFSET = 0.46f;
    public Image battleField;
    public Image weather;
    public TMP_Text pName;
    public TMP_Text eName;
    public Deck masterDeck;
    /// <summary>
    /// Instantiated from masterDeck under contentDeck in initGroupBattle; null before that.
    /// </summary>
    [HideInInspector]
    public Deck deck;
    public Transform contentDeck;
    public FormationList formationListEdit;
    public JointSkillList jointSkillListEdit;
    public CardList cardListEdit;
    public KTUITab deckOptionTab;
    [HideInInspector]
    public int selectedDeckSlot = -1;
    [HideInInspector]
    public CardStill selectedDeckCard;
    [HideInInspector]
    public CardStill selectedCard;
    /// <summary>
    /// Shown and hidden by alpha, blocksRaycasts and interactable instead of SetActive, so the
    /// panel's children stay alive while closed.
    /// </summary>
    public CanvasGroup detailsCanvas;
    public Canvas bgCanvas;
    public Transform dragParentTransform;
    public KTUIDragMove[] playerCardFrames;
    public GameObject bushouReserve;
    public BattleBGIcon bgIcon;

    protected override void OnAwake()
    {
        base.OnAwake();
        // Later code reaches the window through this static.
        Instance = this;
    }

    protected override void OnStart()
    {
        base.OnStart();

        // GameObject.Find only finds active objects, so each named object must exist and be active
        // when this runs, or the SetActive call throws.
        if (ShrineBattle.Instance.isTutorialMode)
        {
            GameObject gameObject = GameObject.Find("Back");
            gameObject.SetActive(false);

            GameObject gameObject2 = GameObject.Find("JointSkillChange");
            gameObject2.SetActive(false);

            GameObject gameObject3 = GameObject.Find("FormationChange");
            gameObject3.SetActive(false);

            GameObject gameObject4 = GameObject.Find("ManageDeck");
            KTUIButton kTUIButton = gameObject4.GetComponent<KTUIButton>();
            kTUIButton.disable = true;

            // The tutorial overlay is looked up under this window, not through a scene-wide
            // search.
            gameObject = base.gameObject.FindFromNameInChild("TutorialFightChild");
            gameObject.SetActive(true);
        }

        // The free tutorial hides the same controls as the tutorial, but it keeps the Back button
        // and shows no tutorial overlay.
        if (ShrineBattle.Instance.isFreeTutorialMode)
        {
            GameObject gameObject2 = GameObject.Find("JointSkillChange");
            gameObject2.SetActive(false);

            GameObject gameObject3 = GameObject.Find("FormationChange");
            gameObject3.SetActive(false);

            GameObject gameObject4 = GameObject.Find("ManageDeck");
            KTUIButton kTUIButton = gameObject4.GetComponent<KTUIButton>();
            kTUIButton.disable = true;
        }
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();

        // Re-evaluated every frame, so the save button follows any change made to battle or
        // battleOrg.
        saveDeck.disable = battle.Equals(battleOrg);
    }

    public void OnSelectFormation(SelectDlgBase<FormationSelectItem, FormationSelectItem.ListData>.Result result)
    {
        // The list item id is zero-based and formation ids start at 1: item 0 gives formation 1.
        // The byte cast truncates ids above 255.
        OnSelectFormation((byte)(result.item.id + 1));
    }

    public void OnSelectFormation(byte result)
    {
        battle.fmt = result;
    }

    private List<ShrineUnitInterface> getBattleUnits(ShrineUnitInterface originShrineUnit, bool isFriendly)
    {
        // Units are gathered around the origin unit's tile, filtered by the isFriendly flag passed
        // in.
        List<ShrineUnitInterface> listUnits = ShrineBattle.Instance.getBattleUnits(originShrineUnit.shrineUnitData.tileId, isFriendly);
        return listUnits;
    }

    /// <summary>
    /// Must run before any button handler, because it creates battle, battleOrg and deck. The
    /// active unit is the one taking the turn, and it may belong to either side.
    /// </summary>
    public void initGroupBattle(ShrineUnitInterface activeShrineUnit, ShrineUnitInterface targetShrineUnit, int bf)
    {
        // The request id is padded to three digits: request 7 gives key MSG_DAIMYO_REQUEST_007.
        header.text = LocalizationManager.instance.GetLocalizedValue("MSG_DAIMYO_REQUEST_" + ShrineBattleData.Instance.nRequestId.ToString("D3"));
        if (!activeShrineUnit.shrineUnitData.isFriendly)
        {
            // When the enemy starts the fight, the player cannot back out of it.
            backButton.disable = true;
        }
        battle = new Battle();
        ShrineBattle.Instance.isPopUpOpen = true;
        battle.activeIsPlayer = activeShrineUnit.shrineUnitData.isFriendly;
        // Whichever unit is friendly becomes playerUnit, no matter which side started the fight.
        battle.playerUnit = activeShrineUnit.shrineUnitData.isFriendly ? activeShrineUnit : targetShrineUnit;
        battle.enemyUnit = activeShrineUnit.shrineUnitData.isFriendly ? targetShrineUnit : activeShrineUnit;
        battle.bf = bf;
        // nWeathers is indexed by tileId - 1, so tile 1 reads index 0. The weather is also stored
        // globally for later battles.
        battle.wt = ShrineBattleData.Instance.nWeathers[activeShrineUnit.shrineUnitData.tileId - 1];
        ShrineBattle.Instance.nWeather = battle.wt;

        listCardFaces = new List<CardFace>();

        battle.listPlayerUnits = getBattleUnits(activeShrineUnit.shrineUnitData.isFriendly ? activeShrineUnit : targetShrineUnit, true);
        // The reserve indicator appears only when more than five friendly units take part.
        bushouReserve.SetActive(battle.listPlayerUnits.Count > 5);

        for (int i = 0; i < 6; i++)
        {
            // Only the first five units fill the pu_* slots; with seven units, slots 0-4 are
            // written and units 6 and 7 are left out. Slots past the unit count are not written
            // here.
            if (i < battle.listPlayerUnits.Count && i < 5)
            {
                battle.pu_id[i] = battle.listPlayerUnits[i].shrineUnitData.id;
                battle.pu_type[i] = (int)battle.listPlayerUnits[i].shrineUnitData.unitType;
                battle.pu_hp[i] = battle.listPlayerUnits[i].shrineUnitData.nHp;
                battle.pu_mHp[i] = battle.listPlayerUnits[i].shrineUnitData.nMaxHp;
            }
        }
        playerDeck.Init(battle.listPlayerUnits, battle.pu_id);
        // The face defaults to playerUnit and is replaced by each leader found in the loop, so the
        // last leader in the list wins.
        playerLeader.faceID = battle.playerUnit.shrineUnitData.getCardData().nImageId;
        foreach (ShrineUnitInterface u in battle.listPlayerUnits)
        {
            if (u.shrineUnitData.isLeader)
            {
                playerLeader.faceID = u.shrineUnitData.getCardData().nImageId;
            }
        }

        // Created before the enemy loop because that loop initializes it from the enemy's battle
        // pattern.
        enemyJointSkillList = Instantiate(masterJointSkillList, enemyJointSkillListPos);
        enemyJointSkillList.transform.localPosition = Vector3.zero;

        battle.listEnemyUnits = getBattleUnits(activeShrineUnit.shrineUnitData.isFriendly ? targetShrineUnit : activeShrineUnit, false);
        for (int i = 0; i < 5; i++)
        {
            // Enemy slots 0-4 are filled like the player's, and unused slots are zeroed in the
            // else branch.
            if (battle.listEnemyUnits.Count > i)
            {
                battle.eu_id[i] = battle.listEnemyUnits[i].shrineUnitData.id;
                battle.eu_type[i] = (int)battle.listEnemyUnits[i].shrineUnitData.unitType;
                battle.eu_hp[i] = battle.listEnemyUnits[i].shrineUnitData.nHp;
                battle.eu_mHp[i] = battle.listEnemyUnits[i].shrineUnitData.nMaxHp;
                // A leader's NPC battle pattern sets both the enemy joint skills and the
                // formation. The cast assumes enemy units carry ShrineUnitNpcData; any other type
                // throws InvalidCastException.
                if (battle.listEnemyUnits[i].shrineUnitData.isLeader)
                {
                    ShrineUnitNpcData npcData = (ShrineUnitNpcData)battle.listEnemyUnits[i].shrineUnitData;
                    ConstShrineNpcData constShrineNpc = ConstData.Instance.shrineNpcData[npcData.shrineNpcId];
                    if (npcData.isLeader)
                    {
                        if (enemyJointSkillList != null)
                        {
                            enemyJointSkillList.Init(ConstData.Instance.battlePatternData[constShrineNpc.nBattlePatternType]);
                        }
                        enemyFormationDetail.Init(ConstData.Instance.battlePatternData[constShrineNpc.nBattlePatternType].formationId);
                    }
                }
                else if (i == 0)
                {
                    ShrineUnitNpcData npcData = (ShrineUnitNpcData)battle.listEnemyUnits[i].shrineUnitData;
                    ConstShrineNpcData constShrineNpc = ConstData.Instance.shrineNpcData[npcData.shrineNpcId];
                    if (enemyJointSkillList != null)
                    {
                        enemyJointSkillList.Init(ConstData.Instance.battlePatternData[constShrineNpc.nBattlePatternType]);
                    }
                    enemyFormationDetail.Init(ConstData.Instance.battlePatternData[constShrineNpc.nBattlePatternType].formationId);
                }
            }
            else
            {
                battle.eu_id[i] = 0;
                battle.eu_type[i] = 0;
                battle.eu_hp[i] = 0;
                battle.eu_mHp[i] = 0;
            }
        }
        enemyDeck.Init(battle.listEnemyUnits, battle.eu_id);
        enemyLeader.faceID = battle.enemyUnit.shrineUnitData.getCardData().nImageId;
        foreach (ShrineUnitInterface u in battle.listEnemyUnits)
        {
            if (u.shrineUnitData.isLeader)
            {
                enemyLeader.faceID = u.shrineUnitData.getCardData().nImageId;
            }
        }

        // The player's formation comes from the deck whose index is stored under the "did"
        // PlayerPrefs key.
        battle.fmt = GameData.Instance.deckData[PlayerPrefs.GetInt("did")].fid;
        playerFormationDetail.Init(battle.fmt);

        playerJointSkillList = Instantiate(masterJointSkillList, playerJointSkillListPos);
        playerJointSkillList.transform.localPosition = Vector3.zero;
        // nDeckId is used as-is here, but as nDeckId - 1 for the edit list below, which takes a
        // zero-based deck index.
        playerJointSkillList.Init((int)ShrineBattleData.Instance.nDeckId);

        jointSkillListEdit.OnChangeDeck(ShrineBattleData.Instance.nDeckId - 1);
        // Makes the joint skill editor use its dungeon equip handler and report back to this
        // window.
        jointSkillListEdit.updateEquip = jointSkillListEdit.UpdateEquipDungeon;
        jointSkillListEdit.battleSetup = this;

        // Gives 2*bf - 1: bf 1 gives 1 and bf 2 gives 3.
        bgIcon.nID = bf * 2 - 2 + 1;
        weather.sprite = SpriteCorrecter.GetWeather(battle.wt);

        deck = Instantiate(masterDeck, contentDeck);
        deck.Init(this, detailsCanvas.transform);

        // Taken last, so the saved copy holds the formation, units and weather set above. Until
        // the player saves, Close restores to this state.
        battleOrg = new Battle(battle);
    }

    /// <summary>
    /// Sends battleOrg, the saved setup. The weather is refreshed from the global value before the
    /// request.
    /// </summary>
    private IEnumerator GoBattle_ReadData()
    {
        battleOrg.wt = ShrineBattle.Instance.nWeather;

        // The unit that started the fight has its action marked finished before the request is
        // sent.
        if (battle.activeIsPlayer)
        {
            battleOrg.playerUnit.setUnitActionFinish(true);
        }
        else
        {
            battleOrg.enemyUnit.setUnitActionFinish(true);
        }

        AsyncProcess asyncProcess = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_GetShrineBattleResultData, NetworkRecieveData_GetShrineBattleResultData>(new NetworkSendData_GetShrineBattleResultData(battleOrg)));
        // Unlike singleBattle, this request fades the screen and shows progress.
        asyncProcess.m_isFade = true;
        asyncProcess.m_isShowProgress = true;
        yield return asyncProcess.WaitEnd();

        if (asyncProcess.isSuccess)
        {
            var data = asyncProcess.GetResult(0) as AsyncProcess_ResultData_Network<NetworkRecieveData_GetShrineBattleResultData>;

            // A new replay header is built from the report so the replay scene loaded below can
            // find it.
            CationBattleReplayFactory.latestHeader = new CationBattleReplayFactory.Header();
            CationBattleReplayFactory.latestHeader.reportID = data.recieveData.rep.id;
            CationBattleReplayFactory.latestHeader.reportData.RecieveData(data.recieveData.rep);
            // Slashes in the report date become dashes: a/b/c becomes a-b-c.
            CationBattleReplayFactory.latestHeader.dateString = data.recieveData.rep.dt.Replace('/', '-');
            CationBattleReplayFactory.dl = data.recieveData.dl;

            GameData.Instance.RecieveData(data.recieveData.gd);

            int dropChanceCount = 0;
            List<uint> dropBossNpcId = new List<uint>();

            // du is laid out as player units 0-4, a friend unit at 5 and enemy units 6-11, so it
            // must hold at least twelve entries. The friend entry is skipped in the tutorial
            // dungeon.
            for (int i = 0; i < 6; i++)
            {
                if (i < 5)
                {
                    ShrineBattleData.Instance.playerUnitData[i].RecieveData(data.recieveData.du[i]);
                }
                else if (!GameData.Instance.playerData.isInTutorialDungeon())
                {
                    ShrineBattleData.Instance.friendUnitData.RecieveData(data.recieveData.du[i]);
                }

                ShrineBattleData.Instance.enemyUnitData[i].RecieveData(data.recieveData.du[i + 6]);
            }

            // Returned HP values are matched to list units by slot id: pu_ed_hp[i] belongs to the
            // unit whose id is pu_id[i].
            for (int i = 0; i < battleOrg.pu_id.Length; i++)
            {
                for (int j = 0; j < battleOrg.listPlayerUnits.Count; j++)
                {
                    if (battleOrg.pu_id[i] == battleOrg.listPlayerUnits[j].shrineUnitData.id)
                    {
                        battleOrg.listPlayerUnits[j].UpdateHp(data.recieveData.pu_ed_hp[i], true);

                        if (battleOrg.listPlayerUnits[j].shrineUnitData.nHp <= 0)
                        {
                            // The tile is cleared before tileId is set to 0, because getTile needs
                            // the old id to find it.
                            ShrineBattle.Instance.getTile(battleOrg.listPlayerUnits[j].shrineUnitData.tileId).unit = null;
                            battleOrg.listPlayerUnits[j].shrineUnitData.tileId = 0;
                            battleOrg.listPlayerUnits[j].setUnitDead();
                        }
                    }
                }
            }
            for (int i = 0; i < battleOrg.eu_id.Length; i++)
            {
                for (int j = 0; j < battleOrg.listEnemyUnits.Count; j++)
                {
                    int id = battleOrg.listEnemyUnits[j].shrineUnitData.id;
                    if (battleOrg.eu_id[i] == id)
                    {
                        battleOrg.listEnemyUnits[j].UpdateHp(data.recieveData.eu_ed_hp[i], true);

                        if (battleOrg.listEnemyUnits[j].shrineUnitData.nHp <= 0)
                        {
                            ShrineBattle.Instance.getTile(battleOrg.listEnemyUnits[j].shrineUnitData.tileId).unit = null;
                            battleOrg.listEnemyUnits[j].shrineUnitData.tileId = 0;
                            battleOrg.listEnemyUnits[j].setUnitDead();
                            // Killing a boss records its NPC id. Every kill, boss or not,
                            // increases nEnemyDefeated.
                            if (battleOrg.listEnemyUnits[j].shrineUnitData.bossId > 0)
                            {
                                dropBossNpcId.Add((uint)((ShrineUnitNpc)battleOrg.listEnemyUnits[j]).shrineNpcId);
                                ShrineBattle.Instance.nEnemyDefeated++;
                            }
                            else
                            {
                                dropChanceCount++;
                                ShrineBattle.Instance.nEnemyDefeated++;
                            }
                        }
                    }
                }
            }
			Debug.Log(string.Empty);

            // Waits for the replay scene to finish before showing scouting and drop results.
            yield return StartCoroutine(CationGameController.Instance.SceneLoad_BattleReplay("ShrineBattle"));

            ShrineBattle.Instance.newestDrops = data.recieveData.dl;
            // Only the first scout id is shown, even when the server returns more.
            if (data.recieveData.sid.Length > 0)
            {
                ShrineBattle.Instance.ScoutPopUp(data.recieveData.sid[0]);
            }

            // Each drop is added to the shrine drop list. The result window is waited on until it
            // is destroyed; Unity's == treats a destroyed object as null, so the wait ends then.
            if (ShrineBattle.Instance.newestDrops.Length > 0)
            {
                List<KeyValuePair<string, int>> dropRewards = new List<KeyValuePair<string, int>>();
                foreach (DropListData dropListData in ShrineBattle.Instance.newestDrops)
                {
                    dropRewards.Add(new KeyValuePair<string, int>(dropListData.dt.ToString() + "_" + dropListData.di.ToString(), dropListData.nm));
                    ShrineBattleData.Instance.dropList.Add(dropListData);
                }

                BattleResult bResult = Instantiate(ShrineBattle.Instance.masterBattleResult);
                bResult.init(-1, ShrineBattle.Instance.newestDrops.Length);
                yield return new WaitWhile(() => bResult != null);
                ShrineBattle.Instance.isPopUpOpen = false;
            }
            else
            {
                ShrineBattle.Instance.isPopUpOpen = false;
            }
        }
        else
        {
            // A network failure sends the game back to the title with the error code.
            CationGameController.Instance.SceneReply_Error_GotoTitle(asyncProcess.m_nErrorCode);
        }

        // Runs after success and after failure alike, but only when the player started the fight.
        if (battleOrg.activeIsPlayer)
        {
            ShrineBattle.Instance.unsetActiveShrineUnit();
        }
    }

    /// <summary>
    /// Dispatches by button name. In tutorial mode every button except Fight is ignored.
    /// </summary>
    public IEnumerator OnPushButton(string name)
    {
        if (ShrineBattle.Instance.isTutorialMode)
        {
            if (name != "Fight")
            {
                yield break;
            }
        }
        if (name == "Fight")
        {
            // The window is destroyed only after the whole fight coroutine, including replay and
            // results, has finished.
            ShrineBattle.Instance.battleFightEnd();
            yield return StartCoroutine(GoBattle_ReadData());
            Destroy(gameObject);
        }
        else if (name == "Back")
        {
            // Clears the popup flag that initGroupBattle set, since no fight follows.
            ShrineBattle.Instance.isPopUpOpen = false;
            Destroy(gameObject);
        }
        else if (name == "Help")
        {
            WebViewWindow.Open(LocalizationManager.GetValue("MSG_GENERAL_HOW_TO_PLAY"), WebAddress.getHelpUrl(WebAddress.HelpPages.Prep), null);
        }
        else if (name == "HelpDetail")
        {
            WebViewWindow.Open(LocalizationManager.GetValue("MSG_GENERAL_HOW_TO_PLAY"), WebAddress.getHelpUrl(WebAddress.HelpPages.ManageDeck), null);
        }
        else if (name == "ManageDeck")
        {
            detailsCanvas.alpha = 1;
            detailsCanvas.blocksRaycasts = true;
            detailsCanvas.interactable = true;
            // Raises the background canvas while the details panel is open; Close puts it back to
            // -1.
            bgCanvas.sortingOrder = 1;
            // DontRequireReceiver means no error is raised if the tab has no OnPushButton handler.
            deckOptionTab.SendMessage("OnPushButton", "CardTab", SendMessageOptions.DontRequireReceiver);
        }
        else if (name == "FormationChange")
        {
            detailsCanvas.alpha = 1;
            detailsCanvas.blocksRaycasts = true;
            detailsCanvas.interactable = true;
            bgCanvas.sortingOrder = 1;
            deckOptionTab.SendMessage("OnPushButton", "FormationTab", SendMessageOptions.DontRequireReceiver);
        }
        else if (name == "JointSkillChange")
        {
            detailsCanvas.alpha = 1;
            detailsCanvas.blocksRaycasts = true;
            detailsCanvas.interactable = true;
            bgCanvas.sortingOrder = 1;
            deckOptionTab.SendMessage("OnPushButton", "JointSkillTab", SendMessageOptions.DontRequireReceiver);
        }
        else if (name == "Close")
        {
            detailsCanvas.alpha = 0;
            detailsCanvas.blocksRaycasts = false;
            detailsCanvas.interactable = false;
            bgCanvas.sortingOrder = -1;
            // Discards unsaved edits by rebuilding battle from the saved copy, then resyncs each
            // editor to it.
            battle = new Battle(battleOrg);
            formationListEdit.OnChangeFormation(battle.fmt);
            jointSkillListEdit.Init(battle.pu_js);
            deck.RefreshBattleSetup();
            cardListEdit.OnChangeDeck(0);
        }
        else if (name.StartsWith("Formation"))
        {
            int formationId = name.SplitNameInt(1, '_');
            // Changes battle and the edit views only; the summary panel updates on Save.
            OnSelectFormation((byte)formationId);
            deck.UpdateFormation(formationId);
            formationListEdit.OnChangeFormation(formationId);
        }
        else if (name == "Save")
        {
            // After this, battle equals battleOrg again, so OnUpdate disables the save button
            // until the next edit.
            battleOrg = new Battle(battle);
            playerFormationDetail.Init(battle.fmt);
            playerJointSkillList.Init(battle.pu_js, true);
            playerDeck.Init(battle.listPlayerUnits, battle.pu_id);
        }
    }

    /// <summary>
    /// Tapping a slot selects it. Tapping a second slot swaps the two when either holds a card, for
    /// example slot 1 then slot 3 calls SwapPosition(1, 3), and clears the selection. Tapping the
    /// selected slot again deselects it.
    /// </summary>
    public void OnSelectDeck(CardStill cardStill, int slot)
    {
        if (selectedDeckCard != cardStill)
        {
            if (selectedDeckCard != null)
            {
                if (selectedDeckCard.cardFace != null || cardStill.cardFace != null)
                {
                    deck.SwapPosition(selectedDeckSlot, slot);
                }
                selectedDeckCard.status.SetActive(false);
                selectedDeckCard = null;
                selectedDeckSlot = -1;
                deck.ShowRelation(null);
                cardListEdit.ShowRelation(null);
            }
            else
            {
                cardStill.SetText(LocalizationManager.GetValue("MSG_GENERAL_SELECTED"), 2);
                selectedDeckCard = cardStill;
                selectedDeckSlot = slot;
                deck.ShowRelation(cardStill);
                cardListEdit.ShowRelation(cardStill);
            }
        }
        else if (selectedDeckCard != null)
        {
            selectedDeckCard.status.SetActive(false);
            selectedDeckCard = null;
            selectedDeckSlot = -1;
            deck.ShowRelation(null);
            cardListEdit.ShowRelation(null);
        }
        // Called on every path so that a list card that is already selected is placed into the
        // newly selected slot.
        DoDeckMove();
    }

    /// <summary>
    /// Tapping a list card selects it. Tapping it again deselects it and restores its status label
    /// from the five deck slots.
    /// </summary>
    public void OnSelectCard(CardStill cardStill)
    {
        if (selectedCard != cardStill)
        {
            if (selectedCard != null)
            {
                selectedCard.status.SetActive(false);
            }
            cardStill.SetText(LocalizationManager.GetValue("MSG_GENERAL_SELECTED"), 2);
            selectedCard = cardStill;
            cardListEdit.ShowRelation(cardStill);
            deck.ShowRelation(cardStill);
        }
        else if (selectedCard != null)
        {
            selectedCard.status.SetActive(false);
            for (int i = 0; i < 5; i++)
            {
                CardStill deckStill = deck.cardStillList[i];

                if (deckStill.cardFace != null)
                {
                    // The uniqueID check comes before the base-id check, so the exact card in the
                    // deck is labelled as editing and not as a same-base duplicate. The first
                    // matching slot wins.
                    if (selectedCard.cardFace.cardData.uniqueID == deckStill.cardFace.cardData.uniqueID)
                    {
                        cardStill.SetText(LocalizationManager.GetValue("MSG_GENERAL_EDITING"), 1);
                        break;
                    }

                    if (selectedCard.cardFace.cardData.nCardBaseId == deckStill.cardFace.cardData.nCardBaseId)
                    {
                        cardStill.SetText(LocalizationManager.GetValue("MSG_GENERAL_BUSHO_SAME"), 1);
                        break;
                    }
                }
            }
            selectedCard = null;
            cardListEdit.ShowRelation(null);
            deck.ShowRelation(null);
        }
        DoDeckMove();
    }

    /// <summary>
    /// Acts only once both a deck slot and a list card are selected, and always clears both
    /// selections afterwards.
    /// </summary>
    public void DoDeckMove()
    {
        if (selectedDeckCard != null && selectedCard != null)
        {
            selectedCard.status.SetActive(false);
            // A leader's slot cannot be replaced; in that case both selections are simply dropped.
            if (selectedDeckCard.unitData == null || !selectedDeckCard.unitData.isLeader)
            {
                for (int i = 0; i < 5; i++)
                {
                    // The slot is found by comparing slotToCardMap with the number read from the
                    // deck card's name by SplitNameInt. The list is updated only if AddToDeck
                    // reports success.
                    if (deck.slotToCardMap[i] == selectedDeckCard.name.SplitNameInt(1, '_'))
                    {
                        if (deck.AddToDeck(selectedCard.unitData, i))
                        {
                            cardListEdit.AddCardToDeck(selectedCard.unitData);
                        }
                    }
                }
            }
            else
            {
                selectedCard.status.SetActive(false);
            }
            selectedDeckCard.status.SetActive(false);
            selectedDeckCard = null;
            selectedDeckSlot = -1;
            selectedCard = null;
            cardListEdit.ShowRelation(null);
            deck.ShowRelation(null);
        }
    }

    /// <summary>
    /// Removes the selected slot's unit if there is one and clears the slot selection. Relation
    /// highlights are not reset here.
    /// </summary>
    public void RemoveSelected()
    {
        if (selectedDeckCard != null)
        {
            if (selectedDeckCard.unitData != null)
            {
                deck.RemoveFromDeck(selectedDeckCard.unitData);
            }
            selectedDeckCard.status.SetActive(false);
            selectedDeckCard = null;
            selectedDeckSlot = -1;
        }
    }

    /// <summary>
    /// Builds a one-on-one Battle for singleBattle without opening the window. Only slot 0 of each
    /// side is used.
    /// </summary>
    public static Battle initSingleBattle(ShrineUnitInterface activeShrineUnit, ShrineUnitInterface targetShrineUnit, int bf)
    {
        CationBattleReplayController.singleReplayQuick = false;
        Battle battle = new Battle();
        battle.activeIsPlayer = activeShrineUnit.shrineUnitData.isFriendly;
        battle.playerUnit = activeShrineUnit.shrineUnitData.isFriendly ? activeShrineUnit : targetShrineUnit;
        battle.enemyUnit = activeShrineUnit.shrineUnitData.isFriendly ? targetShrineUnit : activeShrineUnit;
        battle.bf = bf;
        battle.bt = 1;// single

        // A negative global weather means none is set yet. A random one is chosen and stored so
        // later battles reuse it.
        if (ShrineBattle.Instance.nWeather < 0)
        {
            battle.wt = GameMath.rand(0u, 2u);
            ShrineBattle.Instance.nWeather = battle.wt;
        }
        else
        {
            battle.wt = ShrineBattle.Instance.nWeather;
        }

        battle.pu_id[0] = battle.playerUnit.shrineUnitData.id;
        battle.pu_type[0] = (int)battle.playerUnit.shrineUnitData.unitType;
        battle.pu_hp[0] = battle.playerUnit.shrineUnitData.nHp;
        battle.pu_mHp[0] = battle.playerUnit.shrineUnitData.nMaxHp;
        battle.eu_id[0] = battle.enemyUnit.shrineUnitData.id;
        battle.eu_type[0] = (int)battle.enemyUnit.shrineUnitData.unitType;
        battle.eu_hp[0] = battle.enemyUnit.shrineUnitData.nHp;
        battle.eu_mHp[0] = battle.enemyUnit.shrineUnitData.nMaxHp;

        // Enemy slots 1 and up are zeroed so only slot 0 fights.
        for (int i = 1; i < battle.eu_id.Length; i++)
        {
            battle.eu_id[i] = 0;
            battle.eu_type[i] = 0;
            battle.eu_hp[i] = 0;
            battle.eu_mHp[i] = 0;
        }

        if (ClientSettingData.Instance.isBattleReplayShow)
        {
            // Centres the map between the two tiles: tiles at (2,0,0) and (4,2,0) give midpoint
            // (3,1,0) and camera position (-3,-1,1).
            Vector3 cameraPosition = Vector3.forward - ((ShrineBattle.Instance.getTile(activeShrineUnit.shrineUnitData.tileId).localPosition + ShrineBattle.Instance.getTile(targetShrineUnit.shrineUnitData.tileId).localPosition) / 2);
            ShrineBattle.Instance.MoveShrineBattleMap(cameraPosition);
        }
        return battle;
    }

    /// <summary>
    /// Ends the turn after a single battle. The player unit is always marked finished; the enemy
    /// unit only when the enemy started the fight. When the player started it, the turn end button
    /// is enabled again.
    /// </summary>
    private static void EndSingleBattle(Battle battle)
    {
        CationBattleReplayController.replayingBattle = false;
        battle.playerUnit.setUnitActionFinish(true);
        if (!battle.activeIsPlayer)
        {
            battle.enemyUnit.setUnitActionFinish(true);
        }
        else
        {
            ShrineBattle.Instance.playerTurnEndButton.GetComponent<KTUIButton>().disable = false;
        }

        ShrineBattle.Instance.unsetActiveShrineUnit();
    }

    /// <summary>
    /// Run as a coroutine after initSingleBattle. Turn ending is blocked and the active unit is
    /// marked unfinished until EndSingleBattle runs on each exit path.
    /// </summary>
    public static IEnumerator singleBattle(Battle battle)
    {
        ShrineBattle.Instance.isPopUpOpen = true;
        ShrineBattle.Instance.playerTurnEndButton.GetComponent<KTUIButton>().disable = true;
        CationBattleReplayController.replayingBattle = true;
        // Tile ids are captured first because dead units get tileId 0 below, yet both ids are
        // still needed to turn the units toward each other.
        int pTileId = battle.playerUnit.shrineUnitData.tileId;
        int eTileId = battle.enemyUnit.shrineUnitData.tileId;

        if (battle.activeIsPlayer)
        {
            battle.playerUnit.setUnitActionFinish(false);
        }
        else
        {
            battle.enemyUnit.setUnitActionFinish(false);
        }

        AsyncProcess asyncProcess = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_GetShrineBattleResultData, NetworkRecieveData_GetShrineBattleResultData>(new NetworkSendData_GetShrineBattleResultData(battle)));
        // No fade or progress display, so the map stays visible during the request.
        asyncProcess.m_isFade = false;
        asyncProcess.m_isShowProgress = false;
        yield return asyncProcess.WaitEnd();

        if (asyncProcess.isSuccess)
        {
            var data = asyncProcess.GetResult(0) as AsyncProcess_ResultData_Network<NetworkRecieveData_GetShrineBattleResultData>;

            CationBattleReplayFactory.latestHeader = new CationBattleReplayFactory.Header();
            CationBattleReplayFactory.latestHeader.reportID = data.recieveData.rep.id;
            CationBattleReplayFactory.latestHeader.reportData.RecieveData(data.recieveData.rep);
            CationBattleReplayFactory.latestHeader.dateString = data.recieveData.rep.dt.Replace('/', '-');
            CationBattleReplayFactory.dl = data.recieveData.dl;

            var dataDownload = new CationBattleReplayFactory.DownloadResult();
            // The replay has to be downloaded and added locally before it can play. A failed
            // download or a failed Add shows an error, clears the popup flag and ends the battle
            // early.
            yield return CationBattleReplayFactory.Download(CationBattleReplayFactory.latestHeader.reportID, CationBattleReplayFactory.latestHeader.dateString, dataDownload);
            if (dataDownload.data != null)
            {
                string s = Encoding.UTF8.GetString(dataDownload.data);
                Debug.Log(s);
                CationBattleReplayFactory.InitReplayData(s);
                uint nDataIndex;
                if (!CationBattleReplayFactory.Add(CationBattleReplayFactory.latestHeader, out nDataIndex))
                {
                    KTUIRoot.HideProcessing();
                    Debug.Log(string.Format("rid: {0}, dt:{1}, dataIndex:{2}", CationBattleReplayFactory.latestHeader.reportID, CationBattleReplayFactory.latestHeader.dateString, nDataIndex));
                    KTUIRoot.Message("コピー先のデータに空きがありません。\nコピー先に空きを作ってから実行してください。".Localize(), null, null, SE_ID.ButtonError);
                    ShrineBattle.Instance.isPopUpOpen = false;
                    EndSingleBattle(battle);
                    yield break;
                }
            }
            else
            {
                KTUIRoot.HideProcessing();
                KTUIRoot.Message("コピー元のデータの読み込みに失敗しました。".Localize(), null, null, SE_ID.ButtonError);
                ShrineBattle.Instance.isPopUpOpen = false;
                EndSingleBattle(battle);
                yield break;
            }

            int dropChanceCount = 0;
            List<uint> dropBossNpcId = new List<uint>();

            // Same du layout as the group fight: player 0-4, friend 5, enemy 6-11.
            for (int i = 0; i < 6; i++)
            {
                if (i < 5)
                {
                    ShrineBattleData.Instance.playerUnitData[i].RecieveData(data.recieveData.du[i]);
                }
                else if (!GameData.Instance.playerData.isInTutorialDungeon())
                {
                    ShrineBattleData.Instance.friendUnitData.RecieveData(data.recieveData.du[i]);
                }

                ShrineBattleData.Instance.enemyUnitData[i].RecieveData(data.recieveData.du[i + 6]);
            }

            battle.playerUnit.UpdateHp(data.recieveData.pu_ed_hp[0]);
            // A dead unit leaves its tile now, but setUnitDead waits until after the replay so the
            // unit still appears in it.
            if (battle.playerUnit.shrineUnitData.nHp <= 0)
            {
                ShrineBattle.Instance.getTile(battle.playerUnit.shrineUnitData.tileId).unit = null;
                battle.playerUnit.shrineUnitData.tileId = 0;
            }

            battle.enemyUnit.UpdateHp(data.recieveData.eu_ed_hp[0]);
            if (battle.enemyUnit.shrineUnitData.nHp <= 0)
            {
                ShrineBattle.Instance.getTile(battle.enemyUnit.shrineUnitData.tileId).unit = null;
                battle.enemyUnit.shrineUnitData.tileId = 0;
                if (battle.enemyUnit.shrineUnitData.bossId > 0)
                {
                    dropBossNpcId.Add((uint)((ShrineUnitNpc)battle.enemyUnit).shrineNpcId);
                    ShrineBattle.Instance.nEnemyDefeated++;
                }
                else
                {
                    dropChanceCount++;
                    ShrineBattle.Instance.nEnemyDefeated++;
                }
            }

            // Each unit is turned to face the other using the tile ids captured before the
            // request.
            battle.playerUnit.dumCon.ChangeDumAnimation(AnimeController.AnimeEnum.STD, ShrineBattle.Instance.getDir(pTileId, eTileId));
            battle.enemyUnit.dumCon.ChangeDumAnimation(AnimeController.AnimeEnum.STD, ShrineBattle.Instance.getDir(eTileId, pTileId));

            CationBattleReplayFactory.sbPFace = battle.playerUnit.faceCon;
            CationBattleReplayFactory.sbEFace = battle.enemyUnit.faceCon;

            // A one-second pause, then waits on whatever atkLoadStill and defLoadStill hold.
            yield return new WaitForSeconds(1f);

            yield return ShrineBattle.Instance.atkLoadStill;
            yield return ShrineBattle.Instance.defLoadStill;

            // When replays are turned off the replay is skipped; otherwise the skip button is
            // enabled only while it plays.
            if (!ClientSettingData.Instance.isBattleReplayShow)
            {
                CationBattleReplayController.SkipReplaySingleBattle();
            }
            else
            {
                ShrineBattle.Instance.singleFightSkip.disable = false;
            }

            yield return CationBattleReplayController.ReplaySingleBattle(battle.playerUnit.dumCon, battle.enemyUnit.dumCon, ShrineBattle.Instance);
            ShrineBattle.Instance.singleFightSkip.disable = true;

            // The replay faces are reset and released so the next single battle starts without
            // them.
            CationBattleReplayFactory.sbPFace.reset(false);
            CationBattleReplayFactory.sbEFace.reset(false);
            CationBattleReplayFactory.sbPFace = null;
            CationBattleReplayFactory.sbEFace = null;

            // One extra second is given before a dead unit is removed.
            if (battle.playerUnit.shrineUnitData.isDead || battle.enemyUnit.shrineUnitData.isDead)
            {
                yield return new WaitForSeconds(1f);
            }
            if (battle.playerUnit.shrineUnitData.isDead)
            {
                battle.playerUnit.setUnitDead();
            }
            else
            {
                battle.playerUnit.dumCon.reset(true);
            }
            if (battle.enemyUnit.shrineUnitData.isDead)
            {
                battle.enemyUnit.setUnitDead();
            }
            else
            {
                battle.enemyUnit.dumCon.reset(true);
            }

            BattleResult bResult = Instantiate(ShrineBattle.Instance.masterBattleResult);
            // Waits one frame after creating the result window before calling init on it.
            yield return null;
            ShrineBattle.Instance.newestDrops = data.recieveData.dl;
            Debug.Log("BattleResult from singleBattle");
            // The result code comes from the replay data loaded above; the window is awaited until
            // it is destroyed.
            bResult.init((int)CationBattleReplayFactory.cbrd.result, data.recieveData.dl.Length);
            yield return new WaitWhile(() => bResult != null);
            // Moves the camera back to its default position after the result window closes.
            ShrineBattle.Instance.MoveShrineBattleMap(Vector3.forward);

            DropListData[] dl = data.recieveData.dl;
            // When there are drops, the drop sequence plays and each drop is added to the shrine
            // drop list.
            if (dl.Length > 0)
            {
                Debug.Log("PlayDropSequence from singleBattle");
                ShrineBattle.Instance.PlayDropSequence();
                List<KeyValuePair<string, int>> dropRewards = new List<KeyValuePair<string, int>>();
                foreach (DropListData dropListData in dl)
                {
                    dropRewards.Add(new KeyValuePair<string, int>(dropListData.dt.ToString() + "_" + dropListData.di.ToString(), dropListData.nm));
                    ShrineBattleData.Instance.dropList.Add(dropListData);
                }
            }

            ShrineBattle.Instance.isPopUpOpen = false;
        }
        else
        {
            CationGameController.Instance.SceneReply_Error_GotoTitle(asyncProcess.m_nErrorCode);
        }

        // Runs after success and after a network failure, so the turn is always finished; the
        // early error exits call it themselves.
        EndSingleBattle(battle);
    }
}
