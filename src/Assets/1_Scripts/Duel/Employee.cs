/*
 * Shows one hireable card entry and lets the player choose how many to hire. Init fills in the
 * card face, localized name, five property costs, expiry and remaining hire count, then runs
 * Update once. After that, Update runs every frame and compares count times each cost against the
 * player's holdings to colour the count text and gate the hire button. Button presses either
 * change count or open a popup, and OnEmploy hands the data and the chosen count to Employment.
 */
using System;
using TMPro;
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;

public class Employee : MonoBehaviour
{
    [HideInInspector]
    public EmployData employData;
    [SerializeField]
    private CardFace cardFacePrefab = null;

    [SerializeField]
    private EmployPopup employPopupPrefab = null;

    [SerializeField]
    private Transform cardFaceParent = null;

    [SerializeField]
    private TextMeshProUGUI[] property = new TextMeshProUGUI[5];

    [SerializeField]
    private TextMeshProUGUI catName = null;

    [SerializeField]
    private TextMeshProUGUI expire = null;

    [SerializeField]
    private TextMeshProUGUI employable = null;

    [SerializeField]
    private TextMeshProUGUI countText = null;

    [SerializeField]
    private ZENNEDEXButton employButton = null;

    [SerializeField]
    private GameObject caution = null;

    [SerializeField]
    private Material textMaterial = null;

    [SerializeField]
    private Material textRedMaterial = null;

    /// <summary>
    /// Number of units to hire. It starts at 1, Subtract keeps it at 1 or more, and Add caps it at
    /// 99 and at employData.nEmployableNum.
    /// </summary>
    private int count = 1;

    private void Update()
    {
        // Restores the normal state first each frame, so a warning raised while count was higher
        // clears once count drops back within the player's holdings.
        countText.fontSharedMaterial = textMaterial;
        caution.SetActive(false);
        employButton.disable = false;

        for (int i = 0; i < 5; i++)
        {
            // Cost scales with count: with a property cost of 300 and count 3, 900 is needed, so a
            // holding of 800 turns the count red, shows the caution and disables the button. One
            // failing property is enough, hence the break.
            if (count * employData.property[i] > GameData.Instance.playerData.GetProperty(i))
            {
                countText.fontSharedMaterial = textRedMaterial;
                caution.SetActive(true);
                employButton.disable = true;
                break;
            }
        }

        countText.text = count.ToString("N0");

        if (count == 0)
        {
            employButton.disable = true;
        }
    }

    public void Init(EmployData employData)
    {
        this.employData = employData;
        var cardData = ConstData.Instance.cardData[employData.nCardID];
        var cardBase = ConstData.Instance.cardBaseData[cardData.nCardBaseId];

        Instantiate(cardFacePrefab, cardFaceParent).SetCardFace(cardData, cardBase);
        catName.text = LocalizationManager.instance.GetLocalizedValue("MSG_BUSHO_CATNAME_" + cardData.id);

        for (int i = 0; i < 5; i++)
        {
            property[i].text = employData.property[i].ToString("N0");
        }

        // An empty expiry string hides the label. Otherwise the string must match the exact
        // pattern below in invariant culture, or ParseExact throws.
        if (employData.expiry == string.Empty)
        {
            expire.gameObject.SetActive(false);
        }
        else
        {
            expire.text = LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_EXPIRY") + ": " +
                string.Format(LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_UNTIL_DATE"),
                DateTime.ParseExact(employData.expiry, "yyyy/MM/dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture).ToJPTimeString()
                );
        }


        // A maximum of 0 hides the whole employable-count row by deactivating the label's parent.
        if (employData.nMaxEmployableNum == 0)
        {
            employable.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            employable.text = employData.nEmployableNum + "/" + employData.nMaxEmployableNum;
        }

        // Runs once now so the button state, caution and count text are correct before the first
        // frame.
        Update();

    }

    public void OnPushButton(string name)
    {
        if (name == "Subtract" || name == "Add")
        {
            if (name == "Subtract")
            {
                if (count > 1)
                {
                    count--;
                }

            }
            else if (name == "Add")
            {
                // Both limits apply: with nEmployableNum 5, Add stops at 5, and with a larger
                // value it stops at 99.
                if (count < 99 && count < employData.nEmployableNum)
                {
                    count++;
                }
            }
        }
        else if (name == "Employ")
        {
            // Passes the current count, this GameObject and the name of OnEmploy to the new popup.
            Instantiate(employPopupPrefab).Init(employData, count, gameObject, nameof(OnEmploy));
        }
        else if (name == "CardFace")
        {
            ZENNEDEXRoot.CardDetail(ConstData.Instance.cardData[employData.nCardID]);
        }
    }

    public void OnEmploy()
    {

        // Hands the data and the count held at the time of the call to the Employment singleton.
        Employment.Instance().OnEmploy(employData, count);
      
    }

}
