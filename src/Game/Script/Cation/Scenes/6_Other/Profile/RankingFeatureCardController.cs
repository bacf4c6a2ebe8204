/*
 * Builds a ranking feature card from CardData: the face image, the name with rarity, five
 * parameter rows cloned from a template, and the appeal skill when one exists.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class RankingFeatureCardController : MonoBehaviour
{
    
    public PropLevelDetailController masterPropLevelDetail;
    List<PropLevelDetailController> propLevelDetails;
    public Transform[] propLevelDetailPos;
    public TMP_Text cardNameValue;
    public CardCharaIcon cardStill;
    public SkillDetail skillDetail;

    public void Init (CardData cardData) {
        cardStill.faceID = cardData.nImageId;
        cardNameValue.text = cardData.getCardNameWithRarity();
        // Needs at least five entries in propLevelDetailPos. Each index i is cast to CardParameter
        // and its row is shown at level 20 under the matching position.
        for (int i = 0; i < 5; i++)
        {
            PropLevelDetailController propDetail = Instantiate(masterPropLevelDetail, propLevelDetailPos[i]);
            propDetail.Init(i, 20, cardData.getCardParamLevelSts((CardParameter)i, 20), false);
        }
        int appealSkillId = cardData.getAppealSkillId();
        // An id of 0 or below means no appeal skill, and skillDetail is left as it was.
        if (appealSkillId > 0)
        {
            skillDetail.Init(appealSkillId, false);
        }
    }
}
