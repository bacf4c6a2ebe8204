/*
 * Fills one row of the helper picker from a HelperData record and lets the player toggle that
 * helper as a favourite. Assigning itemData runs OnChangeItemData, which splits on
 * helperNpcDataId. Player helpers get a name, level, relative last-played time, relationship icons
 * and self-intro, while NPC helpers get a prefixed name and hidden relationship controls. Both
 * paths create the card face once, reuse it afterwards, and add a bonus for skills matching the
 * current request's killer skills, so GameWorkData.chosenRequestDetailId must point at a valid
 * request detail before data is assigned. The favourite button runs a network coroutine that flips
 * the flag only on success.
 */
using System.Collections;
using TMPro;
using UnityEngine;

public class EventFriendItemController : MonoBehaviour
{
    /// <summary>
    /// Backing field; toggleFavourite writes isFavourite on it directly, bypassing the setter, so
    /// the row is not fully redrawn after a toggle.
    /// </summary>
    private HelperData _itemData;
    public TMP_Text friendName;
    public TMP_Text friendLv;
    public TMP_Text friendSelfInto;
    public TMP_Text friendLastPlayed;
    public CardFace masterCardFace;
    public Transform cardFacePos;
    /// <summary>
    /// Clone of masterCardFace under cardFacePos, created on the first assignment and reused
    /// afterwards so reassigning data never stacks card faces.
    /// </summary>
    private CardFace cardFace;
    public EventFriendCardLevel friendCardLevel;
    public GameObject me;
    public GameObject them;
    public GameObject favBtn;
    public GameObject favOnBtn;
    public KTUIButton btnChoose;

    /// <summary>
    /// Setting this redraws the row at once; assigning null stores it but leaves the current
    /// display untouched, because OnChangeItemData ignores null.
    /// </summary>
    public HelperData itemData {
        set {
            _itemData = value;
            OnChangeItemData();
        }

        get { return _itemData; }
    }

    public void OnPushButton(string name)
    {
        // Only the OkiniOff button is handled; any other name is ignored.
        switch (name)
        {
            case "OkiniOff":
                StartCoroutine(toggleFavourite());
                break;
        }
    }

