/*
 * Keeps a pool of row objects matching the shop data. Rows are reused by index, missing ones are
 * cloned from the master row and wired to the controller, and surplus rows are destroyed. After
 * that, the occlusion scroll view rebuilds its layout.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI.Extensions;

public class BillingItemDescList : MonoBehaviour
{
    [SerializeField] BillingItemDesc billingItemDescMaster;
    public UI_ScrollRectOcclusion scrollRect;

    public Transform content;

    private List<BillingItemDesc> listBillingItemDesc;

    [SerializeField]
    BillingDialogController controller;

    private void Awake()
    {
        listBillingItemDesc = new List<BillingItemDesc>();
    }

    public void updateBillingItemDesc(ShopData[] kobanDataList)
    {
        int i = 0;
        for (; i < kobanDataList.Length; i++)
        {
            BillingItemDesc billingItemDesc = null;
            if (listBillingItemDesc.Count <= i)
            {
                billingItemDesc = Instantiate(billingItemDescMaster);
                billingItemDesc.transform.SetParent(content, false);
                billingItemDesc.controller = controller;
                listBillingItemDesc.Add(billingItemDesc);
            }
            else
            {
                billingItemDesc = listBillingItemDesc[i];
                billingItemDesc.gameObject.SetActive(true);
            }

            billingItemDesc.UpdateBillingItemDesc(kobanDataList[i]);
        }

        // i stays at the data length, and each removal shifts the next surplus row into slot i;
        // e.g. 5 rows and 2 entries removes index 2 three times.
        while (i < listBillingItemDesc.Count)
        {
            var removing = listBillingItemDesc[i].gameObject;
            listBillingItemDesc.Remove(listBillingItemDesc[i]);
            DestroyImmediate(removing);
        }
        if(scrollRect != null)
        {
            // The layout is rebuilt after the rows change, so the occlusion scroller sees the new
            // content.
            scrollRect.BuildLayout();
        }
    }
}
