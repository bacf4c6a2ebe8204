/*
 * Shows a confirmation dialog for a skill-up. Init reads the selected trainer card and material
 * IDs from GameWorkData, places the trainer card face, counts the materials per tier and fills the
 * cost and body texts for either koban or zeni payment. OnStart opens the window. A button press
 * closes it, and on "Decide" it first asks recieveObject to proceed. Init needs GameWorkData
 * filled in first; otherwise it returns having set nothing up.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;

public class SkillUpConfirmYesNo : KTUIWindowBase
{
    public GameObject MaterialCardHolder;
    public CardFace masterCardFace;
    public Transform trainerPos;
    public GameObject objWindowParent;
    public GameObject recieveObject;
    public TMP_Text bodyText;
    public TMP_Text requiredCost;
    public TMP_Text currentCost;

    /// <summary>
    /// Per-tier counts of the chosen material trainers, reset on each Init call before counting.
    /// </summary>
    private int miko1Count;
    private int miko2Count;
    private int miko3Count;

    public TMP_Text miko1Value;
    public TMP_Text miko2Value;
    public TMP_Text miko3Value;

    /// <summary>
    /// On the koban path this holds one entry per material trainer; on the zeni path it is replaced
    /// by a single entry for the trainer card.
    /// </summary>
    private List<TrainingMaterial> materialCard;
    public void Init(bool useKoban)
    {
        if (GameWorkData.Instance == null)
        {
            return;
        }

        // 選択されたカードがなければ、ダイアログを開かない
        if (GameWorkData.Instance.skillUpTrainerCardUniqueId <= 0)
        {
            return;
        }

        // Ten is only the starting capacity; the list grows if there are more materials.
        materialCard = new List<TrainingMaterial>(10);

        CardFace master = Instantiate(masterCardFace, trainerPos);
        master.transform.localPosition = Vector3.zero;
        master.SetCardFace(new TrainingMaterial(GameData.Instance.cardData.GetCardFromUniqueID(GameWorkData.Instance.skillUpTrainerCardUniqueId)));
        
        miko1Count = 0;
        miko2Count = 0;
        miko3Count = 0;
        for (int i = 0;i < GameWorkData.Instance.listTrainingMaterialTrainerId.Count; i++)
        {
            TrainingMaterial script = new TrainingMaterial(GameWorkData.Instance.listTrainingMaterialTrainerId[i], RewardTypeEnum.REFINE_TRAINER);
            materialCard.Add(script);
            // The trainer ID is cast to a tier. An ID matching none of the three cases is still
            // added to materialCard but is not counted.
            switch ((RefineTrainerType)GameWorkData.Instance.listTrainingMaterialTrainerId[i])
            {
                case RefineTrainerType.UNCOMMON:
                    ++miko1Count;
                    break;

                case RefineTrainerType.RARE:
                    ++miko2Count;
                    break;

                case RefineTrainerType.SUPERRARE:
                    ++miko3Count;
                    break;
            }
        }

        // The count fills the localized quantity template, so three uncommon trainers put 3 into
        // that template.
        miko1Value.text = string.Format(LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_QUANTITY"), miko1Count);
        miko2Value.text = string.Format(LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_QUANTITY"), miko2Count);
        miko3Value.text = string.Format(LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_QUANTITY"), miko3Count);

        if (useKoban)
        {
            // "#,##0" groups thousands, so 12500 becomes "12,500". The body text below reuses this
            // formatted string.
            requiredCost.text = SkillUpMain.kcd.nPrice.ToString("#,##0");
            currentCost.text = GameData.Instance.playerData.nKoban.ToString("#,##0");

            bodyText.text = string.Format(
                LocalizationManager.instance.GetLocalizedValue("MSG_TRAINING_DIALOGBODY_SKILL_TRAINING_KOBAN"),
                GameData.Instance.cardData.GetCardFromUniqueID(GameWorkData.Instance.targetCardUniqueId).catName,
                ConstData.Instance.skillBaseData[ConstData.Instance.skillData[GameWorkData.Instance.targetSkillUpTransferId].nSkillBaseId].name,
                requiredCost.text
            );
        }
        else
        {
            // This discards the materials built above, so the zeni cost comes from the trainer
            // card alone. The tier counts already shown still reflect the loop.
            materialCard = new List<TrainingMaterial>();
            materialCard.Add(new TrainingMaterial(GameData.Instance.cardData.GetCardFromUniqueID(GameWorkData.Instance.skillUpTrainerCardUniqueId)));

            requiredCost.text = ConstTrainingCostData.GetCardDataLevelUpCost(materialCard).ToString("#,##0");
            currentCost.text = GameData.Instance.playerData.nZeni.ToString("#,##0");

            bodyText.text = string.Format(
                LocalizationManager.instance.GetLocalizedValue("MSG_TRAINING_DIALOGBODY_SKILL_TRAINING_ZENI"),
                GameData.Instance.cardData.GetCardFromUniqueID(GameWorkData.Instance.targetCardUniqueId).catName,
                ConstData.Instance.skillBaseData[ConstData.Instance.skillData[GameWorkData.Instance.targetSkillUpTransferId].nSkillBaseId].name,
                requiredCost.text
            );
        }
    }

    protected override void OnStart()
    {
        base.OnStart();
        objWindowParent.Open(SE_ID.Default);
    }

    protected override void OnExit()
    {
        gameObject.CloseDirect(objWindowParent);
    }

    /// <summary>
    /// Any name other than "Decide" only closes the dialog. DontRequireReceiver keeps SendMessage
    /// from logging an error when no component handles ProceedSkillUp.
    /// </summary>
    public void OnPushButton(string name)
    {
        if (name == "Decide")
        {
            if (recieveObject != null)
            {
                recieveObject.SendMessage("ProceedSkillUp", SendMessageOptions.DontRequireReceiver);
            }
        }
        Exit();
    }
}
