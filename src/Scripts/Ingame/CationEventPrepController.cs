/*
 * Drives the preparation screen shown before a shrine battle. On awake it reads the chosen request
 * detail and event id, and on start it sets up the friend card, the deck list and the daimyo
 * banner. Button presses either go to other scenes or begin the start flow. Starting runs
 * confirmStartEvent as a coroutine, which checks rice, may play a pre-request talk, writes
 * battle-state keys to PlayerPrefs, then calls proceedAndUpdateFood to send the stage request and
 * fill ShrineBattleData. The shared success field, set from the server reply, decides whether the
 * scene moves on to battle. Before the tutorial is complete, OnStart forces fixed ids and sends a
 * tutorial progress request alongside.
 */
using System;
using UnityEngine;
using System.Collections;
using DG.Tweening;
using System.Collections.Generic;

//////////////////////////////////////////////////////////////////////////
public class CationEventPrepController : SceneMainBase
{
    public ShrineStartConfirmController masterStartCon = null;
    public ShopFoodRecoverDialogController masterShopFoodRecoverDialog = null;
    public ShrineRequestDetailController masterRequestDetail = null;
    public TMPro.TMP_Text mapPointName = null;
    public TalkController masterTalk = null;

    private TalkController talk = null;

    //----------------------------------------------------------
    public KTUIButton startButton = null;
    public KTUIButton detail = null;

    //----------------------------------------------------------
    public PrepDeckList playerDeck = null;
    [HideInInspector]
    public byte deckId = 0;
    public DaimyoBannerController daimyoBannerCon = null;
    public CardFace friendFace = null;

    public GameObject tutorialStartEventButtonChild;
    //----------------------------------------------------------
    private int eventId = 0;
    private int dungeonId = 0;

    /// <summary>
    /// Success code from the stage reply; it stays 0 until proceedAndUpdateFood gets a successful
    /// reply, and confirmStartEvent moves to battle only when it is above 0.
    /// </summary>
    private byte success = 0;

    //----------------------------------------------------------
    public void OnPushButton(string name)
    {
        
            if (name == "Back")
            {
                CationGameController.Instance.SceneReply_ShrineFriendSelect();
            }
            else if (name == "Help")
            {
                WebViewWindow.Open(LocalizationManager.GetValue("MSG_GENERAL_HOW_TO_PLAY"), WebAddress.getHelpUrl(WebAddress.HelpPages.Prep), null);
            }
            else if (name.CompareTo("StartEventButton") == 0)
            {
                PlayerPrefs.SetInt(PPKey.mdid.ToString(), deckId);
                // Disabling the button before the coroutine starts blocks repeated presses; the
                // rice check and the network error path turn it back on.
                startButton.disable = true;
                startEvent(eventId, dungeonId);
            }
            else if (name.CompareTo("ToManageDeck") == 0)
            {
                // Deck management is locked until the tutorial is complete, so the press does
                // nothing before then.
                if (GameData.Instance.playerData.isTutorialComplete())
                {
                    // The same three writes appear in the FormationChange and JointSkillChange
                    // branches (ps set to 13, the previous scene and the current deck), so deck
                    // management can come back here with this deck selected; those two branches
                    // also store which tab to open under mdt.
                    PlayerPrefs.SetInt(PPKey.ps.ToString(), 13);
                    GameWorkData.Instance.prevScene = CationGameController.GameScene.EventPrep;
                    PlayerPrefs.SetInt(PPKey.mdid.ToString(), deckId);
                    CationGameController.Instance.SceneReply_ManageDeck();
                }
            }
            else if (name == "Detail")
            {
                var controller = GameObject.Instantiate(masterRequestDetail);
                controller.Init(dungeonId);
            }
            else if (name == "FormationChange")
            {
                if (GameData.Instance.playerData.isTutorialComplete())
                {
                    PlayerPrefs.SetInt(PPKey.ps.ToString(), 13);
                    GameWorkData.Instance.prevScene = CationGameController.GameScene.EventPrep;
                    PlayerPrefs.SetInt(PPKey.mdid.ToString(), deckId);
                    PlayerPrefs.SetString(PPKey.mdt.ToString(), "FormationTab");
                    CationGameController.Instance.SceneReply_ManageDeck();
                }

            }
            else if (name == "JointSkillChange")
            {
                if (GameData.Instance.playerData.isTutorialComplete())
                {
                    PlayerPrefs.SetInt(PPKey.ps.ToString(), 13);
                    GameWorkData.Instance.prevScene = CationGameController.GameScene.EventPrep;
                    PlayerPrefs.SetInt(PPKey.mdid.ToString(), deckId);
                    PlayerPrefs.SetString(PPKey.mdt.ToString(), "JointSkillTab");
                    CationGameController.Instance.SceneReply_ManageDeck();
                }
            }
    }

