/*
 * Fills one profile ranking card from a ProfileRankData and, when pushed, opens the ranking scene
 * for that card's type. Init first writes a default current rank and value, which the wrestle and
 * war cases later overwrite. A switch on data.type then lays out the card: friendship shows the
 * current and previous month, mock hides the card body when unranked, and wrestle and war show a
 * last-played time. Init stores the ranking type as its last step, and OnPushButton reads it, so
 * Init must run before a push.
 */
using Helper;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ProfileRankingItem : MonoBehaviour
{
    public RequestBannerIcon daimyoBannerIcon;

    public RectTransform currentRank;
    public TMP_Text currRankValue;
    public TMP_Text currParamValue;
    public TMP_Text currRankText;
    public TMP_Text currParamText;

    public GameObject previousRank;
    public TMP_Text prevRankValue;
    public TMP_Text prevParamValue;
    public TMP_Text prevRankText;
    public TMP_Text prevParamText;

    public GameObject lastPlayed;
    public TMP_Text lastPlayedValue;
    /// <summary>
    /// Set at the end of Init and read by OnPushButton to choose which ranking list to open.
    /// </summary>
    private RankingType rankingType;

    /// <summary>
    /// Only the mock case in Init shows this, and only when there is no positive rank, in place of
    /// the current rank block.
    /// </summary>
    public GameObject mockUnrank;

    public Image daimyoName;
    /// <summary>
    /// Only the war case touches this: it is shown when the parsed gun value is above zero and
    /// hidden otherwise.
    /// </summary>
    public GameObject sevenGun;

    /// <summary>
    /// Shape of the JSON string that the war case reads from newRank.param. JsonUtility maps keys
    /// to fields by name, so these field names must match the JSON keys.
    /// </summary>
    public class WarParam
    {
        public int bp;   //バトルポイント
        public int dm;   //大名
        public int gun;  //武器
    }

    public void  Init (ProfileRankData data) {
        daimyoBannerIcon.customBannerName = data.bannerName;
        // A positive status shows the aggregating message in both current fields instead of
        // numbers. The value text is then moved to the same x as the rank text.
        if (data.status > 0)
        {
            currRankValue.text = LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_AGGREGATING");
            currParamValue.text = LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_AGGREGATING");
            currParamValue.rectTransform.anchoredPosition = new Vector2(currRankValue.rectTransform.anchoredPosition.x, currParamValue.rectTransform.anchoredPosition.y);
        }
        else
        {
            // A rank of 0 or below counts as unranked, so the rank shows a dash and the value
            // shows 0. For example, rank 3 with param 1200 shows the third-place text and 1200.
            currRankValue.text = data.newRank.rank > 0 ? string.Format(LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_NTH_PLACE"), data.newRank.rank) : "-";
            currParamValue.text = data.newRank.rank > 0 ? data.newRank.param.ToString() : "0";
        }
        
        
        // The int type is cast to RankingType. A type with no case here keeps only the default
        // texts set above and is still stored for the button.
        switch ((RankingType)data.type)
        {
            case RankingType.DAIMYO_RELATION:
                previousRank.SetActive(true);
                // Friendship shows both the current and previous blocks, so the current block is
                // offset to y 40 while the previous block is shown with it.
                currentRank.anchoredPosition = new Vector2(0f, 40f);
                lastPlayed.SetActive(false);
                if (data.status > 0)
                {
                    prevRankValue.text = LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_AGGREGATING");
                    prevParamValue.text = LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_AGGREGATING");
                }
                else
                {
                    prevRankValue.text = data.oldRank.rank > 0 ? string.Format(LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_NTH_PLACE"), data.oldRank.rank) : "-";
                    prevParamValue.text = data.oldRank.rank > 0 ? data.oldRank.param.ToString() : "0";
                }
                currRankText.text = LocalizationManager.instance.GetLocalizedValue("MSG_PLAYER_RANKING_CURRENT_MONTH_FRIENDSHIP_PLACEMENT");
                currParamText.text = LocalizationManager.instance.GetLocalizedValue("MSG_PLAYER_RANKING_CURRENT_MONTH_FRIENDSHIP_POINTS");
                prevRankText.text = LocalizationManager.instance.GetLocalizedValue("MSG_PLAYER_RANKING_PREVIOUS_MONTH_FRIENDSHIP_PLACEMENT");
                prevParamText.text = LocalizationManager.instance.GetLocalizedValue("MSG_PLAYER_RANKING_PREVIOUS_MONTH_FRIENDSHIP_POINTS");
                break;
            case RankingType.MOCK:
                previousRank.SetActive(false);
                // Only a positive rank shows the current block, placed at the origin. Otherwise
                // the unranked placeholder replaces it and the labels stay as they were.
                if(data.newRank.rank > 0)
                {
                    currentRank.anchoredPosition = new Vector2(0f, 0f);
                    lastPlayed.SetActive(false);
                    currRankText.text = LocalizationManager.instance.GetLocalizedValue("MSG_PLAYER_RANKING_MOCKBATTLE_PLACEMENT");
                    currParamText.text = LocalizationManager.instance.GetLocalizedValue("MSG_PLAYER_RANKING_MOCKBATTLE_REPUTATION");
                }
                else
                {
                    mockUnrank.SetActive(true);
                    currentRank.gameObject.SetActive(false);
                }
                break;
            case RankingType.WRESTLE:
                previousRank.SetActive(false);
                currentRank.anchoredPosition = new Vector2(0f, 0f);
                lastPlayed.SetActive(true);
                
                // Wrestle swaps the roles of the two texts. The value text shows a tier name
                // looked up by rank, so rank 2 reads MSG_WRESTLE_TIER_2, and the rank text shows
                // the raw param string with its x moved to the value text's.
                currParamValue.transform.localScale = Vector3.one;
                currParamValue.text = LocalizationManager.instance.GetLocalizedValue("MSG_WRESTLE_TIER_" + data.newRank.rank.ToString());
                currRankValue.rectTransform.anchoredPosition = new Vector2(currParamValue.rectTransform.anchoredPosition.x, currRankValue.rectTransform.anchoredPosition.y);
                currRankValue.text = data.newRank.param;
                currParamText.text = LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_RANKING");
                currRankText.text = LocalizationManager.instance.GetLocalizedValue("MSG_WRESTLE_HIGHEST_SCORE");
                // Elapsed minutes are shown in the largest whole unit, truncated by integer
                // division. For example, 3000 gives 3000 / 1440 = 2 days, 90 gives 1 hour and 45
                // gives 45 minutes.
                if (data.lastUpdatedMinute >= 1440)
                {
                    lastPlayedValue.text = string.Format(LocalizationManager.GetValue("MSG_GENERAL_DAYS_AGO"), data.lastUpdatedMinute / 1440);
                }
                else if (data.lastUpdatedMinute >= 60)
                {
                    lastPlayedValue.text = string.Format(LocalizationManager.GetValue("MSG_GENERAL_HOURS_AGO"), data.lastUpdatedMinute / 60);
                }
                else
                {
                    lastPlayedValue.text = string.Format(LocalizationManager.GetValue("MSG_GENERAL_MINUTES_AGO"), data.lastUpdatedMinute);
                }
                break;
            case RankingType.WAR:
                previousRank.SetActive(false);
                currentRank.anchoredPosition = new Vector2(0f, 0f);
                lastPlayed.SetActive(true);

                // Here newRank.param holds JSON for a WarParam. Its bp becomes the shown value,
                // while dm and gun drive the name sprite and the gun marker below.
                WarParam warParams = JsonUtility.FromJson<WarParam>(data.newRank.param);
                currParamValue.text = warParams.bp.ToString();
                currRankValue.text = data.newRank.rank > 0 ? string.Format(LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_NTH_PLACE"), data.newRank.rank) : "-";
                currParamText.text = LocalizationManager.instance.GetLocalizedValue("MSG_WAR_POINTS_HIGHEST");
                currRankText.text = LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_PLACEMENT");
                // Uses the same day, hour and minute rule as the wrestle case.
                if (data.lastUpdatedMinute >= 1440)
                {
                    lastPlayedValue.text = string.Format(LocalizationManager.GetValue("MSG_GENERAL_DAYS_AGO"), data.lastUpdatedMinute / 1440);
                }
                else if (data.lastUpdatedMinute >= 60)
                {
                    lastPlayedValue.text = string.Format(LocalizationManager.GetValue("MSG_GENERAL_HOURS_AGO"), data.lastUpdatedMinute / 60);
                }
                else
                {
                    lastPlayedValue.text = string.Format(LocalizationManager.GetValue("MSG_GENERAL_MINUTES_AGO"), data.lastUpdatedMinute);
                }
                daimyoName.gameObject.SetActive(true);
                // dm is reduced by one before the lookup, so dm 1 asks for sprite index 0.
                daimyoName.sprite = SpriteCorrecter.GetDaimyoNames80(warParams.dm - 1);
                sevenGun.SetActive(warParams.gun >0);
                break;
        }

        rankingType = (RankingType)data.type;
    }

    /// <summary>
    /// Receives the push message carrying the pushed button's name. Only the RankingList button
    /// reacts, opening the ranking scene on this card's stored type.
    /// </summary>
    private void OnPushButton (string name) {
        if (name == "RankingList") {
            CationRankingController.showRankingType = rankingType;
            // The ranking scene's back target becomes the current scene, unless the profile's own
            // back scene is the ranking scene, in which case the earlier back target is kept.
            if (Profile.backScene != CationGameController.GameScene.CationRanking)
            {
                CationRankingController.backScene = CationGameController.Instance.scene;
            }
            CationGameController.Instance.SceneReply_CationRanking();
        }
    }
}
