/*
 * Runs the card training screen: the player picks a target card and up to 20 materials (cards or
 * trainer units), pays a zeni cost, sends a training request and watches the result animation,
 * then may spend the gained points in a level-up request. The choices live in GameWorkData's
 * target id and two material id lists, so they survive the trips to the card selection scenes.
 * setTempData writes them out before leaving, refreshDetails rebuilds listTrainingMaterials and
 * the panels from them, and OnDestroyCalled decides which of them to clear. OnUpdate enables the
 * proceed button each frame. TrainingProceed holds its result sequence until the confirm dialog
 * opened by the "Proceed" button is gone.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using FTRuntime;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TrainingMain : SceneMainBase
{
    /// <summary>
    /// The card being trained. It stays null until GameWorkData holds a nonzero target id, and it
    /// gates both the proceed button and auto-selection.
    /// </summary>
    public CardData selectedCardData;
    /// <summary>
    /// Rebuilt from scratch on every refreshDetails call, with trainer entries first and then card
    /// entries.
    /// </summary>
    public List <TrainingMaterial> listTrainingMaterials;
    public GameObject              chooseTargetText;

    public CardCharaIcon       selectedCardStill;
    public MaterialCardController materialCardScript;
    public GameObject chooseMaterialText;

    /// <summary>
    /// Slot 0 parents the panel for the current state and slot 1 the result panel.
    /// </summary>
    public Transform[] trainingDetailsPos;

    public TrainingDetailController masterTrainingDetail;
    TrainingDetailController trainingDetailMain;
    TrainingDetailController trainingDetailResult;

    /// <summary>
    /// Needs at least five entries, because refreshDetails creates one level detail panel per slot
    /// for indices 0 to 4.
    /// </summary>
    public Transform[] propLevelDetailPos;

    public PropLevelDetailController masterPropLevelDetail;
    List <PropLevelDetailController> listPropLevelDetail;

    public KTUIButton proceedButton;
    public TMP_Text proceedCostText;
    public GameObject insufficientZeni;
    /// <summary>
    /// Computed in refreshDetails and compared against the player's zeni every frame in OnUpdate.
    /// </summary>
    int   proceedCost;

    public TrainingConfirmYesNo PrefabConfirmYesNo;

    /// <summary>
    /// TrainingProceed waits while this reference is non-null, so its result sequence only
    /// continues once the dialog object has been destroyed (Unity's null check).
    /// </summary>
    TrainingConfirmYesNo confirmYesNo;
    public GameObject PrefabTrainingAutoSelectFilter;

    public KTUIButton     btnAutoSelectOption;
    public KTUIButton     btnAutoSelectConfirm;

    public CanvasGroup fadeOutGroup;
    public CanvasGroup fadeInGroup;

    public GameObject      reappearMat;
    /// <summary>
    /// Set by the "Reappearers" button; it cuts short both the material reappear loop and the
    /// per-material push animation loop.
    /// </summary>
    bool reappearSkip;

    public List <SwfClipController> listReappearMat;

    public TrainingResultSwfController resultSwf;

    /// <summary>
    /// Set when training starts. From then on it blocks Proceed and the selection buttons, and it
    /// makes Back reload this scene instead of returning to the card menu.
    /// </summary>
    bool                               resultShowed;

    public TMP_Text                    distributePointValue;

    bool                               isTutorialSelectMaterial;

    /// <summary>
    /// The target card as it stands after the server has applied the training; used by the skill
    /// chart, the level-up dialog and the level-up request.
    /// </summary>
    CardData cardResult;

    public GameObject toLevelUp;
    public KTUIButton    levelUpDecide;
    public TrainingLevelUpYesNo masterTrainingLevelUpYesNo;

    public SkillDetailListController masterSkillDetailList;
    public SkillChartController      masterSkillChart;
    SkillChartController             skillChart;


    protected override void OnAwake()
    {
        base.OnAwake();

    }
    
    // Use this for initialization
    protected override void OnStart ()
    {
        base.OnStart();

        // Starts disabled; OnUpdate re-enables it once a target, at least one material and enough
        // zeni are present.
        proceedButton.disable = true;

        refreshDetails();

        // Until the player has seen this screen once, a tutorial blocking object is spawned on top
        // of it.
        if (!GameData.Instance.playerData.hasFinishFirstView(TutorialFirstView.TRAINING_MAIN))
        {
            UnityEngine.Object.Instantiate<GameObject>(KTUIRoot.Instance.tutorialBlockObject);
        }
        
    }

    /// <summary>
    /// Syncs the screen with GameWorkData: resolves the target card, turns the stored material ids
    /// into TrainingMaterial entries, lazily creates the detail panels and recomputes the cost.
    /// </summary>
    void refreshDetails()
    {
        if (GameWorkData.Instance != null)
        {
            // An id of 0 means no target has been chosen; selectedCardData then keeps its current
            // value, which is null on a fresh scene.
            if (GameWorkData.Instance.targetCardUniqueId != 0)
            {
                selectedCardData           =  GameData.Instance.cardData.GetCardFromUniqueID(GameWorkData.Instance.targetCardUniqueId);
                selectedCardStill.faceID   = selectedCardData.nImageId;
                chooseTargetText.SetActive(false);
            }

            listTrainingMaterials = new List<TrainingMaterial>();
            // Missing lists are created empty so the Count checks below cannot hit null.
            if (GameWorkData.Instance.listTrainingMaterialCardUniqueId == null)
            {
                GameWorkData.Instance.listTrainingMaterialCardUniqueId = new List<uint>();
            }

            if (GameWorkData.Instance.listTrainingMaterialTrainerId == null)
            {
                GameWorkData.Instance.listTrainingMaterialTrainerId = new List<int>();
            }

            if ((GameWorkData.Instance.listTrainingMaterialCardUniqueId.Count >0)||
                (GameWorkData.Instance.listTrainingMaterialTrainerId.Count>0))
            {
                for (int i = 0; i < GameWorkData.Instance.listTrainingMaterialTrainerId.Count; i++)
                {
                    listTrainingMaterials.Add(new TrainingMaterial(GameWorkData.Instance.listTrainingMaterialTrainerId[i],RewardTypeEnum.TRAINER));
                }

                // i only advances when a card is kept. A removal shifts the next id into index i.
                // Example: ids [A, B, C] with B protected: i=0 keeps A, i=1 removes B leaving [A,
                // C], i=1 again keeps C.
                for (int i = 0; i < GameWorkData.Instance.listTrainingMaterialCardUniqueId.Count;)
                {
                    CardData card = GameData.Instance.cardData.GetCardFromUniqueID(GameWorkData.Instance.listTrainingMaterialCardUniqueId[i]);

                    // プロテクトされたカードは素材から外す
                    if (!card.isProtect)
                    {
                        listTrainingMaterials.Add(new TrainingMaterial(card));
                        i++;
                    }
                    else
                    {
                        GameWorkData.Instance.listTrainingMaterialCardUniqueId.Remove(GameWorkData.Instance.listTrainingMaterialCardUniqueId[i]);
                    }
                }

                chooseMaterialText.SetActive(false);
                // The 20 passed here matches the 20-material upper bound enforced in
                // TrainingProceed.
                materialCardScript.updateMaterialCardList(listTrainingMaterials, 20);
            }
            else
            {
                chooseMaterialText.SetActive(true);
                materialCardScript.updateMaterialCardList(null, 20);
            }

            if (trainingDetailMain == null)
            {
                // Panels are created once per scene instance, parented to their slot and centred
                // with a zero local position.
                trainingDetailMain                     = Instantiate(masterTrainingDetail, trainingDetailsPos[0]);
                trainingDetailMain.transform.localPosition = Vector3.zero;
            }
            // Called on every refresh, so the main panel reflects the current materials; the card
            // may still be null here.
            trainingDetailMain.Init(selectedCardData, listTrainingMaterials);

            if (trainingDetailResult == null)
            {
                trainingDetailResult                     = Instantiate(masterTrainingDetail, trainingDetailsPos[1]);
                trainingDetailResult.transform.localPosition = Vector3.zero;
            }

            // The five level detail panels are also built only once. A KTUIButton and a TipButton
            // are added to each panel's first child.
            if (listPropLevelDetail == null || listPropLevelDetail.Count <= 0)
            {
                listPropLevelDetail = new List<PropLevelDetailController>();
                for (int i = 0; i < 5; i++)
                {
                    listPropLevelDetail.Add(Instantiate(masterPropLevelDetail, propLevelDetailPos[i]));
                    listPropLevelDetail[i].transform.localPosition = Vector3.zero;

                    var btnShowDesc = listPropLevelDetail[i].transform.GetChild(0).gameObject;
                    var ktBtnShowDesc = btnShowDesc.AddComponent<KTUIButton>();
                    ktBtnShowDesc.messageReciever = btnShowDesc;
                     
                    var tipButton = btnShowDesc.AddComponent<TipButton>();
                    // Panels 0 and 1 show their tip to the centre right and the rest to the bottom
                    // right; labels are numbered from 1, so i=0 uses MSG_GENERAL_TIPS_1.
                    tipButton.displayPos = (i < 2) ? KTUITips.TipDisplayPos.CenterRight : KTUITips.TipDisplayPos.BottomRight;
                    tipButton.tipLabel   = string.Format("MSG_GENERAL_TIPS_{0}", i + 1);
                }
            }

            // The cost depends only on the material list; the format adds thousands separators,
            // e.g. 12345 shows as "12,345".
            proceedCost                  = ConstTrainingCostData.GetCardDataLevelUpCost(listTrainingMaterials);
            proceedCostText.text         = proceedCost.ToString("#,##0");
        }
    }

    // Update is called once per frame
    protected override void OnUpdate()
    {
        base.OnUpdate();

        // All four conditions must hold on every frame. Any change to zeni, target or materials is
        // therefore picked up without explicit refresh calls.
        if (GameData.Instance.playerData.nZeni >= proceedCost             && selectedCardData != null &&
            listTrainingMaterials                                           != null                  &&
            listTrainingMaterials.Count                                       > 0)
        {
            proceedButton.disable = false;
        }
        else
        {
            proceedButton.disable = true;
        }


        // Shown independently of the button state; with no materials the cost is 0, so it only
        // appears when a real cost exceeds the player's zeni.
        insufficientZeni.SetActive(GameData.Instance.playerData.nZeni < proceedCost);
    }

    /// <summary>
    /// Public entry point that starts the training coroutine.
    /// </summary>
    public void ProceedTraining()
    {
        Debug.Log("ProceedTrainig");
        StartCoroutine(TrainingProceed());
    }

    /// <summary>
    /// Handles every button on the screen by name. Before the tutorial is complete, material slot
    /// buttons (prefix "card_") do nothing.
    /// </summary>
    public void OnPushButton(string name)
    {

        if (!GameData.Instance.playerData.isTutorialComplete())
        {

            if (name.StartsWith("card_"))
            {
                return;
            }

            if (isTutorialSelectMaterial && name == "TargetCard")
            {
                return;
            }
        }

        if (name == "Proceed")
        {
            if (resultShowed)
                return;

            // The dialog gets this object as its receiver; its reference is what TrainingProceed
            // later waits on.
            confirmYesNo                = Instantiate(PrefabConfirmYesNo);
            confirmYesNo.recieveObject = gameObject;
            confirmYesNo.Init();

        }
        else if (name == "SelectCardBase")
        {
            if (resultShowed)
                return;

            // The current choices are saved before switching scenes, so the selection scene and
            // the refreshDetails call on return see them.
            setTempData();
            GameWorkData.Instance.cardSelectMode = CardList.Mode.TrainingTarget;

            CationGameController.Instance.SceneReply_TrainingSelectTargetCard();
        }
        else if (name.StartsWith("card_"))
        {
            if (resultShowed)
                return;

            setTempData();

            GameWorkData.Instance.cardSelectMode = CardList.Mode.TrainingMaterial;
            CationGameController.Instance.SceneReply_TrainingSelectMaterialCard();
        }
        else if (name == "AutoSelectOption")
        {
            GameObject obj = Instantiate(PrefabTrainingAutoSelectFilter);
        }
        else if (name == "AutoSelectConfirm")
        {
            // During the tutorial the material list is replaced by every owned copy of the listed
            // card data ids that has never been trained. The trainer list is left as it was.
            if (!GameData.Instance.playerData.isTutorialComplete())
            {
                int[] tutorialAssencialCardDataIds = new int[] { 849, 50, 86, 203, 56 };

                GameWorkData.Instance.listTrainingMaterialCardUniqueId = new List<uint>(5);

                for (var i = 0; i < tutorialAssencialCardDataIds.Length; ++i)
                {
                    var nDataID = tutorialAssencialCardDataIds[i];
                    var MaterialCardList = GameData.Instance.cardData.GetCardListFromCardDataID(nDataID);

                    if (MaterialCardList != null)
                    {
                        foreach (var material in MaterialCardList)
                        {
                            if (material.nTotalTrainLevel == 0)
                            {
                                GameWorkData.Instance.listTrainingMaterialCardUniqueId.Add(material.uniqueID);
                            }
                        }
                    }
                }
            }
            else
            {
                autoSelectMaterialCards();
            }

            // Rebuilds the screen from the new material lists written above.
            refreshDetails();
        }
        else if (name == "AllClear")
        {
            // Clears materials only; the target card stays selected.
            GameWorkData.Instance.listTrainingMaterialCardUniqueId = new List<uint>();
            GameWorkData.Instance.listTrainingMaterialTrainerId    = new List<int>();
            refreshDetails();
        }
        else if (name == "LevelUpDecide")
        {
            StartCoroutine(ConfirmLevelUp());
        }
        else if (name == "Back")
        {
            // After a result has been shown, Back reloads this scene. OnDestroyCalled then keeps
            // the target unless its train level limit has reached 100.
            if (resultShowed)
            {
                CationGameController.Instance.ChangeScene(CationGameController.GameScene.TrainingMain, true);
                return;
            }

            CationGameController.Instance.SceneReply_CardMenu();
        }
        else if (name == "Help")
        {
            WebViewWindow.Open(LocalizationManager.GetValue("MSG_GENERAL_HOW_TO_PLAY"), WebAddress.getHelpUrl(WebAddress.HelpPages.TrainingMain));
        }
        else if (name == "Reappearers")
        {
            reappearSkip = true;
        }
        else if (name == "SkillChart")
        {
            // The chart is only available once a training result exists.
            if (cardResult != null)
            {
                skillChart = Instantiate(masterSkillChart);
                skillChart.Init(cardResult.cardData);
            }
        }
        else if (name == "AutoDistribute")
        {
            PropLevelDetailController.AutoDistribute();
        }
    }

    /// <summary>
    /// Fills GameWorkData's material lists by drawing random candidates until 20 draws, the pool,
    /// the zeni or the target's missing experience runs out. nTrainingAutoSelectFlag is read as
    /// bits: 64 adds trainers, 1, 2 and 4 exclude trained cards, cards with nDeed and cards with
    /// skills, and 8, 16 and 32 select ranks 1, 2 and 3.
    /// </summary>
    void autoSelectMaterialCards()
    {
        if (selectedCardData == null)
            return;

        //自動選択のカード候補
        List <TrainingMaterial> listTrainingMaterialCandidate = new List<TrainingMaterial>();

        var nAutoSelectFlag = ClientSettingData.Instance.nTrainingAutoSelectFlag;

        // トレーナーの取得
        if ((nAutoSelectFlag & 64) > 0)
        {
            // trainerData[id] is taken as the count of trainer id+1, and each unit becomes its own
            // candidate. For example, trainerData[0] == 3 adds three entries with id 1.
            for (int id = 0; id < 25; id++)
            {
                for (int i = 0; i < GameData.Instance.trainerData[id]; i++)
                {
                    listTrainingMaterialCandidate.Add(new TrainingMaterial(id + 1, RewardTypeEnum.TRAINER));
                }
            }
        }
        // カードリスト取得
        if (nAutoSelectFlag != 64)
        {
            foreach (var cd in GameData.Instance.cardData)
            {
                if (cd == null || !cd.isValid())
                    continue;
                //特訓対象は削除
                if (GameWorkData.Instance != null && GameWorkData.Instance.targetCardUniqueId == cd.uniqueID)
                    continue;
                //プロテクトされているものは削除
                if (cd.isProtect)
                    continue;
                //アクションフラグが付いているものは削除
                if (cd.isActionFlag)
                    continue;
                //クラフトしているものは削除
                if (cd.nStatus == 1)
                    continue;
                //ヘルパーは削除
                if (cd.uniqueID == GameData.Instance.playerData.uHelperId)
                    continue;
                // 特訓済みではないカード
                if ((nAutoSelectFlag & 1) > 0 && cd.nTotalTrainLevel > 0)
                    continue;
                //ミッションで使用可能なカード
                if ((nAutoSelectFlag & 2) > 0 && cd.nDeed > 0)
                    continue;
                //スキルを所持していないカード
                if ((nAutoSelectFlag & 4) > 0 && (cd.nSkillIndex[0] > 0 || cd.nSkillIndex[1] > 0 || cd.nSkillIndex[2] > 0))
                    continue;
                // レアリティ除外
                bool flag     = false;
                bool mainFlag = false;
                // When no rank bit is set, every rank passes. Otherwise the card must match one
                // selected rank. Example: flags 8|32 keep ranks 1 and 3 and drop rank 2.
                if ((nAutoSelectFlag & 8) > 0 || (nAutoSelectFlag & 16) > 0 || (nAutoSelectFlag & 32) > 0)
                    flag = true;

                //選択されたレアリティかどうかの判定
                if ((nAutoSelectFlag & 8) > 0 && cd.nRank == 1) mainFlag = true;
                if ((nAutoSelectFlag & 16) > 0 && cd.nRank == 2) mainFlag = true;
                if ((nAutoSelectFlag & 32) > 0 && cd.nRank == 3) mainFlag = true;

                if (flag && !mainFlag)
                {
                    continue;
                }
                listTrainingMaterialCandidate.Add(new TrainingMaterial(cd));
            }
        }

        List<uint> listTrainingMaterialCardUniqueId = new List<uint>();
        List<int>  listTrainingMaterialTrainerId    = new List<int>();

        int        usingZeni          = 0;
        // Experience still needed to reach cumulative level 100 for the card's rank.
        int        nTargetRemaingExp  = ConstTrainingExpData.getCulmulativeRequiredExp((CardRank)selectedCardData.nRank, 100) - selectedCardData.nExp;

        if (listTrainingMaterialCandidate.Count > 0)
        {
            // Each draw removes its candidate whether or not it was accepted, so a candidate
            // rejected for cost is never retried.
            for (int j = 0; j < 20; j++)
            {
                int index = GameMath.rand(listTrainingMaterialCandidate.Count);

                // トレーナー
                if (listTrainingMaterialCandidate[index].trainerDataId > 0)
                {
                    // 消費ゼニーが超えてないか
                    if (usingZeni + ConstTrainingCostData.GetCardDataLevelUpCost(listTrainingMaterialCandidate[index]) <= GameData.Instance.playerData.nZeni)
                    {
                        // 配置したら経験値が超えてしまうのか
                        if (nTargetRemaingExp > 0)
                        {
                            usingZeni         += ConstTrainingCostData.GetCardDataLevelUpCost(listTrainingMaterialCandidate[index]);
                            nTargetRemaingExp -= listTrainingMaterialCandidate[index].getExpGain(selectedCardData);
                            
                            listTrainingMaterialTrainerId.Add(listTrainingMaterialCandidate[index].trainerDataId);
                        }
                    }
                }

                // 特訓カード
                if (listTrainingMaterialCandidate[index].cardData != null)
                {
                    // 消費ゼニーが超えてないか
                    if (usingZeni + ConstTrainingCostData.GetCardDataLevelUpCost(listTrainingMaterialCandidate[index]) <= GameData.Instance.playerData.nZeni)
                    {
                        // 配置したら経験値が超えてしまうのか
                        if (nTargetRemaingExp > 0)
                        {
                            usingZeni         += ConstTrainingCostData.GetCardDataLevelUpCost(listTrainingMaterialCandidate[index]);
                            nTargetRemaingExp -= listTrainingMaterialCandidate[index].getExpGain(selectedCardData);
                            
                            listTrainingMaterialCardUniqueId.Add(listTrainingMaterialCandidate[index].cardData.uniqueID);
                        }
                    }
                }

                listTrainingMaterialCandidate.Remove(listTrainingMaterialCandidate[index]);
                if (listTrainingMaterialCandidate.Count <= 0)
                {
                    break;
                }

                if (nTargetRemaingExp <= 0)
                {
                    break;
                }
            }

        }

        // Both GameWorkData lists are replaced outright. Trainer ids are sorted ascending, while
        // card ids keep their draw order.
        GameWorkData.Instance.listTrainingMaterialCardUniqueId = listTrainingMaterialCardUniqueId;
        GameWorkData.Instance.listTrainingMaterialTrainerId    = listTrainingMaterialTrainerId;

        GameWorkData.Instance.listTrainingMaterialTrainerId.Sort();

    }

    /// <summary>
    /// Writes the on-screen selection back to GameWorkData. The material lists are only rewritten
    /// when the screen has materials; otherwise the stored lists stay as they were.
    /// </summary>
    void setTempData()
    {
        if (selectedCardData != null)
        {
            GameWorkData.Instance.targetCardUniqueId = selectedCardData.uniqueID;
        }

        if (listTrainingMaterials != null && listTrainingMaterials.Count > 0)
        {
            GameWorkData.Instance.listTrainingMaterialCardUniqueId = new List<uint>();
            GameWorkData.Instance.listTrainingMaterialTrainerId    = new List<int>();
            for (int i = 0; i < listTrainingMaterials.Count; i++)
            {
                if (listTrainingMaterials[i].cardData != null)
                {
                    GameWorkData.Instance.listTrainingMaterialCardUniqueId.Add(
                        listTrainingMaterials[i].cardData.uniqueID);
                }
                else if (listTrainingMaterials[i].trainerDataId > 0)
                {
                    GameWorkData.Instance.listTrainingMaterialTrainerId.Add(listTrainingMaterials[i].trainerDataId);
                }
            }
        }
    }

    /// <summary>
    /// Validates the materials, sends the training request and applies the returned data. It then
    /// plays the consume and result animations. If the train level limit did not change it reloads
    /// the scene, otherwise it opens the point distribution step.
    /// </summary>
    public IEnumerator TrainingProceed()
    {
        resultShowed = true;

        int         materialNum           = listTrainingMaterials.Count;
        uint targetCardId                 = selectedCardData.uniqueID;
        List<uint>  materialCards         = new List<uint>();
        List<int>   materialTrainers      = new List<int>();

        foreach (TrainingMaterial data in listTrainingMaterials)
        {
            CardData cardData = data.cardData;

            if (cardData != null)
            {
                materialCards.Add(cardData.uniqueID);
            }
            else if (data.trainerDataId > 0)
            {
                materialTrainers.Add(data.trainerDataId);
            }
        }

        // Requests go out only with 1 to 20 materials in total.
        if (materialCards.Count + materialTrainers.Count > 20 || materialCards.Count + materialTrainers.Count <= 0)
        {
            yield break;
        }

        // シーン背景のCommonMenu_Newを無効化して通信
        GameObject.Find("CommonMenu_New").SetActive(false);

        // Card uniqueIDs and trainer ids are sent as two separate arrays.
        NetworkSendData_CationTraining sendData = new NetworkSendData_CationTraining(targetCardId, materialCards.ToArray(), materialTrainers.ToArray());
        AsyncProcess asyncProcess = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_CationTraining, NetworkReceiveData_CationTraining>(sendData));

        yield return asyncProcess.WaitEnd();

        if (asyncProcess.isSuccess == true)
        {
            var data    = asyncProcess.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_CationTraining>;
            // Level limit and experience are read before the server data is applied, so the gain
            // can be computed afterwards.
            int nlevel  = selectedCardData.nTrainLevelLimit;
            int nExp = selectedCardData.nExp;

            GameData.Instance.RecieveData(data.recieveData.gd);
            cardResult = GameData.Instance.cardData.GetCardFromUniqueID(targetCardId);
            if (GameWorkData.Instance != null)
            {
                GameWorkData.Instance.cationTrainingWorkData               = new GameWorkData.CationTrainingWorkData();
                GameWorkData.Instance.cationTrainingWorkData.cardTraining  = selectedCardData;
                GameWorkData.Instance.cationTrainingWorkData.materialCard  = listTrainingMaterials.ToArray();

                GameWorkData.Instance.cationTrainingWorkData.result = GameWorkData.CationTrainingWorkData.Result.Success;
                // scT 2 maps to GreatSuccess, 3 to SuperGreatSuccess, and any other value stays
                // Success.
                if (data.recieveData.scT == 2)
                {
                    GameWorkData.Instance.cationTrainingWorkData.result =
                        GameWorkData.CationTrainingWorkData.Result.GreatSuccess;
                }
                else if (data.recieveData.scT == 3)
                {
                    GameWorkData.Instance.cationTrainingWorkData.result =
                        GameWorkData.CationTrainingWorkData.Result.SuperGreatSuccess;
                }

                GameWorkData.Instance.cationTrainingWorkData.nBeforeLevel  = nlevel;
                GameWorkData.Instance.cationTrainingWorkData.nExp          = cardResult.nExp - nExp;
                GameWorkData.Instance.cationTrainingWorkData.nAfterLevel   = cardResult.nTrainLevelLimit;
                GameWorkData.Instance.cationTrainingWorkData.nNextLvExp    = cardResult.getLevelUpRequiredExp();
            }

            // The stored materials have been consumed, so the lists and slots are emptied before
            // any scene reload.
            GameWorkData.Instance.listTrainingMaterialCardUniqueId.Clear();
            GameWorkData.Instance.listTrainingMaterialTrainerId.Clear();
            materialCardScript.updateMaterialCardList(null, 20);

            // Points to distribute are the level limit minus levels already assigned, e.g. limit
            // 12 and total 9 show "3".
            distributePointValue.text = (cardResult.nTrainLevelLimit - cardResult.nTotalTrainLevel).ToString();
            
            // 確認ダイアログが閉じるまで待つ
            yield return new WaitWhile(() => confirmYesNo != null );
            
            // The left side fades out over about 0.67 s. After the same delay the card moves to
            // (667, -384) and shrinks to 0.85 over 0.5 s.
            fadeOutGroup.DOFade(0, 0.6666667f).OnComplete(() => fadeOutGroup.blocksRaycasts = false);

            // カードを定位置に移動
            RectTransform cardStillRect = selectedCardStill.GetComponent<RectTransform>();
            DOTween
                .To(() => cardStillRect.anchoredPosition3D,
                    x => cardStillRect.anchoredPosition3D = x,
                    new Vector3(667, -384), 0.5f)
                .SetEase(Ease.InCubic)
                .SetDelay(0.6666667f);

            cardStillRect
                .DOScale(new Vector3(0.85f, 0.85f, 0.85f), 0.5f)
                .SetEase(Ease.Linear)
                .SetDelay(0.6666667f);

            // 素材を消す
            yield return StartCoroutine(
                materialCardScript.materialDematerialize(listTrainingMaterials.Count,
                                                         GameObject.Find("RightDemat").transform));


            // The reappear coroutine runs alongside the push loop below rather than being awaited.
            StartReappearMaterials(listTrainingMaterials.Count);

            yield return new WaitForSeconds(0.73333335f);

            // One push animation and sound per material, 1/6 s apart, until the skip flag is set.
            for (int i = 0; i < listTrainingMaterials.Count; i++)
            {
                if (reappearSkip == true)
                {
                    break;
                }

                selectedCardStill.gameObject.AddPushAnime(1, 1, KTUIButtonAnime.Type.Both, 15);

                SoundManager.Instance.PlaySE(SE_ID.G_053, 1, false, 0);

                yield return new WaitForSeconds(0.16666667f);
            }

            // 結果に応じたSEを再生
            if (data.recieveData.scT == 2)
            {
                SoundManager.Instance.PlaySE(SE_ID.Shrine_Win, 1, false, 0);

                resultSwf.Init(1);
            }
            else if (data.recieveData.scT == 3)
            {
                SoundManager.Instance.PlaySE(SE_ID.N_116, 1, false, 0);

                resultSwf.Init(0);
            }
            else
            {
                SoundManager.Instance.PlaySE(SE_ID.Shrine_Win, 1, false, 0);

                resultSwf.Init(2);
            }
            yield return new WaitWhile(() => resultSwf.isDone == false);

            // An unchanged level limit means nothing to distribute, so the scene simply reloads.
            if (GameWorkData.Instance.cationTrainingWorkData.nBeforeLevel == GameWorkData.Instance.cationTrainingWorkData.nAfterLevel)
            {
                CationGameController.Instance.ChangeScene(CationGameController.GameScene.TrainingMain, true);
            }
            else
            {
                // The card is moved to (310, -454) and awaited before the result panel and level
                // detail panels are filled.
                yield return DOTween
                    .To(() => cardStillRect.anchoredPosition3D,
                        x => cardStillRect.anchoredPosition3D = x,
                        new Vector3(310, -454), 0.5f)
                    .SetEase(Ease.InCubic).WaitForCompletion();

                // 右側のデータ入れ
                StartCoroutine(trainingDetailResult.InitResult(cardResult));
                fadeInGroup.DOFade(1, 0.6666667f).OnComplete(() => fadeInGroup.blocksRaycasts = true);
                for (int i = 0; i < listPropLevelDetail.Count; i++)
                {
                    // Each level detail panel receives its index, the result card, the shared
                    // points label and the decide button.
                    listPropLevelDetail[i].Init(i, cardResult, distributePointValue, levelUpDecide);
                }

                toLevelUp.SetActive(false);
                levelUpDecide.gameObject.SetActive(true);
                SoundManager.Instance.PlaySE(SE_ID.G_038, 1, false, 0);
            }
        }
        else
        {
            // A failed request sends the player back to the title with the error code.
            CationGameController.Instance.SceneReply_Error_GotoTitle(asyncProcess.m_nErrorCode);
        }
    }

    /// <summary>
    /// Shows the level-up confirmation for the result card inside a blocking yes/no wrapper, with
    /// this object as receiver.
    /// </summary>
    public IEnumerator ConfirmLevelUp()
    {
        KTUIYesNo.Blocked yesno = new KTUIYesNo.Blocked();
        TrainingLevelUpYesNo trainingLevelUpYesNo = Instantiate(masterTrainingLevelUpYesNo);
        trainingLevelUpYesNo.recieveObject = gameObject;
        trainingLevelUpYesNo.initParams(cardResult);

        yield return StartCoroutine(yesno.Message("", trainingLevelUpYesNo, null, false));
    }

    public void ProceedLevelUp()
    {
        StartCoroutine(LevelUpProceed());
    }

    /// <summary>
    /// Sends the levels picked in the level detail panels (held statically by
    /// PropLevelDetailController) and stores the returned card. If any skills were learned it shows
    /// them, then reloads the scene.
    /// </summary>
    public IEnumerator LevelUpProceed()
    {
        uint targetCardId                                      = cardResult.uniqueID;

        NetworkSendData_LevelUp                          sendData     = new NetworkSendData_LevelUp(targetCardId, PropLevelDetailController.newLevel);
        AsyncProcess asyncProcess = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_LevelUp, NetworkReceiveData_LevelUp>(sendData));

        yield return asyncProcess.WaitEnd();

        if (asyncProcess.isSuccess == true)
        {
            var data = asyncProcess.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_LevelUp>;

            // 特訓の結果から得られたデータを更新して反映
            GameData.Instance.cardData.UpdateCardDataByUniqueID(targetCardId, data.recieveData.cd);

            CardData cardResultLevelUp = GameData.Instance.cardData.GetCardFromUniqueID(targetCardId);

            SoundManager.Instance.PlaySE(SE_ID.LevelUpConfirm);

            //習得スキル取得
            if(data.recieveData.l_sk != null)
            {
                // The loop only checks whether any learned skill id is positive. The list is
                // opened once with the whole array, and the scene change waits until the list has
                // been closed.
                for( int i = 0; i < data.recieveData.l_sk.Length; ++i )
                {
                    if( data.recieveData.l_sk[i] > 0 )
                    {
                        SkillDetailListController skillDetailList = Instantiate( masterSkillDetailList );
                        skillDetailList.Init( cardResultLevelUp, data.recieveData.l_sk );

                        yield return new WaitWhile( () => skillDetailList != null );

                        break;
                    }
                }
            }
            
            CationGameController.Instance.ChangeScene(CationGameController.GameScene.TrainingMain, true);
        }
        else
        {
            CationGameController.Instance.SceneReply_Error_GotoTitle(asyncProcess.m_nErrorCode);
        }
    }
    /// <summary>
    /// Shows the reappear effect and starts one clip per consumed material.
    /// </summary>
    void StartReappearMaterials(int count)
    {
        reappearMat.SetActive(true);
        StartCoroutine(reappearMaterial(count));
    }

    IEnumerator reappearMaterial(int count)
    {
        // Clips play 1/6 s apart from index 0 and stop early on skip; the effect stays visible one
        // more second before it is hidden.
        for (int i = 0; i < count; i++)
        {
            if (reappearSkip == true)
            {
                break;
            }
            listReappearMat[i].Play(true);

            yield return new WaitForSeconds(0.16666667f);
        }

        yield return new WaitForSeconds(1f);
        reappearMat.SetActive(false);
    }


    /// <summary>
    /// Decides what survives leaving this scene. Going to either selection scene keeps everything.
    /// Any other destination clears both material lists. The target is cleared unless the next
    /// scene is this one again, and even then it is dropped once its train level limit is 100 or
    /// more.
    /// </summary>
    protected override void OnDestroyCalled()
    {
        base.OnDestroyCalled();
        if (CationGameController.Instance.sceneWithNext !=
            CationGameController.GameScene.TrainingSelectMaterialCard)
        {
            if (CationGameController.Instance.sceneWithNext !=
                CationGameController.GameScene.TrainingSelectTargetCard)
            {
                if (GameWorkData.Instance != null)
                {
                    if (CationGameController.Instance.sceneWithNext !=
                        CationGameController.GameScene.TrainingMain)
                    {
                        GameWorkData.Instance.targetCardUniqueId = 0;
                    }
                    else if (GameWorkData.Instance.targetCardUniqueId > 0)
                    {
                        if (GameData.Instance.cardData.GetCardFromUniqueID(GameWorkData.Instance.targetCardUniqueId).
                                                        nTrainLevelLimit >=
                            100)
                        {
                            GameWorkData.Instance.targetCardUniqueId = 0;
                        }
                    }
                }

                GameWorkData.Instance.listTrainingMaterialCardUniqueId = new List<uint>();
                GameWorkData.Instance.listTrainingMaterialTrainerId    = new List<int>();
            }
        }
    }
}