    public void startEvent(int eventId, int difficultyId)
    {
        StartCoroutine(confirmStartEvent(eventId, difficultyId));
    }

    private IEnumerator confirmStartEvent(int eventId, int difficultyId)
    {
        
            // The while only ever acts as a single check, because the body always ends in yield
            // break. When food is below the request's rice_start, the player is asked whether to
            // recover rice, and on yes a recover dialog opens. Either way the start is cancelled
            // and the button is re-enabled, so the player has to press start again.
            while (GameData.Instance.playerData.nFood < ConstData.Instance.requestDetailData[dungeonId].rice_start)
            {
                KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();
                string messageTitle = LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_DIALOGHEADER_RICE_LACKING");
                string messageBody = LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_DIALOGBODY_RICE_LACKING");

                yield return StartCoroutine(yesNo.YesNo(messageTitle, messageBody, null));

                if (yesNo.isYes)
                {
                    yield return new WaitForSeconds(0.5f);
                    var shopFoodRecoverDialog = Instantiate(masterShopFoodRecoverDialog);

                    // Unity's equality operator treats a destroyed object as null, so this waits
                    // until the recover dialog has been destroyed.
                    yield return new WaitWhile(() => shopFoodRecoverDialog != null);
                }

                startButton.disable = false;
                yield break;
            }

            // The pre-request talk plays only for a player past the tutorial whose request is not
            // cleared yet; the talk is looked up by the detail entry's request_id and before_talk.
            if (GameData.Instance.playerData.isTutorialComplete()
                && !GameData.Instance.playerRequestData.isRequestCleared(dungeonId))
            {
                ConstTalkRequestData[] talkRequestData = ConstTalkRequestData.getTalkRequestDataByRequestDetailIdSetId(ConstData.Instance.requestDetailData[dungeonId].request_id, ConstData.Instance.requestDetailData[dungeonId].before_talk);
                if (talkRequestData != null && talkRequestData.Length > 0)
                {
                    this.talk = Instantiate(masterTalk);

                    StartCoroutine(talk.showDialog(talkRequestData));

                    // The talk runs in its own coroutine, so this waits on its isEnd flag before
                    // the start goes on.
                    yield return new WaitWhile(() => !talk.isEnd);
                }
            }

            KTUIYesNo.Blocked yesno = new KTUIYesNo.Blocked();

            // Battle-progress keys are reset before the server call: deck did, csn 1, cds 0, cdd
            // empty and csp 0. They stay written even if the request later fails.
            PlayerPrefs.SetInt(PPKey.did.ToString(), deckId);
            PlayerPrefs.SetInt(PPKey.csn.ToString(), 1);
            PlayerPrefs.SetInt(PPKey.cds.ToString(), 0);
            PlayerPrefs.SetString(PPKey.cdd.ToString(), string.Empty);
            PlayerPrefs.SetInt(PPKey.csp.ToString(), 0);

            yield return StartCoroutine(proceedAndUpdateFood());

            // A failed request has already sent the player to the title; a reply with sc 0 leaves
            // the scene where it is.
            if (success > 0)
            {
                CationGameController.Instance.SceneReply_GoShrineBattle();
            }
        
    }