    /// <summary>
    /// データが変更された
    /// </summary>
    protected void OnChangeItemData()
    {
        if (itemData != null)
        {
            // A helperNpcDataId of zero or below marks a player helper; positive values take the
            // NPC branch.
            if (itemData.helperNpcDataId <= 0)
            {
                friendName.text = itemData.name;
                friendLv.text = itemData.level.ToString();
                // Seconds between HelperFactory.currentTime and the helper's last update, then
                // stepped down through minutes, hours and days until a unit fits.
                var diff = (GameFuncs.DateTimeParse(HelperFactory.currentTime) - GameFuncs.DateTimeParse(itemData.lastUpdated)).TotalSeconds;
                // Anything under a minute shows as 1 minute ago rather than 0.
                if (diff < 60)
                {
                    friendLastPlayed.text = string.Format(
                        LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_MINUTES_AGO"), 1);
                }
                else
                {
                    // Example: 2700 seconds becomes 45 minutes; F0 formats without decimals.
                    diff = diff / 60f;
                    if (diff < 60)
                    {
                        friendLastPlayed.text = string.Format(
                            LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_MINUTES_AGO"),
                            diff.ToString("F0"));
                    }
                    else
                    {
                        diff = diff / 60;
                        if (diff < 24)
                        {
                            friendLastPlayed.text = string.Format(
                                LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_HOURS_AGO"),
                                diff.ToString("F0"));
                        }
                        else
                        {
                            // Example: 259200 seconds becomes 4320 minutes, then 72 hours, then 3
                            // days; anything past 999 days is shown as 999.
                            diff = diff / 24;
                            if (diff > 999) diff = 999;
                            friendLastPlayed.text = string.Format(
                                LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_DAYS_AGO"),
                                diff.ToString("F0"));
                        }
                    }
                }
                if (cardFace == null)
                {
                    cardFace = Instantiate<CardFace>(masterCardFace, cardFacePos);
                }

                cardFace.SetCardFace(itemData.cardData, false);
                cardFace.UpdateLevel();

                // カードフェイスブーストの処理
                ConstRequestData requestData = ConstData.Instance.requestData[ConstData.Instance.requestDetailData[GameWorkData.Instance.chosenRequestDetailId].request_id];
                // When the chosen request defines killer skills, each of the card's three skill
                // slots is compared against each of the three killer skill ids.
                if (requestData.hasKillerSkill())
                {
                    float nKoukenBonus = 0;
                    for (int i = 0; i < 3; ++i)
                        for (int j = 0; j < 3; j++)
			            {
                            // Empty slots (index 0 or below) are skipped; every matching slot and
                            // killer pair adds its rate, so a rate of 50 matched by two slots
                            // gives a bonus of 1.0.
                            if (cardFace.cardData.nSkillIndex[i] > 0 && ConstData.Instance.skillData[cardFace.cardData.nSkillIndex[i]].nSkillBaseId
                                == requestData.getKillerSkillId(j))
                            {
                                nKoukenBonus += (requestData.getKillerSkillRate(j) / 100.0f);
                            }
                        }

                    cardFace.UpdateKoukenBonus(nKoukenBonus);
                }

                // me and favBtn follow isTarget, them follows isFollow; any positive byte counts
                // as set.
                me.SetActive(itemData.isTarget > 0);
                them.SetActive(itemData.isFollow > 0);
                favBtn.SetActive(itemData.isTarget > 0);
                favOnBtn.SetActive(itemData.isFavourite > 0);
                friendSelfInto.text = itemData.selfIntro;
            }
            else
            {
                // NPC rows use the NPC label both as a name prefix and in place of the last-played
                // time.
                friendName.text = LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_NPC") + itemData.name;
                friendLv.text = itemData.level.ToString();
                friendLastPlayed.text = LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_NPC");
                if (cardFace == null)
                {
                    cardFace = Instantiate<CardFace>(masterCardFace, cardFacePos);
                }

                cardFace.SetCardFace(itemData.cardData, false);
                cardFace.UpdateLevel();

                // カードフェイスブーストの処理
                ConstRequestData requestData = ConstData.Instance.requestData[ConstData.Instance.requestDetailData[GameWorkData.Instance.chosenRequestDetailId].request_id];
                // Same killer-skill bonus as the player branch.
                if (requestData.hasKillerSkill())
                {
                    float nKoukenBonus = 0;
                    for (int i = 0; i < 3; ++i)
                        for (int j = 0; j < 3; j++)
                        {
                            if (cardFace.cardData.nSkillIndex[i] > 0 && ConstData.Instance.skillData[cardFace.cardData.nSkillIndex[i]].nSkillBaseId
                                == requestData.getKillerSkillId(j))
                            {
                                nKoukenBonus += (requestData.getKillerSkillRate(j) / 100.0f);
                            }
                        }

                    cardFace.UpdateKoukenBonus(nKoukenBonus);
                }

                // Relationship and favourite controls are hidden for NPCs and the self-intro is
                // cleared.
                me.SetActive(false);
                them.SetActive(false);
                favBtn.SetActive(false);
                friendSelfInto.text = string.Empty;
            }
        }
    }

    private IEnumerator toggleFavourite()
    {
        // Sends only the helper's uid, with fade and progress display enabled before waiting on
        // the request.
        AsyncProcess toggleReq = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_ToggleFavoriteStatus, NetworkReceiveData_ToggleFavoriteStatus>(
            new NetworkSendData_ToggleFavoriteStatus{ t_uid = _itemData.uid  }));
        toggleReq.m_isFade = toggleReq.m_isShowProgress = true;
        yield return toggleReq.WaitEnd();
        if (toggleReq.isSuccess)
        {
            NetworkReceiveData_ToggleFavoriteStatus receivedData = (toggleReq.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_ToggleFavoriteStatus>).recieveData;
            // Only a successful request with a positive istg flips the local flag between 0 and 1
            // and updates the on-icon; otherwise the row is unchanged.
            if (receivedData.istg > 0)
            {
                _itemData.isFavourite = itemData.isFavourite > 0 ? (byte)0 : (byte)1;
                favOnBtn.SetActive(itemData.isFavourite > 0);
            }
        }
    }

}
