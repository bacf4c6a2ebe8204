/*
 * Search and update helpers over arrays of CardData that skip null slots. Lookup by uniqueID
 * returns the first match, lookup by catalog id collects all matches, and SetHelper moves the
 * helper flag.
 */
using System.Collections.Generic;

public static class CardDataArrayExtension {

    public static CardData GetCardFromUniqueID(this CardData[] cardList, uint uniqueID) {
        if (cardList == null) {
            return null;
        }
        for (int i = 0; i < cardList.Length; i++) {
            if (cardList[i] != null && cardList[i].uniqueID == uniqueID) {
                return cardList[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Returns null rather than an empty list, both for a null array and when no card has the id.
    /// </summary>
    public static List<CardData> GetCardListFromCardDataID(this CardData[] cardList, int cardDataID) {
        if (cardList == null) {
            return null;
        }
        List<CardData> retList = new List<CardData>();
        for (int i = 0; i < cardList.Length; i++) {
            if (cardList[i] != null && cardList[i].id == cardDataID) {
                retList.Add(cardList[i]);
            }
        }
        if (retList.Count <= 0) {
            return null;
        }
        return retList;
    }

    public static void UpdateCardDataByUniqueID(this CardData[] cardList, uint uniqueID, CardData.NetworkData _data) {
        if (cardList == null) {
            return;
        }
        for (int i = 0; i < cardList.Length; i++) {
            if (cardList[i] != null && cardList[i].uniqueID == uniqueID) {

                cardList[i].RecieveData(_data);
                break;
            }
        }
    }

    /// <summary>
    /// Clears isHelper only up to the first null slot, so cards after a gap keep their flag;
    /// helperCard is flagged even if it is not in the array.
    /// </summary>
    public static void SetHelper(this CardData[] cardList, CardData helperCard) {
        for (int i = 0; i < cardList.Length; i++) {
            if (cardList[i] == null) {
                break;
            }
            cardList[i].isHelper = false;
        }
        helperCard.isHelper = true;
    }
}
