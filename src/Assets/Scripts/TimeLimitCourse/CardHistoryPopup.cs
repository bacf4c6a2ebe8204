/*
 * Fills a card's profile popup with portrait, personality line, reading, name, slogan and history,
 * from either a player card or constant master data.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class CardHistoryPopup : MonoBehaviour {
    [SerializeField]
    private CardCharaIcon cardChara;
    [SerializeField]
    private TextMeshProUGUI personality;
    [SerializeField]
    private TextMeshProUGUI yomigana;
    [SerializeField]
    private TextMeshProUGUI catName;
    [SerializeField]
    private TextMeshProUGUI slogan;
    [SerializeField]
    private TextMeshProUGUI history;

	public void Init(CardData cardData)
    {
        // Player card data already carries its texts, so they are copied as is.
        cardChara.faceID = cardData.nImageId;
        personality.text = cardData.personality;
        yomigana.text = cardData.yomigana;
        catName.text = cardData.name;
        slogan.text = cardData.slogan;
        history.text = cardData.history;
    }

    public void Init(ConstCardData constCardData)
    {
		cardChara.faceID = constCardData.nImageId;
        // Keys for lines, slogan and history pad the id to four digits, while reading and name
        // keys use it unpadded: id 12 gives MSG_CARD_CHARACTER_LINES_0012 but MSG_BUSHO_NAME_12.
        personality.text = LocalizationManager.instance.GetLocalizedValue("MSG_CARD_CHARACTER_LINES_" + constCardData.id.ToString("0000"));
        yomigana.text = LocalizationManager.instance.GetLocalizedValue("MSG_BUSHO_READ_" + constCardData.id.ToString());
        catName.text = LocalizationManager.instance.GetLocalizedValue("MSG_BUSHO_NAME_" + constCardData.id.ToString());
        slogan.text = LocalizationManager.instance.GetLocalizedValue("MSG_CARD_CHARACTER_SLOGAN_" + constCardData.id.ToString("0000"));
        history.text = LocalizationManager.instance.GetLocalizedValue("MSG_CARD_CHARACTER_HISTORY_" + constCardData.id.ToString("0000"));
    }
}