    /// <summary>
    /// Checks the chosen deck's five slots. The start button is enabled only when at least two
    /// slots hold a card (unique id above 0) and the slot numbered by ldr, which is 1-based, holds
    /// one. Example: cards in slots 1 and 3 with ldr 3 give count 2 and a leader, so the button is
    /// enabled; with ldr 2, slot 2 is empty, so it is disabled. An ldr outside 1..5 leaves
    /// hasLeader true.
    /// </summary>
    public void OnChangeDeck(int did)
    {
        this.deckId = (byte)did;
        int count = 0;
        bool hasLeader = true;

        for (int i = 1; i <= 5; i++)
        {
            if (i == GameData.Instance.deckData[did].ldr
                && GameData.Instance.deckData[did].GetCardUniqueID(i - 1) <= 0)
            {
                hasLeader = false;
            }

            if (GameData.Instance.deckData[did].GetCardUniqueID(i - 1) > 0)
            {
                count++;
            }
        }

        startButton.disable = ((count < 2) || !hasLeader);

        playerDeck.OnChangeDeck(did);
    }
    protected override void OnAwake()
    {
        base.OnAwake();

        // OnStart replaces both values with fixed ones while the tutorial is incomplete.
        eventId = PlayerPrefs.GetInt(PPKey.eid.ToString());
        dungeonId = GameWorkData.Instance.chosenRequestDetailId;
    }
    protected override void OnStart()
    {
        base.OnStart();

        SoundManager.Instance.PlayBGM(BGM_PACK_ID.G_09);

        // During the tutorial, a blocking object is created and the start button's tutorial child
        // is shown.
        if (!GameData.Instance.playerData.isTutorialComplete())
        {
            GameObject tutorialBlock = GameObject.Instantiate(KTUIRoot.Instance.tutorialBlockObject);
            tutorialStartEventButtonChild.SetActive(true);
        }

        if (GameData.Instance.playerData.isTutorialComplete())
        {
            // The friend card comes from the helpers array at the index saved under fid, and it is
            // shown at full health.
            friendFace.SetCardFace(HelperFactory.helpers[PlayerPrefs.GetInt(PPKey.fid.ToString())].cardData);
            friendFace.UpdateHealth((int)friendFace.cardData.nMaxHp, (int)friendFace.cardData.nMaxHp);

            ConstRequestData request = ConstData.Instance.requestData[
                ConstData.Instance.requestDetailData[GameWorkData.Instance.chosenRequestDetailId].request_id
            ];

            // Each of the friend's three skill slots is checked against each of the three killer
            // entries, and every match adds that entry's rate / 100. Example: one skill matching a
            // rate-50 entry and another matching a rate-20 entry give a bonus of 0.7.
            if (request.hasKillerSkill())
            {
                float bonus = 0;
                for (int j = 0; j < 3; j++)
                {
                    for (int k = 0; k < 3; k++)
                    {
                        if (friendFace.cardData.nSkillIndex[j] > 0 &&
                            ConstData.Instance.skillData[friendFace.cardData.nSkillIndex[j]].nSkillBaseId == request.getKillerSkillId(k))
                            bonus += request.getKillerSkillRate(k) / 100.0f;
                    }
                }

                friendFace.UpdateKoukenBonus(bonus);
            }
        }
        else
        {
            // The fixed tutorial ids are written back to GameWorkData and PlayerPrefs, so code
            // that reads them later sees the same request.
            dungeonId = 31;
            eventId = 7;
            GameWorkData.Instance.chosenRequestDetailId = dungeonId;
            PlayerPrefs.SetInt(PPKey.eid.ToString(), eventId);
        }

        playerDeck.Init(GameData.Instance.deckData, friendFace.cardData);

        // The id is padded to three digits, so request detail 31 reads the key
        // MSG_DAIMYO_REQUEST_031.
        mapPointName.text = LocalizationManager.instance.GetLocalizedValue(
        "MSG_DAIMYO_REQUEST_" + dungeonId.ToString("D3"));

        if (GameWorkData.Instance.isDaimyo)
        {
            daimyoBannerCon.Init(dungeonId, false);
        }
        else
        {
            daimyoBannerCon.gameObject.SetActive(false);
        }
        if (!GameData.Instance.playerData.isTutorialComplete())
        {
            // The tutorial progress request runs alongside the rest of start-up; if it fails, the
            // player is sent to the title.
            StartCoroutine(incrementTutorialProgress());
        }

        StartCoroutine(AfterStart());

    }

