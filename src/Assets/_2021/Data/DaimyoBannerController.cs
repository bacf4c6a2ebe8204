/*
 * Fills one request banner from the constant request-detail table and keeps its enabled and
 * darkened state in step with the player's food. Init must run first. It stores detailID, foodCost
 * and the isDetail and isEnd flags, which InitUnlockDetails, OnUpdate and the Details button all
 * read. OnUpdate then recomputes the blocked state every frame, so a change in food greys out or
 * re-enables the banner without another Init call.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class DaimyoBannerController : KTUIListButton
{
    public GameObject dungeonTag;
    public TextMeshProUGUI titleTextDungeon;
    public TextMeshProUGUI titleText;
    public RectTransform foodIcon;
    public TMP_Text foodCostNum;
    public GameObject[] difficultyStars;
    public TMP_Text detailText;
    public RectTransform positions;
    public KTUIButton detail;
    public ShrineRequestDetailController masterRequestDetail;
    public GameObject newIcon;
    public TMP_Text clearIcon;
    public GameObject dark;

    [HideInInspector]
    public int detailID;
    [HideInInspector]
    public int diff;
    [HideInInspector]
    public int foodCost;
    private bool isDetail;
    private bool isEnd;

    protected override void OnStart()
    {
        base.OnStart();
    }

    /// <summary>
    /// isDetail hides the Details button and turns the banner into a display that cannot be
    /// pressed; isEnd hides the food cost. Either flag also suppresses the new, clear and dark
    /// overlays.
    /// </summary>
    public void Init(int rdid, bool isDetail = false, bool isEnd = false)
    {
        this.isDetail = isDetail;
        this.isEnd = isEnd;
        ConstRequestDetailData crdd = ConstData.Instance.requestDetailData[rdid] as ConstRequestDetailData;
        // Type 2 requests put the title in the dungeon field and show the dungeon tag; other types
        // use the plain title field. The key pads the id to three digits, so id 5 looks up
        // MSG_DAIMYO_REQUEST_005, and if the lookup returns its not-found text, the padded id
        // itself is shown.
        if (crdd.type == 2)
        {
            titleText.text = string.Empty;
            titleTextDungeon.text = LocalizationManager.instance.GetLocalizedValue("MSG_DAIMYO_REQUEST_" + rdid.ToString("D3"));
            if (titleTextDungeon.text == "Localized text not found")
            {
                titleTextDungeon.text = rdid.ToString("D3");
            }
            dungeonTag.SetActive(true);
        }
        else
        {
            titleText.text = LocalizationManager.instance.GetLocalizedValue("MSG_DAIMYO_REQUEST_" + rdid.ToString("D3"));
            if (titleText.text == "Localized text not found")
            {
                titleText.text = rdid.ToString("D3");
            }
            dungeonTag.SetActive(false);
        }
        detailID = crdd.id;
        foodCost = crdd.rice_start;
        foodCostNum.text = foodCost.ToString();
        diff = crdd.difficulty;
        // Needs at least seven entries in difficultyStars. Star i is shown while i < diff, so a
        // difficulty of 3 lights stars 0 to 2 and hides the rest.
        for (int i = 0; i < 7; i++)
        {
            difficultyStars[i].SetActive(i < diff);
        }
        if (isDetail)
        {
            detail.gameObject.SetActive(false);
            isUseDisablePlate = false;
            disable = true;
        }
        if (isEnd)
        {
            foodCostNum.gameObject.SetActive(false);
            foodIcon.gameObject.SetActive(false);
        }
        // The banner is blocked only when the cost exceeds both the cap and the current stock.
        // With a cap of 100 and 120 food on hand, a cost of 110 stays usable but a cost of 130 is
        // blocked.
        if (foodCost > GameData.Instance.playerData.nMaxFood && foodCost > GameData.Instance.playerData.nFood)
        {
            disable = true;
            dark.SetActive(!isDetail && !isEnd);
        }
        // The new marker appears for requests never attempted and the clear marker for cleared
        // ones; neither appears in detail or end mode.
        newIcon.SetActive(!GameData.Instance.playerRequestData.isRequestChallenged(rdid) && !isEnd && !isDetail);
        clearIcon.text = LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_CLEAR") + LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_EXCLAMATION_FULL_WIDTH");
        clearIcon.gameObject.SetActive(GameData.Instance.playerRequestData.isRequestCleared(rdid) && !isEnd && !isDetail);
    }

    /// <summary>
    /// Reads detailID, so it only works after Init. A prerequisite of kind 1 shows the unlock
    /// condition formatted with prereq_value and moves the block to y 89; any other kind clears the
    /// text and uses y 74.
    /// </summary>
    public void InitUnlockDetails()
    {
        ConstRequestDetailData crdd = ConstData.Instance.requestDetailData[detailID] as ConstRequestDetailData;
        if (crdd.prereq_id == 1)
        {
            positions.anchoredPosition = new Vector2(0, 89);
            detailText.text = string.Format(LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_UNLOCK_CONDITION"),
                crdd.prereq_value);
        }
        else
        {
            positions.anchoredPosition = new Vector2(0, 74);
            detailText.text = string.Empty;
        }
    }

    // EventSystem Action
    void OnPushButton(string name)
    {
        if (name == "Details")
        {
            // Opens a fresh detail dialog for the request this banner was last initialised with.
            ShrineRequestDetailController shrdc = Instantiate(masterRequestDetail) as ShrineRequestDetailController;
            shrdc.Init(detailID);
        }
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();
        // Applies the same blocking rule as Init each frame. When food is sufficient, disable
        // falls back to isDetail or isEnd, so its value ends up set by this rule and those two
        // flags alone.
        if (foodCost > GameData.Instance.playerData.nMaxFood && foodCost > GameData.Instance.playerData.nFood)
        {
            disable = true;
            dark.SetActive(!isDetail && !isEnd);
        }
        else
        {
            disable = isDetail | isEnd;
            dark.SetActive(false);
        }
    }
}
