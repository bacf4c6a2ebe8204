/*
 * Fills a 2D card view with the portrait and three localized texts, all looked up by the card id.
 */
using UnityEngine;
using TMPro;

/// <summary>
/// カード画面(2D）表示用スクリプト
/// </summary>
public class CardDisplay : MonoBehaviour
{

    [SerializeField]
    CardCharaIcon cardChara;        //立ち絵。cardDataと連動

    [SerializeField]
    TextMeshProUGUI catName;        //武将呼称
    [SerializeField]
    TextMeshProUGUI generalName;    //武将名
    [SerializeField]
    TextMeshProUGUI catDesc;        //武将の説明文

    public void Init(ConstCardData cardData)
    {
        cardChara.faceID = cardData.nImageId;
        catName.text = LocalizationManager.instance.GetLocalizedValue("MSG_BUSHO_CATNAME_" + cardData.id);
        // The name line joins a label string and the general's name.
        generalName.text = LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_BUSHO_NAME_COLON") + LocalizationManager.instance.GetLocalizedValue("MSG_BUSHO_NAME_" + cardData.id);
        // The history key pads the id to four digits, e.g. id 12 gives
        // MSG_CARD_CHARACTER_HISTORY_0012.
        catDesc.text = LocalizationManager.instance.GetLocalizedValue("MSG_CARD_CHARACTER_HISTORY_" + cardData.id.ToString("0000"));
    }
}
