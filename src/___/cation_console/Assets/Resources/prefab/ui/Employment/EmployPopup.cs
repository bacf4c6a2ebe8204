/*
 * Fills a yes/no popup that confirms employing a card. It builds the card face, formats the
 * localized question with the card's designation and the count, and shows each of the five
 * property values multiplied by the count. It then stores the receiver and method name that the
 * inherited yes button calls.
 */
using TMPro;
using UnityEngine;

public class EmployPopup : KTUIYesNo
{
    [SerializeField]
    private CardFace cardFacePrefab;

    [SerializeField]
    private Transform cardFaceParent;

    /// <summary>
    /// Init writes indices 0–4, so the array needs at least five texts.
    /// </summary>
    [SerializeField]
    private TextMeshProUGUI[] property = new TextMeshProUGUI[5];


    /// <summary>
    /// ポップアップを表示する
    /// </summary>
    public void Init(EmployData employData, int count, GameObject recieveObject, string yesMethod)
    {
        var cardData = ConstData.Instance.cardData[employData.nCardID];
        var cardBaseData = ConstData.Instance.cardBaseData[cardData.nCardBaseId];
        Instantiate(cardFacePrefab, cardFaceParent).SetCardFace(cardData, cardBaseData);
        contentTMPText.text = string.Format(LocalizationManager.GetValue("MSG_CARDSHOP_EMPLOY_YN"),
            LocalizationManager.instance.GetLocalizedValue("MSG_BUSHO_CATNAME_" + cardData.id), count);
        for (int i = 0; i < 5; ++i)
        {
            // Example: a property value of 1200 with count 3 shows 3600, grouped by the current
            // culture's thousands separator through the N0 format.
            property[i].text = (employData.property[i] * count).ToString("N0");
        }
        
        this.recieveObject = recieveObject;
        this.yesMethod = yesMethod;
    }
}
