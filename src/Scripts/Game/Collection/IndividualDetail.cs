/*
 * Shows one cat's collection page. Init fills a scroll list with a card face for each complete
 * card, highest nRank first, and a placeholder for each incomplete one. It then builds the child
 * and spouse ID lists and sets which of the info, family, like and dislike buttons are enabled.
 * Presses arrive through OnPushButton, which dispatches on the name part before the first
 * underscore. The dialogs read fields and lists that Init fills, so Init must run before any
 * button press.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using TMPro;
using UnityEngine.UI.Extensions.Examples;

public class IndividualDetail : MonoBehaviour
{
    [SerializeField]
    private CardFace cardFacePrefab;
    [SerializeField]
    private GameObject missingFacePrefab;
	[SerializeField]
    private TextMeshProUGUI catName;
	[SerializeField]
    private UnityEngine.UI.ScrollRect scrollRect;
    [SerializeField]
	private KTUIButton infoButton;
	[SerializeField]
	private KTUIButton familyButton;
	[SerializeField]
	private KTUIButton likeButton;
	[SerializeField]
	private KTUIButton dislikeButton;
	
	/// <summary>
	/// Set by Init and read by the Info and Family dialogs.
	/// </summary>
	private ConstCardBaseData cardBaseData;
	private List<ConstCardData> cardDataList;
    private List<CardFace> cardFaceList = new List<CardFace>();
    private List<GameObject> missingFaceList = new List<GameObject>();
	/// <summary>
	/// Filled by Init from the released cards, with no duplicate IDs.
	/// </summary>
	private List<int> childIDList = new List<int>();
	private List<int> spouseIDList = new List<int>();
	
	public void Init(ConstCardBaseData cardBaseData, List<ConstCardData> cardDataList, bool unlocked)
	{
		this.cardBaseData = cardBaseData;
		this.cardDataList = cardDataList;
		// A locked cat shows a placeholder instead of its name.
		catName.text = unlocked ? cardBaseData.GetCatName() : "？？？？？？？？";
		// Objects from an earlier Init are destroyed and the lists cleared, so Init can be called
		// again to rebuild the page.
		foreach(var card in cardFaceList)
			Destroy(card.gameObject);
		foreach(var missingFace in missingFaceList)
			Destroy(missingFace);
		cardFaceList.Clear();
        missingFaceList.Clear();
        childIDList.Clear();
        spouseIDList.Clear();
        // Sorting a copy leaves the caller's list order intact. The comparer is reversed, so rank
        // 5 comes before rank 3.
        var sortedList = new List<ConstCardData>(cardDataList);
		sortedList.Sort((a, b) => {
			return b.nRank.CompareTo(a.nRank);
		});
		for(var i = 0; i < sortedList.Count; ++i)
		{
			var data = sortedList[i];
			if(data.IsComplete())
			{
				var face = Instantiate(cardFacePrefab, scrollRect.content);
				// The added button reports to this object. A face named Card_12 reaches
				// OnPushButton as type Card with index 12.
				face.gameObject.AddComponent<KTUIButton>().messageReciever = gameObject;
				face.name = "Card_" + data.id;
				face.SetCardFace(data);
				cardFaceList.Add(face);
			}
			else
			{
				var missingFace = Instantiate(missingFacePrefab, scrollRect.content);
				missingFaceList.Add(missingFace);
			}
		}
        // A non-zero nMarriageIndex is this cat's own spouse; zero means none.
        if (cardBaseData.nMarriageIndex != 0)
        {
            spouseIDList.Add(cardBaseData.nMarriageIndex);
        }
		for (var i = 0; i < Collection.Instance.releasedCardList.Count; ++i)
		{
			var baseData = Collection.Instance.releasedCardList[i];
			// Scanning stops at the first null entry, so later entries are not checked.
			if (baseData == null) break;
			// Children and spouses are found in reverse: any released cat that names this one as
			// father, mother or spouse.
			if (baseData.nFatherIndex == cardBaseData.id || baseData.nMotherIndex == cardBaseData.id)
			{
				if (!childIDList.Contains(baseData.id))
					childIDList.Add(baseData.id);
			}
			if (baseData.nMarriageIndex == cardBaseData.id)
			{
				if (!spouseIDList.Contains(baseData.id))
					spouseIDList.Add(baseData.id);
			}
		}
		infoButton.disable = !unlocked; 
		// Family is disabled when the cat is locked or nothing can be listed: no released father,
		// no released mother, no child and no spouse. For example, father 0 with a released mother
		// still enables it.
		familyButton.disable = !unlocked ||
		((cardBaseData.nFatherIndex == 0 || !Collection.Instance.releasedCardIDList.Contains(cardBaseData.nFatherIndex))
		&& (cardBaseData.nMotherIndex == 0 || !Collection.Instance.releasedCardIDList.Contains(cardBaseData.nMotherIndex))
		&& childIDList.Count == 0 && spouseIDList.Count == 0);
		likeButton.disable = true;
		if(unlocked)
		{
			// Enabled at the first non-zero liked ID that is released.
			for(var i = 0; i < cardBaseData.nLike.Length; ++i)
			{
				if(cardBaseData.nLike[i] != 0 && Collection.Instance.releasedCardIDList.Contains(cardBaseData.nLike[i])){
					likeButton.disable = false;
					break;
				}
			}
		}
		dislikeButton.disable = true;
		if(unlocked)
		{
			for(var i = 0; i < cardBaseData.nDislike.Length; ++i)
			{
				if(cardBaseData.nDislike[i] != 0 && Collection.Instance.releasedCardIDList.Contains(cardBaseData.nDislike[i])){
					dislikeButton.disable = false;
					break;
				}
			}
		}
    }
	
	public void OnPushButton(string name)
	{
		// The index is used only in the Card case, where it selects the card data to open.
		string type = name.SplitName(0, '_');
		int index = name.SplitNameInt(1, '_');
		if(type == "Info")
			Info();
		else if(type == "Family")
			Family();
		else if(type == "Like")
			Like();
		else if(type == "Dislike")
			Dislike();
		else if(type == "Card")
			KTUIRoot.CardDetail(ConstData.Instance.cardData[index]);
	}

    private void Info()
    {
        var str = string.Empty;
        // The Japanese text takes an extra reading argument after the name, so the two argument
        // lists differ by one.
        if (LocalizationManager.GetLanguage() == LocalizationType.jpn)
        {
            // Only the first entry of cardDataList supplies the name and reading.
            str = string.Format(LocalizationManager.GetValue("MSG_COLLECTION_DIALOGBODY_INDIVIDUAL_INFO"),
             cardDataList[0].GetName(), cardDataList[0].GetRead(), cardBaseData.GetCatName(), cardBaseData.GetTroopType(),
             cardBaseData.GetOccupation(), cardBaseData.GetPersonality(), cardBaseData.GetCatBreed(), cardBaseData.GetDaimyo());
        }
        else
        {
            str = string.Format(LocalizationManager.GetValue("MSG_COLLECTION_DIALOGBODY_INDIVIDUAL_INFO"),
             cardDataList[0].GetName(), cardBaseData.GetCatName(), cardBaseData.GetTroopType(),
             cardBaseData.GetOccupation(), cardBaseData.GetPersonality(), cardBaseData.GetCatBreed(), cardBaseData.GetDaimyo());
        }
        KTUIRoot.Confirm(LocalizationManager.GetValue("MSG_COLLECTION_INDIVIDUAL_INFO"), str, "MSG_GENERAL_CLOSE", TextAlignmentOptions.Left);
    }

    private void Family()
    {
        var childStr = new StringBuilder();
        if (childIDList.Count > 0)
        {
            foreach (var childID in childIDList)
            {
                childStr.Append(LocalizationManager.instance.GetLocalizedValue("MSG_BUSHO_BASE_CATNAME_" + childID));
                // A separator follows each name, and the last one is removed below. IDs 3 and 7
                // give "name3，name7".
                childStr.Append("，");
            }
            childStr.Remove(childStr.Length - 1, 1);
        }
        else
        {
            // A dash stands in when the cat has no children.
            childStr.Append("ー");
        }

        var spouseStr = new StringBuilder();
        if (spouseIDList.Count > 0)
        {
            foreach (var spouseID in spouseIDList)
            {
                spouseStr.Append(LocalizationManager.instance.GetLocalizedValue("MSG_BUSHO_BASE_CATNAME_" + spouseID));
                spouseStr.Append("，");
            }
            spouseStr.Remove(spouseStr.Length - 1, 1);
        }
        else
        {
            spouseStr.Append("ー");
        }
        // A parent shows as a dash when its index is zero or that card is not released.
        var str = string.Format(LocalizationManager.GetValue("MSG_COLLECTION_DIALOGBODY_INDIVIDUAL_FAMILY"),
         (cardBaseData.nFatherIndex == 0 || !Collection.Instance.releasedCardIDList.Contains(cardBaseData.nFatherIndex)) ? "ー" : LocalizationManager.GetValue("MSG_BUSHO_BASE_CATNAME_" + cardBaseData.nFatherIndex),
         (cardBaseData.nMotherIndex == 0 || !Collection.Instance.releasedCardIDList.Contains(cardBaseData.nMotherIndex)) ? "ー" : LocalizationManager.GetValue("MSG_BUSHO_BASE_CATNAME_" + cardBaseData.nMotherIndex), childStr, spouseStr);
        KTUIRoot.Confirm(LocalizationManager.GetValue("MSG_COLLECTION_INDIVIDUAL_FAMILY"), str, "MSG_GENERAL_CLOSE", TextAlignmentOptions.Left);
    }
	
	private void Like()
	{
		// Five slots that start empty, so any slot without a match formats as empty text. j
		// advances only for liked IDs that are non-zero and released.
		var str = new string[] { string.Empty, string.Empty, string.Empty, string.Empty, string.Empty };
		for(int i = 0, j = 0; i < cardBaseData.nLike.Length; ++i)
		{
			if(cardBaseData.nLike[i] != 0 && Collection.Instance.releasedCardIDList.Contains(cardBaseData.nLike[i]))
				str[j++] = LocalizationManager.GetValue("MSG_BUSHO_BASE_CATNAME_" + cardBaseData.nLike[i]);
		}
		// The string array is passed as the params argument array, so slot k fills placeholder
		// {k}.
		var body = string.Format(LocalizationManager.GetValue("MSG_COLLECTION_DIALOGBODY_INDIVIDUAL_LIKE&DISLIKE"), str);
		KTUIRoot.Confirm(LocalizationManager.GetValue("MSG_COLLECTION_INDIVIDUAL_LIKE"), body, "MSG_GENERAL_CLOSE", TextAlignmentOptions.Center);
    }
	
	private void Dislike()
	{
		// Same slot scheme as Like, applied to nDislike.
		var str = new string[] { string.Empty, string.Empty, string.Empty, string.Empty, string.Empty };
		for(int i = 0, j = 0; i < cardBaseData.nDislike.Length; ++i)
		{
			if(cardBaseData.nDislike[i] != 0 && Collection.Instance.releasedCardIDList.Contains(cardBaseData.nDislike[i]))
            {
				str[j++] = LocalizationManager.GetValue("MSG_BUSHO_BASE_CATNAME_" + cardBaseData.nDislike[i]);
            }
		}
		var body = string.Format(LocalizationManager.GetValue("MSG_COLLECTION_DIALOGBODY_INDIVIDUAL_LIKE&DISLIKE"), str);
		KTUIRoot.Confirm(LocalizationManager.GetValue("MSG_COLLECTION_INDIVIDUAL_DISLIKE"), body, "MSG_GENERAL_CLOSE", TextAlignmentOptions.Center);
	}
}
