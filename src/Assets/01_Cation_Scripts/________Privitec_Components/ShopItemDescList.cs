/*
 * Builds the list of shop entries and reorders it. updateShopItemDesc replaces every child of
 * content with a fresh ShopItemDesc per ShopData and tracks them in listShopItemDesc. SortItems
 * sorts that list, then moves each entry's transform to the end in list order, so the on-screen
 * order follows the sort.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShopItemDescList : MonoBehaviour
{

    [SerializeField]
    private ShopItemDesc shopItemDescMaster;

    public Transform content;

    private List< ShopItemDesc> listShopItemDesc;
    
    private void Awake()
    {
        // Created in Awake, so updateShopItemDesc and SortItems always have a list to clear or
        // sort.
        listShopItemDesc = new List<ShopItemDesc>();
    }


    public void updateShopItemDesc(ShopData[] kobanDataList)
    {
        foreach (Transform child in content.transform)
        {
            // Unity defers Destroy to the end of the frame, so the old children still exist while
            // the new entries are added.
            Destroy(child.gameObject);
        }

        listShopItemDesc.Clear();

        for (int i = 0; i < kobanDataList.Length; i++)
        {
            ShopItemDesc newDesc = Instantiate(shopItemDescMaster);
            newDesc.transform.SetParent(content, false);
            // Data is set right after Instantiate, before the entry's Start runs, which OnStart in
            // ShopItemDesc relies on.
            newDesc.UpdateItemDesc(kobanDataList[i]);
            listShopItemDesc.Add(newDesc);
            
        }
    }
    
    public void SortItems(ShopItemDialogController.ShopItemSort shopItemSort)
    {
        listShopItemDesc.Sort(delegate (ShopItemDesc a, ShopItemDesc b)
        {
            int num = 0;
            ShopData lhs = a.shopCommandData;
            ShopData rhs = b.shopCommandData;

            switch (shopItemSort)
            {
                case ShopItemDialogController.ShopItemSort.Name:
                    // When both labels give the same SplitName(4, '_') part, differing labels are
                    // ordered by their SplitName(5, '_') parts compared as strings; otherwise the
                    // localized names are compared.
                    if(lhs.getShopItemNameLabel().SplitName(4, '_') == rhs.getShopItemNameLabel().SplitName(4, '_'))
                    {
                        if (lhs.getShopItemNameLabel() != rhs.getShopItemNameLabel())
                            num = lhs.getShopItemNameLabel().SplitName(5, '_').CompareTo(rhs.getShopItemNameLabel().SplitName(5, '_'));
                        else
                            num = 0;
                    }
                    else
                    {
                        num = LocalizationManager.instance.GetLocalizedValue(lhs.getShopItemNameLabel()).CompareTo(LocalizationManager.instance.GetLocalizedValue(rhs.getShopItemNameLabel()));
                    }
                    break;
                case ShopItemDialogController.ShopItemSort.Amount:
                    num = lhs.nCurc.CompareTo(rhs.nCurc);
                    break;
                case ShopItemDialogController.ShopItemSort.PriceIncreasing:
                    num = lhs.nPrice.CompareTo(rhs.nPrice);
                    break;
            }

            // Ties fall back to nCid, so entries with equal keys still get a fixed order from the
            // unstable List.Sort.
            if (num == 0)
                num = lhs.nCid.CompareTo(rhs.nCid);
            return num;
        });

        for (int i = 0; i < listShopItemDesc.Count; i++)
        {
            // Moving each entry to last, in sorted order, leaves the children laid out in that
            // order.
            listShopItemDesc[i].transform.SetAsLastSibling();
        }
    }
    
}
