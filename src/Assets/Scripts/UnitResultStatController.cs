/*
 * Fills one unit's result panel from the battle replay data in CationBattleReplayFactory. A unit
 * whose stats cat is 0 only has both health-change markers hidden. Any other unit gets a card
 * face, its localized name and its change in health.
 */
using UnityEngine;

public class UnitResultStatController : MonoBehaviour
{
    public CardFace masterCardFace;
    CardFace cardFace;
    public TMPro.TMP_Text unitName;

    public GameObject[] healthDiff;
    public TMPro.TMP_Text[] healthDiffText;

    public void Init(int unitId)
    {
        if (CationBattleReplayFactory.cbrd.stats[unitId].cat == 0)
        {
            healthDiff[0].SetActive(false);
            healthDiff[1].SetActive(false);
        }
        else
        {
            cardFace = Instantiate(masterCardFace, transform);
            cardFace.transform.localPosition = Vector3.zero;
            cardFace.SetCardFace(CationBattleReplayFactory.cbrd.cardData[unitId], CationBattleReplayFactory.cbrd.cardBaseData[unitId]);
            cardFace.UpdateHealth
            (
                CationBattleReplayFactory.faces[unitId].health,
                CationBattleReplayFactory.cbrd.stats[unitId].maxhealth
            );
            unitName.text = LocalizationManager.instance.GetLocalizedValue("MSG_BUSHO_CATNAME_" + CationBattleReplayFactory.cbrd.cardData[unitId].id);

            // Ids below 5 compare against player_healths and the rest against opponent_healths at
            // id − 5. Example: health 30 against a starting 50 gives diff −20, which shows marker
            // 0 with "20". A diff of 0 hides both markers and writes "0" into text 0.
            int diff = CationBattleReplayFactory.faces[unitId].health - (unitId < 5 ? CationBattleReplayFactory.cbrd.player_healths[unitId] : CationBattleReplayFactory.cbrd.opponent_healths[unitId - 5]);
            healthDiff[0].SetActive(diff < 0);
            healthDiff[1].SetActive(diff > 0);
            healthDiffText[diff > 0 ? 1 : 0].text = Mathf.Abs(diff).ToString();
        }
    }
}
