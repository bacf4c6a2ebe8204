/*
 * Fills the dialog inherited from KTUIYesNo for a visitor: title from the building, body text with
 * the cat's name inserted, and an icon and amount for the reward.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class VisitorPopup : KTUIYesNo
{
    [SerializeField]
    private Sprite zeniIcon;

    [SerializeField]
    private Sprite nyapoIcon;

    [SerializeField]
    private Image resourceIcon;

    [SerializeField]
    private TextMeshProUGUI resourceText;

    public void Init(VillageBuildingData buildingData,string catName, int resourceID, int resourceAmount)
    {
        titleTMPText.text = buildingData.GetName();
        contentTMPText.text = String.Format(LocalizationManager.GetValue("MSG_VILLAGE_DIALOGBODY_ONSEN_VISIT"), catName);
        
        // Only resource IDs 8 and 7 change the icon; any other ID keeps the sprite the Image
        // already has.
        if (resourceID == 8)
            resourceIcon.sprite = zeniIcon;
        else if (resourceID == 7)
            resourceIcon.sprite = nyapoIcon;

        // E.g. an amount of 30 shows "X30".
        resourceText.text = "X" + resourceAmount;
    }
}
