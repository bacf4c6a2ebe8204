/*
 * Builds a training confirmation window. It fills a 20-slot grid with card faces for the chosen
 * material cards and trainers held in GameWorkData, then pads the remaining slots with empty
 * faces. It also shows a message naming the target card, the cost of the materials and the
 * player's current zeni. Init must be called to populate the window, and OnStart opens it.
 * Pressing Decide sends ProceedTraining to recieveObject, and any press then closes the window.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class TrainingConfirmYesNo : KTUIWindowBase
{
    public GameObject MaterialCardHolder;
    public CardFace masterCardFace;
    public Transform content;
    public GameObject objWindowParent;
    public GameObject recieveObject;
    public TMP_Text bodyText;
    public TMP_Text requiredZeni;
    public TMP_Text currentZeni;

    /// <summary>
    /// Materials in display order, cards first and then trainers; the whole list is passed to the
    /// cost calculation.
    /// </summary>
    private List<TrainingMaterial> materialCard;

    public void Init()
    {
        if (GameWorkData.Instance == null)
        {
            return;
        }

        // Both material kinds are counted together because they share the same 20 slots.
        int numMaterial = GameWorkData.Instance.listTrainingMaterialCardUniqueId.Count + GameWorkData.Instance.listTrainingMaterialTrainerId.Count;
        // With no materials or more than 20, returns before creating any face, leaving the grid
        // and texts unchanged and materialCard null.
        if (numMaterial <= 0 || numMaterial > 20)
        {
            return;
        }
        materialCard = new List<TrainingMaterial>(20);
        for (int i = 0; i < GameWorkData.Instance.listTrainingMaterialCardUniqueId.Count; i++)
        {
            CardFace cardFace = Instantiate(masterCardFace, content);
            cardFace.ClearAll();

            if ((null != GameWorkData.Instance.listTrainingMaterialCardUniqueId) && (GameWorkData.Instance.listTrainingMaterialCardUniqueId.Count > i))
            {
                var trainingMaterial = new TrainingMaterial(GameData.Instance.cardData.GetCardFromUniqueID(GameWorkData.Instance.listTrainingMaterialCardUniqueId[i]));
                cardFace.SetCardFace(trainingMaterial);
                materialCard.Add(trainingMaterial);
            }
        }

        // Trainer materials follow the cards; each is built from a trainer id tagged
        // RewardTypeEnum.TRAINER instead of being looked up as a card.
        for (int i = 0; i < GameWorkData.Instance.listTrainingMaterialTrainerId.Count; i++)
        {
            CardFace cardFace = Instantiate(masterCardFace, content);
            cardFace.ClearAll();

            var tranierMaterial = new TrainingMaterial(GameWorkData.Instance.listTrainingMaterialTrainerId[i], RewardTypeEnum.TRAINER);
            cardFace.SetCardFace(tranierMaterial);
            materialCard.Add(tranierMaterial);
        }

        // Pads to exactly 20 faces: e.g. 3 cards and 2 trainers leave 15 cleared blank faces.
        for (int i = 0; i < 20 - numMaterial; i++)
        {
            CardFace cardFace = Instantiate(masterCardFace, content);
            cardFace.ClearAll();
        }

        bodyText.text = (string.Format(LocalizationManager.instance.GetLocalizedValue("MSG_TRAINING_DIALOGBODY_TRAIN_YN"), GameData.Instance.cardData.GetCardFromUniqueID(GameWorkData.Instance.targetCardUniqueId).catName));
        // The cost comes from the full material list; "#,##0" adds group separators, e.g. 12500
        // shows as 12,500.
        requiredZeni.text = ConstTrainingCostData.GetCardDataLevelUpCost(materialCard).ToString("#,##0");
        currentZeni.text = GameData.Instance.playerData.nZeni.ToString("#,##0");
    }

    protected override void OnStart()
    {
        base.OnStart();
        objWindowParent.Open(SE_ID.Default);
    }

    /// <summary>
    /// Any button closes the window; only Decide notifies the receiver first, and
    /// DontRequireReceiver means a missing ProceedTraining handler raises no error.
    /// </summary>
    public void OnPushButton(string name)
    {
        if (name == "Decide")
        {
            if (null != recieveObject)
            {
                recieveObject.SendMessage("ProceedTraining", SendMessageOptions.DontRequireReceiver);
            }
        }
        Exit();
    }

    /// <summary>
    /// Closes through the same parent window object that OnStart opened.
    /// </summary>
    protected override void OnExit()
    {
        this.gameObject.CloseDirect(objWindowParent);
    }
}
