/*
 * Opens the billing dialog for a food recovery item, but for stew and rice ball buttons only while
 * the matching event is running. The check goes by button name, ignoring case: "stew" needs
 * wrestling in session and "riceball" needs war in session. Otherwise a blocking notice is shown
 * and nothing opens. Names matching neither word open the dialog directly.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;


public class FoodRecoverShopButton : MonoBehaviour
{
    [SerializeField]
    GameObject PrefabBillingDialog;
    public IEnumerator OnPushButton(string name)
    {
        // "stew" is tested first, so a name containing both words follows the wrestling rule.
        if (name.ToLower().Contains("stew"))
        {
            if (GameWorkData.Instance.wrestleInfo.status != WrestleStatus.IN_SESSION)
            {
                var confirm = new KTUIConfirm.Blocked();
                yield return StartCoroutine(confirm.Confirm(LocalizationManager.instance.GetLocalizedValue("MSG_WRESTLE_DIALOGBODY_CANNOT_PARTICIPATE"), LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_WRESTLE"), null, KTUIYesNo.ButtonID.Yes));
                yield break;
            }
        }else if (name.ToLower().Contains("riceball"))
        { 
            if(GameWorkData.Instance.warInfo.status != WarStatus.IN_SESSION)
            {
                var confirm = new KTUIConfirm.Blocked();
                yield return StartCoroutine(confirm.Confirm(LocalizationManager.instance.GetLocalizedValue("MSG_WAR_DIALOGBODY_CANNOT_PARTICIPATE"), LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_WAR"), null, KTUIYesNo.ButtonID.Yes));
                yield break;
            }
        }

        var billingDialog = GameObject.Instantiate(PrefabBillingDialog);

    }
}
