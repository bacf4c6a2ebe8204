/*
 * Runs the skill-transfer screen: the player picks a target card, a trainer card and optional
 * materials, the server reports success rates, and a confirmed attempt is sent to the server and
 * followed by a result animation. On start, `Starting` fetches the koban command data once and
 * then calls `refreshDetails`, which rebuilds the cards, skill lists, material counts and costs
 * from the selections kept in `GameWorkData`. Each refresh ends by starting `GetProb`, which fills
 * the zeni and koban success rates that `OnUpdate` checks every frame to enable the two proceed
 * buttons. Selections are written back to `GameWorkData` by `setTempData` before moving to a
 * card-selection scene, and `OnDestroyCalled` clears them when the next scene is anything else.
 * `SkillUpProceed` sends the attempt, applies the returned game data and plays the result
 * sequence, after which `resultShowed` locks the selection buttons.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using KTUIBase;
using FTRuntime;
using DG.Tweening;

/// <summary>
/// Scene controller whose private state mirrors the selections in `GameWorkData`, so the screen can
/// be rebuilt after returning from the card-selection scenes.
/// </summary>
public class SkillUpMain : SceneMainBase
{
    /// <summary>
    /// Target card, loaded from `GameWorkData.targetCardUniqueId` in `refreshDetails`; while it is
    /// null `GetProb` sends no request.
    /// </summary>
    public CardData selectedCardData;
    #region variables wrt the card selection
    /// <summary>
    /// Card that supplies the matching skill; set back to null when the stored trainer card is
    /// protected.
    /// </summary>
    public CardData trainerCardData;
    public CardFace masterCardFace;
    public CardFace masterCardFaceLarge;
    /// <summary>
    /// Created once on the first refresh and named "SelectTrainer", so a tap on it reaches the
    /// matching branch of `OnPushButton`.
    /// </summary>
    private CardFace trainerCardFace;
    public Transform trainerCardFacePos;
    /// <summary>
    /// Rebuilt on each refresh: card materials come first, then trainer entries, each one a
    /// `TrainingMaterial`.
    /// </summary>
    public List<TrainingMaterial> listTrainingMaterials;
    public GameObject chooseTargetText;

    public CardCharaIcon selectedCardStill;
    public GameObject chooseMaterialText;
    public MikoList masterMikoList;
    /// <summary>
    /// Instance opened by the "SelectMiko" button; `MikoConfirmed` reads its item amounts.
    /// </summary>
    private MikoList mikoList;
    public TMPro.TMP_Text miko2Value;
    public TMPro.TMP_Text miko3Value;
    public TMPro.TMP_Text miko4Value;
    /// <summary>
    /// Counts of trainer materials with ids 1, 2 and 3, reset on each refresh and shown in
    /// `miko2Value`, `miko3Value` and `miko4Value` in that order.
    /// </summary>
    private int miko1Count = 0;
    private int miko2Count = 0;
    private int miko3Count = 0;
    #endregion

    #region variables wrt the Skills
    public SkillListController masterSkillList;
    public Transform targetSkillListPos;
    public Transform trainerSkillListPos;
    /// <summary>
    /// Both lists are instantiated once and initialised again on every refresh.
    /// </summary>
    private SkillListController targetSkillList;
    private SkillListController trainerSkillList;
    public KTUIButton proceedButtonZeni;
    public KTUIButton proceedButtonKoban;
    public TMPro.TMP_Text proceedCostZeniText;
    public TMPro.TMP_Text proceedCostKobanText;
    /// <summary>
    /// Zeni price derived from the trainer card and compared with the player's zeni in `OnUpdate`.
    /// </summary>
    private int proceedCostZeni;
    /// <summary>
    /// Koban price taken from `kcd.nPrice`.
    /// </summary>
    private int proceedCostKoban;
    public GameObject insufficientZeni;
    public GameObject insufficientKoban;
    #endregion

    #region variables wrt the confirmation
    public SkillUpConfirmYesNo masterSkillUpConfirmYesNo;
    public SkillUpConfirmYesNo masterSkillUpKobanConfirmYesNo;
    /// <summary>
    /// Static, so it is shared by every instance; set by the proceed buttons before the dialog
    /// opens, and it decides the payload and probability that `SkillUpProceed` sends.
    /// </summary>
    static bool usingKoban = true;
    /// <summary>
    /// `SkillUpProceed` waits until this becomes null before it starts the animation.
    /// </summary>
    private SkillUpConfirmYesNo confirmYesNo;
    public TMPro.TMP_Text probValueZeni;
    /// <summary>
    /// Success rates in units where 10000 means 100%; they stay 0 until `GetProb` succeeds, which
    /// keeps the matching proceed button disabled.
    /// </summary>
    private int probZeni = 0;
    public TMPro.TMP_Text probValueKoban;
    private int probKoban = 0;
    #endregion

    #region variables wrt the skill up animations
    public CanvasGroup fadeOutGroup;
    public CanvasGroup fadeInGroup;

    public List<SwfClipController> listReappearMat;
    
    public TrainingResultSwfController resultSwf;
    /// <summary>
    /// Set at the start of `SkillUpProceed`; it blocks the selection and proceed buttons and makes
    /// Back reload this scene.
    /// </summary>
    private bool resultShowed = false;
    public GameObject reappearMat;
    /// <summary>
    /// Set by the "Reappearers" button; `reappearMaterial` stops playing further clips once it is
    /// true.
    /// </summary>
    private bool reappearSkip = false;
    public TMPro.TMP_Text resultText;

    public SkillDetailMiniController masterSkillDetailMini;
    private List<SkillDetailMiniController> listSkillDetailMini;
    public Transform[] skillDetailMiniPos;
    private CardData cardResult;

    #region kobanCommand
    /// <summary>
    /// Static koban command data assigned by `Starting`; `refreshDetails` reads its price.
    /// </summary>
    public static KobanCommandData kcd;
    #endregion
    #endregion

    protected override void OnAwake()
    {
        base.OnAwake();
    }

    // Use this for initialization
    protected override void OnStart()
    {
        base.OnStart();
    }

    protected override void GetReady()
    {
		// Loading runs as a coroutine, so the scene waits for the network reply before the first
		// refresh.
		StartCoroutine(Starting());
    }

    private IEnumerator Starting()
    {
        // Asks for the koban command data for the single id in the array and later keeps only the
        // first entry of the reply.
        AsyncProcess process = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_GetKobanCommand, NetworkReceiveData_GetKobanCommand>(
                        new NetworkSendData_GetKobanCommand(new int[] { 3 })));
        process.m_isShowProgress = true;
        process.m_isFade = false;
        yield return process.WaitEnd();

        if (process.isSuccess)
        {
            var recieveProcess = process.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_GetKobanCommand>;
            kcd = new KobanCommandData();
            kcd.RecieveData(recieveProcess.recieveData.cd[0]);
        }
        else
        {
            // On failure the game returns to the title, but the method still carries on to the
            // refresh below.
            CationGameController.Instance.SceneReply_Error_GotoTitle(process.m_nErrorCode);
        }

        // The refresh runs only after `kcd` is assigned, because it reads `kcd.nPrice`.
        refreshDetails();
        isInitialLoading = false;
    }

    /// <summary>
    /// Expands each list item into repeated ids, e.g. mikoId 2 with adjustingAmount 3 adds 2, 2, 2.
    /// The trainer id list is replaced outright, while stored card materials stay. The list object
    /// is then sent a "Cancel" button message, and the screen is refreshed to recount materials and
    /// query the rates again.
    /// </summary>
    private void MikoConfirmed()
    {
        GameWorkData.Instance.listTrainingMaterialTrainerId = new List<int>();
        foreach (MikoListItem item in mikoList.listMikoListItem)
        {
            for (int c = 0; c < item.adjustingAmount; c++)
            {
                GameWorkData.Instance.listTrainingMaterialTrainerId.Add(item.mikoId);
            }
        }
        mikoList.gameObject.SendMessage("OnPushButton", "Cancel", SendMessageOptions.DontRequireReceiver);
        refreshDetails();
    }

    /// <summary>
    /// Rebuilds the whole screen from `GameWorkData` and finally starts `GetProb`, so any change of
    /// selection also refreshes the success rates.
    /// </summary>
    void refreshDetails()
    {
        if(GameWorkData.Instance != null)
        {
            // A stored id of 0 means no target is chosen yet, so the previous `selectedCardData`
            // and the prompt text stay as they are.
            if (GameWorkData.Instance.targetCardUniqueId != 0)
            {
                selectedCardData = GameData.Instance.cardData.GetCardFromUniqueID(GameWorkData.Instance.targetCardUniqueId);
                selectedCardStill.faceID = selectedCardData.nImageId;
                chooseTargetText.SetActive(false);
            }

            if (trainerCardFace == null)
            {
                trainerCardFace = Instantiate(masterCardFaceLarge, trainerCardFacePos);
                trainerCardFace.transform.localPosition = Vector3.zero;
                trainerCardFace.name = "SelectTrainer";
                KTUIButton trainerButton = trainerCardFace.gameObject.GetComponent<KTUIButton>();
                trainerButton.messageReciever = gameObject;
            }
            // Cleared before it may be filled, so the face is left blank when no trainer is stored
            // or the stored one is protected.
            trainerCardFace.ClearAll();
            
            if (GameWorkData.Instance.skillUpTrainerCardUniqueId != 0)
            {
                trainerCardData = GameData.Instance.cardData.GetCardFromUniqueID(GameWorkData.Instance.skillUpTrainerCardUniqueId);

                // A protected card is rejected, and its id is reset to 0 so that `setTempData`
                // cannot persist it again.
                if(!trainerCardData.isProtect)
                {
                    trainerCardFace.SetCardFace(trainerCardData);
                    chooseMaterialText.SetActive(false);
                }
                else
                {
                    trainerCardData = null;
                    GameWorkData.Instance.skillUpTrainerCardUniqueId = 0;
                }
            }

            listTrainingMaterials = new List<TrainingMaterial>();
            // Null lists are replaced with empty ones, so the loops below and the later `Clear`
            // calls in `SkillUpProceed` have a list to work on.
            if (GameWorkData.Instance.listTrainingMaterialCardUniqueId == null)
            {
                GameWorkData.Instance.listTrainingMaterialCardUniqueId = new List<uint>();
            }
            if (GameWorkData.Instance.listTrainingMaterialTrainerId == null)
            {
                GameWorkData.Instance.listTrainingMaterialTrainerId = new List<int>();
            }

            miko1Count = 0; miko2Count = 0; miko3Count = 0;

            for (int c = 0; c < GameWorkData.Instance.listTrainingMaterialCardUniqueId.Count; c++)
            {
                listTrainingMaterials.Add(new TrainingMaterial(GameData.Instance.cardData.GetCardFromUniqueID(
                    GameWorkData.Instance.listTrainingMaterialCardUniqueId[c])));
            }

            for (int c = 0; c < GameWorkData.Instance.listTrainingMaterialTrainerId.Count; c++)
            {
                listTrainingMaterials.Add(new TrainingMaterial(GameWorkData.Instance.listTrainingMaterialTrainerId[c], RewardTypeEnum.REFINE_TRAINER));
                // Every trainer id becomes a material, but only ids 1 to 3 are counted for
                // display.
                switch(GameWorkData.Instance.listTrainingMaterialTrainerId[c])
                {
                    case 1: miko1Count++; break;
                    case 2: miko2Count++; break;
                    case 3: miko3Count++; break;
                    default: break;
                }
            }

            chooseMaterialText.SetActive(false);

            miko2Value.text = string.Format(LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_QUANTITY"), miko1Count);
            miko3Value.text = string.Format(LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_QUANTITY"), miko2Count);
            miko4Value.text = string.Format(LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_QUANTITY"), miko3Count);

            if (targetSkillList == null)
            {
                targetSkillList = Instantiate(masterSkillList, targetSkillListPos);
                targetSkillList.transform.localPosition = Vector3.zero;
            }
            // Called even when no target is chosen, in which case `selectedCardData` is passed as
            // null.
            targetSkillList.Init(selectedCardData, null, gameObject, false, true, true);
            // Rules for each target slot: a skill id of 0 is disabled; a base skill whose flag has
            // its lowest bit set is disabled; the stored transfer skill is toggled on; any other
            // skill is selectable only when the trainer has a skill with the same base id, or
            // always when there is no trainer. The first eligible skill becomes the default when
            // none is stored.
            for (int c = 0; c < targetSkillList.listSkillDetailMini.Count; c++)
            {
                targetSkillList.listSkillDetailMini[c].learnable = true;
                if (targetSkillList.listSkillDetailMini[c].skillId > 0)
                {
                    ConstSkillData st1 = ConstData.Instance.skillData[targetSkillList.listSkillDetailMini[c].skillId];
                    if ((ConstData.Instance.skillBaseData[st1.nSkillBaseId].nSkillFlag & 1) > 0)
                    {
                        targetSkillList.listSkillDetailMini[c].disable = true;
                    }
                    else if (GameWorkData.Instance.targetSkillUpTransferId == targetSkillList.listSkillDetailMini[c].skillId)
                    {
                        targetSkillList.listSkillDetailMini[c].ktToggle.isOn = true;
                    }
                    else
                    {
                        bool canSelect = false;
                        if (trainerCardData != null)
                        {
                            // Compares against the trainer's three skill slots; e.g. if the target
                            // skill has base id 12 and the trainer's skills have base ids 5, 12
                            // and 7, a match is found at a = 1.
                            for (int a = 0; a < 3; a++)
                            {
                                ConstSkillData st3 = ConstData.Instance.skillData[trainerCardData.nSkillIndex[a]];
                                if (st3.nSkillBaseId == st1.nSkillBaseId)
                                {
                                    canSelect = true;
                                    // Auto-selects the first match when nothing is chosen, so
                                    // `GetProb` has a transfer skill id to send.
                                    if (GameWorkData.Instance.targetSkillUpTransferId == 0)
                                    {
                                        GameWorkData.Instance.targetSkillUpTransferId = targetSkillList.listSkillDetailMini[c].skillId;
                                        targetSkillList.listSkillDetailMini[c].ktToggle.isOn = true;
                                    }
                                    break;
                                }
                            }
                        }
                        else
                        {
                            if (GameWorkData.Instance.targetSkillUpTransferId == 0)
                            {
                                GameWorkData.Instance.targetSkillUpTransferId = targetSkillList.listSkillDetailMini[c].skillId;
                                targetSkillList.listSkillDetailMini[c].ktToggle.isOn = true;
                                canSelect = true;
                            }
                            else
                            {
                                canSelect = true;
                            }
                        }
                        // Skills the trainer cannot supply are disabled.
                        targetSkillList.listSkillDetailMini[c].disable = !canSelect;
                    }
                }
                else
                {
                    targetSkillList.listSkillDetailMini[c].disable = true;
                }
            }

            if (trainerSkillList == null)
            {
                trainerSkillList = Instantiate(masterSkillList, trainerSkillListPos);
                trainerSkillList.transform.localPosition = Vector3.zero;
            }
            // The trainer's skills are for display only, so every entry is disabled.
            trainerSkillList.Init(trainerCardData, null, gameObject, false, true, true);
            for (int c = 0; c < trainerSkillList.listSkillDetailMini.Count; c++)
            {
                trainerSkillList.listSkillDetailMini[c].disable = true;
            }

            proceedCostZeni = ConstTrainingCostData.GetCardDataSkillLevelUpCost(trainerCardData);
            proceedCostZeniText.text = proceedCostZeni.ToString();

            List<TrainingMaterial> temp1 = new List<TrainingMaterial>();
            temp1.Add(new TrainingMaterial(trainerCardData));
            // Depends on `kcd`, which `Starting` assigns before the first refresh.
            proceedCostKoban = kcd.nPrice;
            // Uses group separators, e.g. 12000 is shown as "12,000" in a culture that uses
            // commas.
            proceedCostKobanText.text = proceedCostKoban.ToString("#,##0");
        }

        // Started even when `GameWorkData` is missing; `GetProb` then returns at once unless both
        // cards are known.
        StartCoroutine(GetProb());
    }

    private IEnumerator GetProb()
    {
        // Without both cards, no request is sent and the earlier rates stay as they were.
        if (selectedCardData != null && trainerCardData != null)
        {
            // A material with card data is sent by unique id; otherwise a positive trainer id is
            // sent. Entries with neither are dropped.
            List<uint> materialCards = new List<uint>();
            List<int> materialTrainers = new List<int>();
            foreach (TrainingMaterial tm in listTrainingMaterials)
            {
                CardData material = tm.cardData;
                if (material != null)
                {
                    materialCards.Add(material.uniqueID);
                }
                else if (tm.trainerDataId > 0)
                {
                    materialTrainers.Add(tm.trainerDataId);
                }
            }

            // Sends the target, trainer, chosen transfer skill and both material arrays; the reply
            // holds a zeni rate and a koban rate.
            AsyncProcess process = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_GetRefineProb, NetworkReceiveData_GetRefineProb>(
                new NetworkSendData_GetRefineProb(selectedCardData.uniqueID, trainerCardData.uniqueID, GameWorkData.Instance.targetSkillUpTransferId, materialCards.ToArray(), materialTrainers.ToArray(), true)));
            process.m_isFade = true;
            yield return process.WaitEnd();

            if (process.isSuccess)
            {
                var recieveProcess = process.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_GetRefineProb>;
                probZeni = recieveProcess.recieveData.rp;
                // The rate is divided by 10000 and shown with "P2", e.g. 7500 becomes 0.75 and is
                // shown as "75.00%" in an invariant-like culture.
                probValueZeni.text = ((recieveProcess.recieveData.rp / 10000.0f).ToString("P2"));
                probKoban = recieveProcess.recieveData.krp;
                probValueKoban.text = ((recieveProcess.recieveData.krp / 10000.0f).ToString("P2"));
            }
            else
            {
                CationGameController.Instance.SceneReply_Error_GotoTitle(process.m_nErrorCode);
            }
            process.m_isFade = false;
        }
    }

    public void DisplaySkillDetail(SkillDetailMiniController skillMini)
    {
        // Taps on the skill already selected, or on one that is not learnable, are ignored.
        if (skillMini.ktToggle.isOn || !skillMini.learnable)
            return;

        // Storing the new skill and refreshing toggles it on and queries the rates again for that
        // skill.
        GameWorkData.Instance.targetSkillUpTransferId = skillMini.skillId;
        refreshDetails();
    }

    /// <summary>
    /// Recomputed every frame: both buttons start disabled and are enabled only when the chosen
    /// skill shares a base id with any trainer skill. Any material then disables zeni, a zero rate
    /// disables its button, and too little currency disables its button and shows the warning.
    /// </summary>
    protected override void OnUpdate()
    {
        base.OnUpdate();
        if(GameWorkData.Instance.targetSkillUpTransferId == 0)
        {
            proceedButtonZeni.disable = true;
            proceedButtonKoban.disable = true;
        }
        else
        {
            proceedButtonZeni.disable = true;
            proceedButtonKoban.disable = true;
            if (trainerCardData != null)
            {
                for(int c = 0; c < 3;c++)
                {
                    // The loop does not break, so several matches give the same result as one.
                    if(ConstData.Instance.skillData[GameWorkData.Instance.targetSkillUpTransferId].nSkillBaseId ==
                        ConstData.Instance.skillData[trainerCardData.nSkillIndex[c]].nSkillBaseId)
                    {
                        proceedButtonZeni.disable = false;
                        proceedButtonKoban.disable = false;
                    }
                }
            }
            if(listTrainingMaterials != null && listTrainingMaterials.Count > 0)
            {
                proceedButtonZeni.disable = true;           //no zeni when there's any material
            }
        }

        // Also covers the time before `GetProb` replies, since the rates start at 0.
        if(probZeni <= 0)
        {
            proceedButtonZeni.disable = true;
        }

        if (probKoban <= 0)
        {
            proceedButtonKoban.disable = true;
        }

        // e.g. 900 zeni against a cost of 1000 disables the zeni button and shows the warning.
        if (GameData.Instance.playerData.nZeni < proceedCostZeni)
        {
            proceedButtonZeni.disable = true;
            insufficientZeni.SetActive(true);
        }
        else
        {
            insufficientZeni.SetActive(false);
        }

        if (GameData.Instance.playerData.nKoban < proceedCostKoban)
        {
            proceedButtonKoban.disable = true;
            insufficientKoban.SetActive(true);
        }
        else
        {
            insufficientKoban.SetActive(false);
        }
    }

    /// <summary>
    /// Handles button messages by button name; the selection and proceed branches do nothing once a
    /// result has been shown.
    /// </summary>
    void OnPushButton(string name)
    {
        if (name == "SelectCardBase")
        {
            if (resultShowed)
                return;
            // Saves the current choices first, and `OnDestroyCalled` keeps them when the next
            // scene is one of the two training-selection scenes.
            setTempData();
            GameWorkData.Instance.cardSelectMode = CardList.Mode.SkillUpTarget;
            CationGameController.Instance.SceneReply_TrainingSelectTargetCard();
        }
        else if (name.StartsWith("card_"))
        {
            // Any button whose name starts with "card_" opens material selection.
            if (resultShowed)
                return;
            setTempData();
            GameWorkData.Instance.cardSelectMode = CardList.Mode.SkillUpMaterial;
            CationGameController.Instance.SceneReply_TrainingSelectMaterialCard();
        }
        else if (name == "SelectTrainer")
        {
            if (resultShowed)
                return;
            // The trainer uses the same selection scene as materials, told apart by the mode set
            // here.
            setTempData();
            GameWorkData.Instance.cardSelectMode = CardList.Mode.SkillUpTrainer;
            CationGameController.Instance.SceneReply_TrainingSelectMaterialCard();
        }
        else if (name == "SelectMiko")
        {
            if (resultShowed)
                return;
            // Offerings open only once a target, a trainer and a skill are all chosen.
            if(GameWorkData.Instance.targetCardUniqueId > 0 && GameWorkData.Instance.skillUpTrainerCardUniqueId > 0 &&
                GameWorkData.Instance.targetSkillUpTransferId > 0)
            {
                // When the koban rate is already 10000 (100%) and no trainers are chosen, a
                // blocking message is shown instead of the list; if some are chosen, the list
                // still opens so they can be adjusted.
                if (probKoban >= 10000 && (miko1Count + miko2Count + miko3Count) == 0)
                {
                    KTUIConfirm.Blocked blockconfirm = new KTUIConfirm.Blocked();
                    StartCoroutine(blockconfirm.Confirm(LocalizationManager.instance.GetLocalizedValue("MSG_TRAINING_DIALOGBODY_SKILL_TRAINING_CANNOTUSE_MIKO"),
                            LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_MIKO_OFFERING")));
                }
                else if (probKoban > 0)
                {
                    mikoList = Instantiate(masterMikoList);
                    // The zeni rate is handed to the list when it is initialised.
                    mikoList.Init(RewardTypeEnum.REFINE_TRAINER, gameObject, probZeni);
                }
            }
        }
        else if (name == "ProceedZeni")
        {
            if (resultShowed)
                return;
            // The payment type is fixed before the dialog opens, because `SkillUpProceed` reads it
            // afterwards.
            usingKoban = false;
            confirmYesNo = Instantiate(masterSkillUpConfirmYesNo);
            confirmYesNo.recieveObject = gameObject;
            confirmYesNo.Init(false);
        }
        else if (name == "ProceedKoban")
        {
            if (resultShowed)
                return;
            usingKoban = true;
            confirmYesNo = Instantiate(masterSkillUpKobanConfirmYesNo);
            confirmYesNo.recieveObject = gameObject;
            confirmYesNo.Init(true);
        }
        else if(name == "ToSkillUp")
        {
            // Reloads this scene from the start.
            CationGameController.Instance.ChangeScene(CationGameController.GameScene.SkillUpMain);
        }
        else if (name == "Back")
        {
            // After a result, Back reloads this scene with the extra flag; before that, it goes to
            // the card menu.
            if (resultShowed)
            {
                CationGameController.Instance.ChangeScene(CationGameController.GameScene.SkillUpMain, true);
            }
            else
            {
                CationGameController.Instance.SceneReply_CardMenu();
            }
        }
        else if (name == "Help")
        {
            WebViewWindow.Open(LocalizationManager.GetValue("MSG_GENERAL_HOW_TO_PLAY"),
                WebAddress.getHelpUrl(WebAddress.HelpPages.SkillUpMain));
        }
        else if (name == "Reappearers")
        {
            reappearSkip = true;
        }
    }

    /// <summary>
    /// Copies the current choices back into `GameWorkData`. The material lists are rebuilt only
    /// when the local list has entries, so an empty or null list leaves the stored ids unchanged.
    /// </summary>
    private void setTempData()
    {
        if (selectedCardData != null)
        {
            GameWorkData.Instance.targetCardUniqueId = selectedCardData.uniqueID;
        }
        if (trainerCardData != null)
        {
            GameWorkData.Instance.skillUpTrainerCardUniqueId = trainerCardData.uniqueID;
        }
        if (listTrainingMaterials != null && listTrainingMaterials.Count > 0)
        {
            GameWorkData.Instance.listTrainingMaterialCardUniqueId = new List<uint>();
            GameWorkData.Instance.listTrainingMaterialTrainerId = new List<int>();
            for (int c = 0; c < listTrainingMaterials.Count; c++)
            {
                if (listTrainingMaterials[c].cardData != null)
                {
                    GameWorkData.Instance.listTrainingMaterialCardUniqueId.Add(listTrainingMaterials[c].cardData.uniqueID);
                }
                else if (listTrainingMaterials[c].trainerDataId > 0)
                {
                    GameWorkData.Instance.listTrainingMaterialTrainerId.Add(listTrainingMaterials[c].trainerDataId);
                }
            }
        }
    }

    /// <summary>
    /// Clears the stored selection unless the next scene is a training-selection scene. When this
    /// scene is being reloaded, the target card is kept but the trainer, skill and materials are
    /// dropped.
    /// </summary>
    protected override void OnDestroyCalled()
    {
        base.OnDestroyCalled();
        if (CationGameController.Instance.sceneWithNext != CationGameController.GameScene.TrainingSelectMaterialCard &&
            CationGameController.Instance.sceneWithNext != CationGameController.GameScene.TrainingSelectTargetCard &&
            GameWorkData.Instance != null)
        {
            if (CationGameController.Instance.sceneWithNext != CationGameController.GameScene.SkillUpMain)
            {
                GameWorkData.Instance.targetCardUniqueId = 0;
            }
            GameWorkData.Instance.skillUpTrainerCardUniqueId = 0;
            GameWorkData.Instance.targetSkillUpTransferId = 0;
            GameWorkData.Instance.listTrainingMaterialCardUniqueId = new List<uint>();
            GameWorkData.Instance.listTrainingMaterialTrainerId = new List<int>();
        }
    }

    /// <summary>
    /// Public entry point that starts the skill-up request and its animation.
    /// </summary>
    public void ProceedSkillUp()
    {
        Debug.Log("ProceedSkillUp");
        StartCoroutine(SkillUpProceed());
    }

    /// <summary>
    /// Sets `resultShowed` first to lock the buttons. Materials are collected only for koban, so a
    /// zeni attempt sends empty arrays, and the probability sent matches the payment type.
    /// </summary>
    public IEnumerator SkillUpProceed()
    {
        resultShowed = true;
        List<uint> materialCards = new List<uint>();
        List<int> materialTrainers = new List<int>();
        if(usingKoban)
        {
            foreach (TrainingMaterial tm in listTrainingMaterials)
            {
                CardData material = tm.cardData;
                if (material != null)
                {
                    materialCards.Add(material.uniqueID);
                }
                else if (tm.trainerDataId > 0)
                {
                    materialTrainers.Add(tm.trainerDataId);
                }
            }
        }

        // The object named "CommonMenu_New" is looked up by name and hidden for the result
        // sequence.
        GameObject.Find("CommonMenu_New").SetActive(false);
        AsyncProcess process = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_SkillLevelTransfer, NetworkReceiveData_SkillLevelTransfer>(
            new NetworkSendData_SkillLevelTransfer(usingKoban, selectedCardData.uniqueID, trainerCardData.uniqueID,
                GameWorkData.Instance.targetSkillUpTransferId, (byte)0, materialCards.ToArray(), materialTrainers.ToArray(),
                usingKoban ? probKoban : probZeni, true)));

        yield return process.WaitEnd();

        if (process.isSuccess)
        {
            var data = process.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_SkillLevelTransfer>;
            // The server's game data is applied first, and the target card is then read again so
            // the result shows its updated skills.
            GameData.Instance.RecieveData(data.recieveData.gd);
            cardResult = GameData.Instance.cardData.GetCardFromUniqueID(selectedCardData.uniqueID);
            // The stored materials are cleared so a reloaded scene starts without them.
            GameWorkData.Instance.listTrainingMaterialCardUniqueId.Clear();
            GameWorkData.Instance.listTrainingMaterialTrainerId.Clear();

            //animation begins
            yield return new WaitWhile(() => { return confirmYesNo != null; });
            // After the confirm dialog is gone, the controls fade out over 0.6666667 s and stop
            // taking raycasts when the fade ends.
            fadeOutGroup.DOFade(0, 0.6666667f).OnComplete(() => { fadeOutGroup.blocksRaycasts = false; });

            //move card
            RectTransform cardStillRect = selectedCardStill.GetComponent<RectTransform>();
            // The card move and scale start after a delay equal to the fade time and last 0.5 s.
            DOTween.To(() => cardStillRect.anchoredPosition3D,
                x => cardStillRect.anchoredPosition3D = x,
                new Vector3(667,-384,0), 0.5f).SetEase(Ease.InCubic).SetDelay(0.6666667f);
            cardStillRect.DOScale(new Vector3(0.85f, 0.85f, 0.85f), 0.5f).SetEase(Ease.Linear).SetDelay(0.6666667f);

            //play materials
            StartReappearMaterials(1);
            // One material clip plays, then after 0.73333335 s the card pulses once with a sound.
            yield return new WaitForSeconds(0.73333335f);
            for (int c = 0; c < 1; c++)
            {
                selectedCardStill.gameObject.AddPushAnime(1, 1.0f, KTUIButtonAnime.Type.Both, 15);
                SoundManager.Instance.PlaySE(SE_ID.G_053);
                yield return new WaitForSeconds(0.16666667f);
            }

            //play success/fail
            if (data.recieveData.sc == 0)
            {
                // A result code of 0 is handled as failure, and any other value as success; each
                // case picks its own clip index and message.
                SoundManager.Instance.PlaySE(SE_ID.N_116);
                resultSwf.Init(3);
                resultText.text = string.Format(LocalizationManager.instance.GetLocalizedValue("MSG_TRAINING_SKILL_TRAINING_FAILURE"),
                                                cardResult.catName,
                                                ConstData.Instance.skillBaseData[ConstData.Instance.skillData[GameWorkData.Instance.targetSkillUpTransferId].nSkillBaseId].name);
            }
            else
            {
                SoundManager.Instance.PlaySE(SE_ID.Shrine_Win);
                resultSwf.Init(2);
                resultText.text = string.Format(LocalizationManager.instance.GetLocalizedValue("MSG_TRAINING_SKILL_TRAINING_SUCCESS"),
                                                cardResult.catName,
                                                ConstData.Instance.skillBaseData[ConstData.Instance.skillData[GameWorkData.Instance.targetSkillUpTransferId].nSkillBaseId].name);
            }

            //instantiate skills
            listSkillDetailMini = new List<SkillDetailMiniController>();
            // Builds three skill displays from the updated card, which needs at least three
            // entries in `skillDetailMiniPos`.
            for (int d = 0; d < 3; d++)
            {
                listSkillDetailMini.Add(Instantiate(masterSkillDetailMini, skillDetailMiniPos[d]));
                listSkillDetailMini[d].transform.localPosition = Vector3.zero;
                listSkillDetailMini[d].Init(cardResult.nSkillIndex[d], null, false);
            }

            //end animations
            yield return new WaitWhile(() => { return !resultSwf.isDone; });
            // Waits for the result clip to finish, then moves the card back and waits for that
            // tween to complete.
            yield return DOTween.To(() => cardStillRect.anchoredPosition3D,
                x => cardStillRect.anchoredPosition3D = x,
                new Vector3(310, -454, 0), 0.5f).SetEase(Ease.InCubic).WaitForCompletion();
            // The result view fades in and takes raycasts only when the fade ends; success plays
            // one more sound.
            fadeInGroup.DOFade(1, 0.6666667f).OnComplete(() => { fadeInGroup.blocksRaycasts = true; });
            if (data.recieveData.sc != 0)
            {
                SoundManager.Instance.PlaySE(SE_ID.G_038);
            }
        }
        else
        {
            // On failure the game returns to the title, and `resultShowed` stays true.
            CationGameController.Instance.SceneReply_Error_GotoTitle(process.m_nErrorCode);
            yield break;
        }
    }

    private void StartReappearMaterials(int count)
    {
        // The container is shown before the clips play, and the coroutine hides it again
        // afterwards.
        reappearMat.SetActive(true);
        StartCoroutine(reappearMaterial(count));
    }

    /// <summary>
    /// Plays `count` clips 0.16666667 s apart, stopping early once `reappearSkip` is set, then
    /// hides the container after 1 s more; e.g. a count of 1 hides it after about 1.17 s. `count`
    /// must not exceed the size of `listReappearMat`.
    /// </summary>
    private IEnumerator reappearMaterial(int count)
    {
        for (int c = 0; c < count; c++)
        {
            if(reappearSkip)
            {
                break;
            }

            listReappearMat[c].Play(true);
            yield return new WaitForSeconds(0.16666667f);
        }
        yield return new WaitForSeconds(1.0f);
        reappearMat.SetActive(false);
    }
}
