/*
 * Shows a card's training level and experience. Init predicts the level and exp after applying a
 * list of materials and sizes the exp bar without animation. The InitResult coroutine animates the
 * bar after training, using the before and after levels stored in
 * GameWorkData.cationTrainingWorkData. Levels are shown against a fixed cap of 100, and exp
 * figures come from the ConstTrainingExpData tables by card rank. The bar is a RectTransform whose
 * horizontal size is scaled between 0 and 314.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using TMPro;

public class TrainingDetailController : MonoBehaviour
{
    private const int MaxTrainingCardLevel = 100;
    private const float expBarWidth = 314f;
    private const float expBarHeight = 20f;
    /// <summary>
    /// Divisor for the fill animation time: filling the bar from empty to the full 314 takes 1 / 5
    /// = 0.2 seconds.
    /// </summary>
    private const float barFillDivide = 5f;

    public TMP_Text currLevelText;
    public TMP_Text toLevelText;
    public TMP_Text expGainText;
    public TMP_Text expToNextLevelText;
    public RectTransform expBar;
    private CardData selectedCardData;
    private List<TrainingMaterial> listTrainingMaterials;

    /// <summary>
    /// A null card shows all zeros with a full bar; a null or empty material list shows the current
    /// level as the target as well, with zero exp gain.
    /// </summary>
    public void Init(CardData scd, List<TrainingMaterial> ltm)
    {
        selectedCardData = scd;
        listTrainingMaterials = ltm;
        if (selectedCardData != null)
        {
            currLevelText.text = selectedCardData.nTrainLevelLimit.ToString() + "/" + MaxTrainingCardLevel.ToString();
            int predictTargetLevel = selectedCardData.nTrainLevelLimit;
            int predictCardExpAdd = 0;
            if (listTrainingMaterials != null && listTrainingMaterials.Count > 0)
            {
                predictCardExpAdd = getPredictExpAdded();
                // The predicted level adds the level-ups reached by the exp already gained within
                // the current level plus the predicted gain.
                predictTargetLevel = selectedCardData.nTrainLevelLimit + selectedCardData.checkLevelUpCount(predictCardExpAdd + selectedCardData.getCurrentLevelExp());
                if (predictTargetLevel >= MaxTrainingCardLevel)
                {
                    // At the cap, the shown gain is limited to what is still needed to reach the
                    // cumulative exp for level 100, so surplus material exp is not displayed.
                    predictCardExpAdd = ConstTrainingExpData.getCulmulativeRequiredExp((CardRank)selectedCardData.nRank, MaxTrainingCardLevel) - selectedCardData.nExp;
                }
            }
            expGainText.text = (predictCardExpAdd).ToString("#,##0");

            toLevelText.text = predictTargetLevel.ToString() + "/" + MaxTrainingCardLevel;

            // Remaining exp equals the cumulative requirement for level target+1 minus the card's
            // current total exp and the predicted gain.
            int expToNextLevel = ConstTrainingExpData.getCulmulativeRequiredExp((CardRank)selectedCardData.nRank, (predictTargetLevel + 1)) - selectedCardData.nExp - predictCardExpAdd;

            expToNextLevelText.text = expToNextLevel.ToString("#,##0");

            // The fill is the part of the next level already covered: e.g. a step of 1000 with 250
            // remaining gives 314 * 750 / 1000 = 235.5. When the table gives no positive
            // requirement, the bar is drawn full, which also avoids dividing by zero.
            if (ConstTrainingExpData.getLevelUpRequiredExp((CardRank)selectedCardData.nRank, predictTargetLevel + 1) > 0)
            {
                expBar.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, expBarWidth * (ConstTrainingExpData.getLevelUpRequiredExp((CardRank)selectedCardData.nRank, predictTargetLevel + 1) - expToNextLevel) / ConstTrainingExpData.getLevelUpRequiredExp((CardRank)selectedCardData.nRank, predictTargetLevel + 1));
            }
            else
            {
                expBar.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, expBarWidth);
            }
        }
        else
        {
            expGainText.text = "0";
            currLevelText.text = "0" + "/" + MaxTrainingCardLevel;
            toLevelText.text = "0" + "/" + MaxTrainingCardLevel;
            expBar.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, expBarWidth);
            expToNextLevelText.text = "0";
        }
    }

    /// <summary>
    /// Coroutine: shows the gain and the before level, fills the bar once for each gained level,
    /// then settles on the fraction of the final level.
    /// </summary>
    public IEnumerator InitResult(CardData cardResult)
    {
        expGainText.text = GameWorkData.Instance.cationTrainingWorkData.nExp.ToString("#,##0");
        currLevelText.text = GameWorkData.Instance.cationTrainingWorkData.nBeforeLevel.ToString() + "/" + MaxTrainingCardLevel.ToString();

        if (GameWorkData.Instance.cationTrainingWorkData.nBeforeLevel < GameWorkData.Instance.cationTrainingWorkData.nAfterLevel)
        {
            // Plays a ticking sound every 0.05 s while levels climb; CancelInvoke stops it at the
            // end.
            InvokeRepeating("addingTickingSE", 0, 0.05f);
        }

        int level = GameWorkData.Instance.cationTrainingWorkData.nBeforeLevel;
        Tweener doAnime = null;
        if (level < MaxTrainingCardLevel)
        {
            expToNextLevelText.text = cardResult.getLevelUpRequiredExp().ToString("#,##0");
        }
        else
        {
            expToNextLevelText.text = "-";
        }
        while (level < GameWorkData.Instance.cationTrainingWorkData.nAfterLevel)
        {
            SoundManager.Instance.PlaySE(SE_ID.G_039);
            // The duration scales with the unfilled part, so a bar already half full takes 0.1 s
            // to reach full.
            doAnime = expBar.DOSizeDelta(new Vector2(expBarWidth, expBarHeight), (expBarWidth - expBar.sizeDelta.x) / expBarWidth / barFillDivide).SetEase(Ease.Linear);
            yield return doAnime.WaitForCompletion();
            // The to-level text increments after each full bar, so the count follows the
            // animation.
            level++;
            toLevelText.text = level.ToString() + "/" + MaxTrainingCardLevel;
            if (level < GameData.Instance.playerData.nMaxLevel)
            {
                expBar.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 0);
            }
        }
        // At level 100 the bar stays where the loop left it, and no final partial fill plays.
        if (level < MaxTrainingCardLevel)
        {
            // The cast makes this a float fraction; integer division would give 0 for any partial
            // level.
            float currLvExp = (float)cardResult.getCurrentLevelExp() / cardResult.getTotalLevelUpRequiredExp();
            SoundManager.Instance.PlaySE(SE_ID.G_039);
            doAnime = expBar.DOSizeDelta(new Vector2(currLvExp * expBarWidth, expBarHeight), 0.2f).SetEase(Ease.Linear);
            yield return doAnime.WaitForCompletion();
        }
        CancelInvoke();
    }

    private void addingTickingSE()
    {
        SoundManager.Instance.PlaySE(SE_ID.G_077);
    }

    /// <summary>
    /// Returns 0 when there is no card or no materials; otherwise ConstTrainingExpAddData totals
    /// the gain.
    /// </summary>
    private int getPredictExpAdded()
    {
        if (null == selectedCardData)
        {
            return 0;
        }
        if (null == listTrainingMaterials || listTrainingMaterials.Count <= 0)
        {
            return 0;
        }
        return ConstTrainingExpAddData.GetTotalExpAdd(selectedCardData, listTrainingMaterials);
    }
}