    /// <summary>
    /// Paging waits one frame, so it runs after the deck list was set up by Init in the same
    /// OnStart; it goes to the deck saved under mdid.
    /// </summary>
    IEnumerator AfterStart()
    {
        yield return null;

        playerDeck.horizontalScrollSnap.ChangePage(PlayerPrefs.GetInt(PPKey.mdid.ToString()));
    }

    // 通信部分
    public IEnumerator proceedAndUpdateFood()
    {
        // During the tutorial both values stay 0, so no helper is sent with the request.
        uint helperID = 0;
        byte isNpc = 0;

        if (GameData.Instance.playerData.isTutorialComplete())
        {
            helperID = HelperFactory.helpers[PlayerPrefs.GetInt(PPKey.fid.ToString())].cardData.uniqueID;
            //Is the helper an NPC?
            isNpc = (HelperFactory.helpers[PlayerPrefs.GetInt(PPKey.fid.ToString())].helperNpcDataId > 0) ? (byte)1 : (byte)0;
        }

        AsyncProcess proceedShrine = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_ProceedShrineStage, NetworkRecieveData_ProceedShrineStage>(new NetworkSendData_ProceedShrineStage(dungeonId, helperID, isNpc, (byte)(deckId + 1))));
        yield return proceedShrine.WaitEnd();


        // On failure the error handler takes over and the start button is turned back on.
        if (!proceedShrine.isSuccess)
        {
            CationGameController.Instance.SceneReply_Error_GotoTitle(proceedShrine.m_nErrorCode);
            startButton.disable = false;
        }
        else
        {
            AsyncProcess_ResultData_Network<NetworkRecieveData_ProceedShrineStage> airdNetProceedShrine = proceedShrine.GetResult(0) as AsyncProcess_ResultData_Network<NetworkRecieveData_ProceedShrineStage>;

            GameData.Instance.RecieveData(airdNetProceedShrine.recieveData.gd);
            success = airdNetProceedShrine.recieveData.sc;

            ShrineBattleData.ReleaseInstance();
            ShrineBattleData.Instance.RecieveData(airdNetProceedShrine.recieveData.ds);

            // Unit entries in du are laid out by index: 0–4 are player units, 5 is the friend
            // (read only after the tutorial), and 6–11 are enemies read at a_data + 6. The reply
            // therefore needs at least 12 entries.
            for (int a_data = 0; a_data < 6; a_data++)
            {
                if (a_data < 5)
                {
                    ShrineBattleData.Instance.playerUnitData[a_data].RecieveData(airdNetProceedShrine.recieveData.du[a_data]);
                }
                else
                {
                    if (GameData.Instance.playerData.isTutorialComplete())
                    {
                        ShrineBattleData.Instance.friendUnitData.RecieveData(airdNetProceedShrine.recieveData.du[a_data]);
                    }
                }


                ShrineBattleData.Instance.enemyUnitData[a_data].RecieveData(airdNetProceedShrine.recieveData.du[a_data + 6]);
            }
        }
    }

    /// <summary>
    /// Sends the tutorial-clear request and, on success, merges the returned gd into GameData; on
    /// failure it sends the player to the title.
    /// </summary>
    public IEnumerator incrementTutorialProgress()
    {
        AsyncProcess async = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_ClearTutorialRequest, NetworkRecieveData_ClearTutorialRequest>(new NetworkSendData_ClearTutorialRequest()));
        yield return async.WaitEnd();

        if (!async.isSuccess)
        {
            CationGameController.Instance.SceneReply_Error_GotoTitle(async.m_nErrorCode);
        }
        else
        {
            AsyncProcess_ResultData_Network<NetworkRecieveData_ClearTutorialRequest> re = async.GetResult(0) as AsyncProcess_ResultData_Network<NetworkRecieveData_ClearTutorialRequest>;
            GameData.Instance.RecieveData(re.recieveData.gd);
        }
    }
}
//////////////////////////////////////////////////////////////////////////
