/*
 * Shows one cat's name and how many of its cards are complete. Pressing it opens the collection's
 * shared detail panel with the same data.
 */
using UnityEngine;
using TMPro;
using System.Collections.Generic;

public class Individual : MonoBehaviour
{
    [SerializeField]
    TextMeshProUGUI catName;
    [SerializeField]
    TextMeshProUGUI obtained;

    List<ConstCardData> cardDataList = null;
    int obtainedCount = 0;

    public ConstCardBaseData cardBaseData { get; private set; } = null;

    public int Init(ConstCardBaseData cardBaseData, List<ConstCardData> cardDataList)
    {
        this.cardBaseData = cardBaseData;
        this.cardDataList = cardDataList;

        // Reset so that calling Init again recounts rather than adds.
        obtainedCount = 0;
        foreach (ConstCardData cardData in cardDataList)
        {
            if (cardData.IsComplete())
            {
                obtainedCount++;
            }
        }

        // The name stays hidden until at least one card is complete.
        catName.text = obtainedCount > 0 ? cardBaseData.GetCatName() : "？？？？？？？？";
        obtained.text = obtainedCount + "/" + cardDataList.Count;
        return obtainedCount;
    }

    public void OnPushButton(string name)
    {
        // Needs Collection.Instance to be set; the flag tells the detail whether anything is
        // obtained.
        Collection.Instance.individualDetail.Init(cardBaseData, cardDataList, obtainedCount > 0);
    }
}
