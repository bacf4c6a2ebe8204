/*
 * Runs the result screen shown after a request ends. GetReady starts UpdateDaimyoResult. For
 * type-2 requests it first saves the outcome over the network and keeps the player's pre-save
 * level, exp and food. It then fills the affection and exp panels. On a win it plays popups and
 * count-up animations in sequence; on a loss it shows a defeat reason and a random hint. The
 * static fields carry state between this scene and others, and resultReady gates how OnPushButton
 * treats taps. Before resultReady is set, taps only speed up animations. After it, taps reveal
 * drops, play talks and leave the scene.
 */
using System;
using System.Collections;
using Galtavex;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CationDaimyoResultController : SceneMainBase
{
    /// <summary>
    /// Chooses the defeat message and the pool of hint ids in the loss branch. The turn and leader
    /// reasons share messages between battle and dungeon but draw from different hint sets.
    /// </summary>
    public enum DefeatReason
    {
        GIVEUP,
        BATTLE_TURN,
        BATTLE_LEADER,
        DUNGEON_TURN,
        DUNGEON_LEADER
    }

    /// <summary>
    /// Prefab used for each affection or contribution reward popup; a fresh copy is created per
    /// reward id and awaited until it destroys itself.
    /// </summary>
    public RewardPopupController masterAffectionReward;

    public DaimyoBannerController masterDaimyoBanner;

    private DaimyoBannerController daimyoBanner;

    public DaimyoFriendController masterDaimyoFriend;

    private DaimyoFriendController daimyoFriend;

    public RewardPopupController masterFirstClearReward;

    public GameObject affectionBase;

    public GameObject friendshipIcon;

    public GameObject contributionIcon;

    public PlayerLevelUpController masterPlayerLevelUp;

    private PlayerLevelUpController playerLevelUp;

    public TalkController masterTalk;

    private TalkController talk;

    public CardCharaIcon still;

    public Transform daimyoBannerPos;

    public TMP_Text requestGiverName;

    public Image friendLevel;

    public TMP_Text friendPointValue;

    public TMP_Text friendNextLevelValue;

    public TMP_Text friendPointAddValue;

    public TMP_Text affectionNextRewardValue;

    public TMP_Text playerLevelValue;

    public TMP_Text playerNextLevelValue;

    public TMP_Text playerLvAddValue;

    /// <summary>
    /// Exp still needed for the next level. It is set from the pre-save snapshot, then replaced
    /// after the exp animation; it is 0 at max level.
    /// </summary>
    private float playerNextLevel;

    public RectTransform playerExpBar;

    public GameObject winResult;

    public GameObject loseResult;

    public TMP_Text rewardZeniText;

    public TMP_Text rewardNyapoText;

    public ShrineDropListController dropList;

    public GameObject noDropText;

    public GameObject inviNextBtn;

    public GameObject nextBtn;

    /// <summary>
    /// showAffection and showExp are true only while their count-up coroutines run, so an early
    /// InviNext tap knows there is an animation to skip.
    /// </summary>
    private bool showAffection;

    private bool showExp;

    /// <summary>
    /// Set on the first InviNext tap after a win, so the next tap takes the finish path instead of
    /// starting the drop reveal again.
    /// </summary>
    private bool showDrops;

    /// <summary>
    /// Set by an InviNext tap during an animation. Each animation coroutine clears it when it ends,
    /// so it only affects the animation that was running.
    /// </summary>
    private bool skipAnim;

    /// <summary>
    /// Tween currently resizing the exp bar. OnPushButton kills it with completion so the bar jumps
    /// straight to its target width.
    /// </summary>
    private DG.Tweening.Tweener doAnime;

    public TMP_Text reasonForDefeat;

    public TMP_Text hintForVictory;

    public GameObject refuneMsg;

    /// <summary>
    /// Handle to the slow drop-reveal coroutine, kept so a later tap can stop it and reveal the
    /// rest at once.
    /// </summary>
    private Coroutine revealingDrops;

    /// <summary>
    /// Drop entries from the save response, consumed by DisplayResults.
    /// </summary>
    public static DropListData[] dropListData;

    public static int firstClearRequestDetailId = 0;

    /// <summary>
    /// Win flag: the code treats 1 as a win and 0 as a loss.
    /// </summary>
    public static byte isClear;

    /// <summary>
    /// Reward ids granted by the save response; entries of 0 or less are skipped when popups are
    /// shown.
    /// </summary>
    public static int[] affectionRewardId;

    public static int affectionPointInc;

    /// <summary>
    /// Affection value before this result was added. It is the start of the count-up and the lower
    /// bound when choosing which conversations to play.
    /// </summary>
    private int oldFriendLevel;

    /// <summary>
    /// Player level before the save. addingPlayerExp increments this static in place while
    /// animating level-ups. For requests that are not type 2 it is not refreshed here, so it must
    /// already hold a value.
    /// </summary>
    public static int bPlayerLevel;

    public static int bPlayerExp;

    public static int bPlayerFood;

    private bool showUnlockMock;

    private bool showUnlockVillage;

    /// <summary>
    /// Set before this scene loads; it is read only when isClear is not 1.
    /// </summary>
    public static DefeatReason defeatReason;

    /// <summary>
    /// Deck number treated as 1-based (deckData is indexed with deckId - 1); its leader card
    /// supplies the still image when the request has none.
    /// </summary>
    public static int deckId;

    /// <summary>
    /// result, reward and reason are panels cross-faded by OnPushButton. The reward and reason
    /// panels only receive input once their fade-in completes.
    /// </summary>
    [SerializeField]
    private CanvasGroup result;

    [SerializeField]
    private CanvasGroup reward;

    [SerializeField]
    private CanvasGroup reason;

    private ConstRequestData requestData;

    private ConstRequestDetailData requestDetailData;

    private FriendData friendData;

    /// <summary>
    /// False until UpdateDaimyoResult finishes every step. Until then InviNext taps only set
    /// skipAnim.
    /// </summary>
    private bool resultReady;

    private bool talkseen;

    protected override void OnStart()
    {
        base.OnStart();
    }

    /// <summary>
    /// Starts the whole result sequence; nothing else on this screen is filled until this coroutine
    /// runs.
    /// </summary>
    protected override void GetReady()
    {
        StartCoroutine(UpdateDaimyoResult());
    }

    /// <summary>
    /// Resolves the chosen request detail and its parent request. For type 2 it saves the result,
    /// then fills the panels. Finally it plays either the win sequence or the loss display and sets
    /// resultReady. Each popup and animation is awaited in turn, so they never overlap.
    /// </summary>
    private IEnumerator UpdateDaimyoResult()
    {
        resultReady = false;
        int requestDetailId = GameWorkData.Instance.chosenRequestDetailId;
        requestDetailData = ConstData.Instance.requestDetailData[requestDetailId];
        requestData = ConstData.Instance.requestData[requestDetailData.request_id];
        // A positive request image_id wins. Otherwise the face comes from the leader card of deck
        // deckId, with ldr also used as a 1-based slot.
        if (requestData.image_id > 0)
        {
            still.faceID = requestData.image_id;
        }
        else
        {
            still.faceID = GameData.Instance.cardData.GetCardFromUniqueID(GameData.Instance.deckData[deckId - 1].GetCardUniqueID(GameData.Instance.deckData[deckId - 1].ldr - 1)).nImageId;
        }
        // Request ids up to 16 use the friendship icon. Higher ids show the contribution icon only
        // when the request has an affection reward. With neither, the whole affection panel is
        // hidden.
        if (requestDetailData != null && requestDetailData.request_id <= 16)
        {
            friendshipIcon.SetActive(true);
            contributionIcon.SetActive(false);
        }
        else if (requestData.affection_reward_id > 0)
        {
            contributionIcon.SetActive(true);
            friendshipIcon.SetActive(false);
        }
        else
        {
            affectionBase.SetActive(false);
        }
        if (requestDetailData.type == 2)
        {
            AsyncProcess loading = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_SaveShrineResult, NetworkReceiveData_SaveShrineResult>(new NetworkSendData_SaveShrineResult(requestDetailData.id, isClear)));
            yield return loading.WaitEnd();
            if (loading.isSuccess)
            {
                // The snapshot must be taken before RecieveData overwrites playerData. The
                // level-up checks and the exp animation compare these old values with the new
                // ones.
                bPlayerLevel = GameData.Instance.playerData.nLevel;
                bPlayerExp = GameData.Instance.playerData.nExp;
                bPlayerFood = GameData.Instance.playerData.nMaxFood;
                AsyncProcess_ResultData_Network<NetworkReceiveData_SaveShrineResult> result = loading.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_SaveShrineResult>;
                GameData.Instance.RecieveData(result.recieveData.gd);
                dropListData = result.recieveData.dl;
                affectionRewardId = result.recieveData.aid;
                // A positive fcl marks a first clear. The detail id is stored so a first-clear
                // popup and the after-talk play later; 0 means none.
                if (result.recieveData.fcl > 0)
                {
                    firstClearRequestDetailId = requestDetailData.id;
                }
                else
                {
                    firstClearRequestDetailId = 0;
                }
                affectionPointInc = result.recieveData.apt;
                // A missing fd leaves friendData null, which makes DisplayResults skip the friend
                // popup.
                if (result.recieveData.fd == null)
                {
                    friendData = null;
                }
                else
                {
                    friendData = new FriendData();
                    friendData.RecieveData(result.recieveData.fd);
                }
            }
            else
            {
                // On a failed save the scene is sent to the title with the error code, but this
                // coroutine carries on with the remaining steps.
                CationGameController.Instance.SceneReply_Error_GotoTitle(loading.m_nErrorCode, true);
            }
        }
        // Each threshold fires once per crossing: old level below it and new level at or above it.
        // The flag set here changes which scene Next goes to, and a Fox event is tracked.
        if (bPlayerLevel < 15 && GameData.Instance.playerData.nLevel >= 15)
        {
            showUnlockMock = true;
            int level15PairId = 11510;
            FoxEvent level15Event = new FoxEvent("_level15", level15PairId);
            Fox.trackEvent(level15Event);
        }
        if (bPlayerLevel < 7 && GameData.Instance.playerData.nLevel >= 7)
        {
            showUnlockVillage = true;
            int level7PairId = 11508;
            FoxEvent level7Event = new FoxEvent("_level07", level7PairId);
            Fox.trackEvent(level7Event);
        }
        isInitialLoading = false;
        daimyoBanner = UnityEngine.Object.Instantiate(masterDaimyoBanner, daimyoBannerPos);
        daimyoBanner.transform.localPosition = Vector3.zero;
        // The banner is parented at daimyoBannerPos and centred by zeroing its local position.
        daimyoBanner.Init(requestDetailData.id, isDetail: true, isEnd: true);
        // For ids up to 16, affection is kept per request in daimyoRelationData.friendLevel,
        // indexed by id - 1. Higher ids keep a relationPoint in requestTypeData instead.
        if (requestDetailData.request_id <= 16)
        {
            requestGiverName.text = LocalizationManager.instance.GetLocalizedValue("MSG_DAIMYO_DAIMYO_" + requestDetailData.request_id.ToString());
            if (GameData.Instance.daimyoRelationData.isMax(requestDetailData.request_id))
            {
                friendPointValue.text = LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_MAXIMUM_EXCLAMATION_MARK");
            }
            else
            {
                friendPointValue.text = GameData.Instance.daimyoRelationData.getFriendDisplayLevel(requestDetailData.request_id) + "/" + GameData.Instance.daimyoRelationData.getNextRankTotalExp(requestDetailData.request_id);
            }
            friendLevel.sprite = SpriteCorrecter.GetFriendShipLevel(GameData.Instance.daimyoRelationData.getFriendRank(requestDetailData.request_id) - 1);
            // The old value is read before affectionPointInc is added. This keeps the count-up
            // start point, and later reads of friendLevel see the new total.
            oldFriendLevel = GameData.Instance.daimyoRelationData.friendLevel[requestDetailData.request_id - 1];
            GameData.Instance.daimyoRelationData.friendLevel[requestDetailData.request_id - 1] += CationDaimyoResultController.affectionPointInc;
            friendNextLevelValue.text = GameData.Instance.daimyoRelationData.getNextRankRequiredExp(requestDetailData.request_id).ToString();
            affectionNextRewardValue.text = "-";
            // Shows the gap to the first reward, in list order, whose point exceeds the new total.
            // For example, with points 50 and 100 and a total of 70, it shows 30. If none exceeds,
            // "-" stays.
            foreach (ConstAffectionRewardData rewardData in ConstData.Instance.affectionRewardData.getRewardsOfRequest(requestDetailData.request_id))
            {
                if (rewardData.point > GameData.Instance.daimyoRelationData.friendLevel[requestDetailData.request_id - 1])
                {
                    affectionNextRewardValue.text = (rewardData.point - GameData.Instance.daimyoRelationData.friendLevel[requestDetailData.request_id - 1]).ToString();
                    break;
                }
            }
        }
        else
        {
            requestGiverName.text = string.Empty;
            if (requestData.affection_reward_id > 0)
            {
                // The value before adding is both the count-up start and the base for the
                // next-reward gap. The gain is added after the display is filled.
                oldFriendLevel = GameData.Instance.requestTypeData.GetRequestTypeDataFromRequestId(requestData.id).relationPoint;
                friendPointValue.text = oldFriendLevel.ToString();
                affectionNextRewardValue.text = "-";
                foreach (ConstAffectionRewardData rewardData in ConstData.Instance.affectionRewardData.getRewardsOfRequest(requestDetailData.request_id))
                {
                    if (rewardData.point > oldFriendLevel)
                    {
                        affectionNextRewardValue.text = (rewardData.point - oldFriendLevel).ToString();
                        break;
                    }
                }
                contributionIcon.SetActive(true);
            }
            else
            {
                friendPointValue.text = "-/-";
            }
            friendLevel.gameObject.SetActive(false);
            // The gain is added to relationPoint here, so addingAffectionExp reads the new total
            // as its count-up target.
            GameData.Instance.requestTypeData.GetRequestTypeDataFromRequestId(requestData.id).addRelationPoint(affectionPointInc);
        }
        playerLevelValue.text = bPlayerLevel.ToString();
        // Below max level the bar shows progress within the old level. Example: level total 100,
        // bPlayerExp 130, per-level nExp 60 gives 30/60*314 = 157 wide, and next-level total 160
        // shows 30 still needed. At max level the bar is full.
        if (bPlayerLevel < GameData.Instance.playerData.nMaxLevel)
        {
            playerNextLevel = ConstData.Instance.playerLevelData.getTotalExpOfLevel(bPlayerLevel + 1) - bPlayerExp;
            playerNextLevelValue.text = playerNextLevel.ToString();
            float ratio = (float)(bPlayerExp - ConstData.Instance.playerLevelData.getTotalExpOfLevel(bPlayerLevel));
            playerExpBar.sizeDelta = new Vector2(ratio / (float)ConstData.Instance.playerLevelData[bPlayerLevel].nExp * 314f, 20f);
        }
        else
        {
            playerNextLevelValue.text = "-";
            playerExpBar.sizeDelta = new Vector2(314f, 20f);
        }
        yield return new WaitForSeconds(0.3f);
        if (isClear == 1)
        {
            winResult.SetActive(true);
            SoundManager.Instance.PlaySE(SE_ID.Shrine_Win);
            yield return new WaitForSeconds(1f);
            // The popup is waited on until it destroys itself, so later steps start only after the
            // player closes it.
            if (firstClearRequestDetailId > 0)
            {
                RewardPopupController firstClearReward = UnityEngine.Object.Instantiate(masterFirstClearReward);
                firstClearReward.rewardId = firstClearRequestDetailId;
                yield return new WaitWhile(() => firstClearReward != null);
            }
            // For ids up to 16, a request already at max affection shows no "+" gain text, but the
            // count-up and reward popups still run.
            if (requestDetailData.request_id <= 16)
            {
                if (GameData.Instance.daimyoRelationData.isMax(requestDetailData.request_id))
                {
                    friendPointAddValue.text = string.Empty;
                }
                else
                {
                    friendPointAddValue.text = "+" + CationDaimyoResultController.affectionPointInc;
                }
                yield return StartCoroutine(addingAffectionExp());
                if (affectionRewardId != null && affectionRewardId.Length > 0)
                {
                    // One popup per positive reward id, each awaited before the next, so they
                    // appear one at a time in array order.
                    int[] rewardIds = affectionRewardId;
                    foreach (int rewardId in rewardIds)
                    {
                        if (rewardId > 0)
                        {
                            RewardPopupController affectionReward = UnityEngine.Object.Instantiate(masterAffectionReward);
                            affectionReward.rewardId = rewardId;
                            yield return new WaitWhile(() => affectionReward != null);
                        }
                    }
                }
            }
            else if (requestData.affection_reward_id > 0)
            {
                friendPointAddValue.text = "+" + CationDaimyoResultController.affectionPointInc;
                yield return StartCoroutine(addingAffectionExp());
                if (affectionRewardId != null && affectionRewardId.Length > 0)
                {
                    int[] rewardIds = affectionRewardId;
                    foreach (int rewardId in rewardIds)
                    {
                        if (rewardId > 0)
                        {
                            RewardPopupController contributionReward = UnityEngine.Object.Instantiate(masterAffectionReward);
                            contributionReward.rewardId = rewardId;
                            // The same popup prefab is reused; only its title label changes for
                            // contribution rewards.
                            contributionReward.ChangeTitleLabel("MSG_DAIMYO_DIALOGHEADER_CONTRIBUTION_REWARD");
                            yield return new WaitWhile(() => contributionReward != null);
                        }
                    }
                }
            }
            // Zeni and nyapo come from the request detail's fixed values; a loss shows 0 for both.
            rewardZeniText.text = requestDetailData.zeni.ToString();
            rewardNyapoText.text = requestDetailData.nyapo.ToString();
            yield return StartCoroutine(addingPlayerExp());
        }
        else
        {
            rewardZeniText.text = "0";
            rewardNyapoText.text = "0";
            loseResult.SetActive(true);
            SoundManager.Instance.PlaySE(SE_ID.N_116);
            // Each reason sets a fixed message and picks a hint id by indexing its small array
            // with GameMath.rand called on the array's length. The id is appended to the hint key.
            switch (defeatReason)
            {
                case DefeatReason.GIVEUP:
                    reasonForDefeat.text = LocalizationManager.instance.GetLocalizedValue("MSG_BATTLE_GAVE_UP");
                    hintForVictory.text = LocalizationManager.instance.GetLocalizedValue("MSG_BATTLE_HINT_" + new int[3]
                    {
                        3,
                        8,
                        9
                    }[GameMath.rand(3)].ToString());
                    break;
                case DefeatReason.BATTLE_TURN:
                    reasonForDefeat.text = LocalizationManager.instance.GetLocalizedValue("MSG_BATTLE_TURN_LIMIT_REACHED");
                    hintForVictory.text = LocalizationManager.instance.GetLocalizedValue("MSG_BATTLE_HINT_" + new int[2]
                    {
                        2,
                        5
                    }[GameMath.rand(2)].ToString());
                    break;
                case DefeatReason.BATTLE_LEADER:
                    reasonForDefeat.text = LocalizationManager.instance.GetLocalizedValue("MSG_BATTLE_COMMANDER_DEFEATED");
                    hintForVictory.text = LocalizationManager.instance.GetLocalizedValue("MSG_BATTLE_HINT_" + new int[4]
                    {
                        1,
                        2,
                        3,
                        4
                    }[GameMath.rand(4)].ToString());
                    break;
                case DefeatReason.DUNGEON_TURN:
                    reasonForDefeat.text = LocalizationManager.instance.GetLocalizedValue("MSG_BATTLE_TURN_LIMIT_REACHED");
                    hintForVictory.text = LocalizationManager.instance.GetLocalizedValue("MSG_BATTLE_HINT_" + new int[2]
                    {
                        5,
                        7
                    }[GameMath.rand(2)].ToString());
                    break;
                case DefeatReason.DUNGEON_LEADER:
                    reasonForDefeat.text = LocalizationManager.instance.GetLocalizedValue("MSG_BATTLE_COMMANDER_DEFEATED");
                    hintForVictory.text = LocalizationManager.instance.GetLocalizedValue("MSG_BATTLE_HINT_" + new int[4]
                    {
                        1,
                        3,
                        4,
                        6
                    }[GameMath.rand(4)].ToString());
                    break;
            }
            // refuneMsg is shown only when isRequestCleared is false for this detail id.
            refuneMsg.SetActive(!GameData.Instance.playerRequestData.isRequestCleared(requestDetailId));
        }
        // From here InviNext taps move on to drops or the defeat panel instead of skipping
        // animations.
        resultReady = true;
    }

    /// <summary>
    /// Counts the displayed affection up from oldFriendLevel to the new total, one point every 0.05
    /// seconds with a ticking sound. It then writes the final values and the next-reward gap. If no
    /// reward point exceeds the new total, the gap shown is 0.
    /// </summary>
    private IEnumerator addingAffectionExp()
    {
        showAffection = true;
        int oldPtValue = oldFriendLevel;
        int numFriendPtValue = 0;
        int numFriendPtNextLevelValue = 0;
        int numFriendPtNextRewardValue = 0;
        var affectionRewardData = ConstData.Instance.affectionRewardData
                .getRewardsOfRequest(requestDetailData.request_id);

        if (requestDetailData.request_id <= 16)
        {
            // This reads the already-raised friendLevel, because UpdateDaimyoResult added the gain
            // before this coroutine starts.
            numFriendPtValue = GameData.Instance.daimyoRelationData.friendLevel[requestDetailData.request_id - 1];
            numFriendPtNextLevelValue = GameData.Instance.daimyoRelationData.getNextRankRequiredExp(requestDetailData.request_id);
            for (int i = 0; i < affectionRewardData.Count; i++)
            {
                if (affectionRewardData[i].point > GameData.Instance.daimyoRelationData.friendLevel[requestDetailData.request_id - 1])
                {
                    numFriendPtNextRewardValue = affectionRewardData[i].point - GameData.Instance.daimyoRelationData.friendLevel[requestDetailData.request_id - 1];
                    break;
                }
            }
        }
        else
        {
            numFriendPtValue = GameData.Instance.requestTypeData.GetRequestTypeDataFromRequestId(requestDetailData.request_id).relationPoint;
            for (int j = 0; j < affectionRewardData.Count; j++)
            {
                if (affectionRewardData[j].point > numFriendPtValue)
                {
                    numFriendPtNextRewardValue = affectionRewardData[j].point - numFriendPtValue;
                    break;
                }
            }
        }
        bool animating = true;
        // Repeats the tick sound every 0.05 s alongside the count-up; it is stopped by the
        // CancelInvoke after the loop.
        InvokeRepeating(nameof(addingTickingSE), 0f, 0.05f);
        while (animating)
        {
            if (skipAnim)
            {
                break;
            }
            // Example: an old value of 40 and a new total of 45 give five steps of 0.05 s, about
            // 0.25 s in all. A skip tap is checked before and after each wait.
            oldPtValue++;
            if (requestDetailData.request_id <= 16)
            {
                // Daimyo affection stops counting at getMaxDaimyoAffection, so a total past the
                // cap never shows beyond it.
                if (oldPtValue >= GameData.Instance.daimyoRelationData.getMaxDaimyoAffection())
                {
                    animating = false;
                    break;
                }
                friendPointValue.text = GameData.Instance.daimyoRelationData.getDisplayAffection(oldPtValue);
                friendNextLevelValue.text = numFriendPtNextLevelValue.ToString();
            }
            else
            {
                friendPointValue.text = oldPtValue.ToString();
            }
            yield return new WaitForSeconds(0.05f);
            if (oldPtValue >= numFriendPtValue)
            {
                animating = false;
            }
            if (skipAnim)
            {
                break;
            }
        }
        // CancelInvoke with no argument cancels every Invoke on this behaviour, not only the tick
        // sound.
        CancelInvoke();
        skipAnim = false;
        // The final text is written whether or not the count-up was skipped, so a skip still
        // leaves correct values.
        if (requestDetailData.request_id <= 16)
        {
            if (GameData.Instance.daimyoRelationData.isMax(requestDetailData.request_id))
            {
                friendPointValue.text = LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_MAXIMUM_EXCLAMATION_MARK");
            }
            else
            {
                friendPointValue.text = GameData.Instance.daimyoRelationData.getFriendDisplayLevel(requestDetailData.request_id) + "/" + GameData.Instance.daimyoRelationData.getNextRankTotalExp(requestDetailData.request_id);
            }
            friendNextLevelValue.text = numFriendPtNextLevelValue.ToString();
            friendLevel.sprite = SpriteCorrecter.GetFriendShipLevel(GameData.Instance.daimyoRelationData.getFriendRank(requestDetailData.request_id) - 1);
        }
        else
        {
            friendPointValue.text = numFriendPtValue.ToString();
        }
        affectionNextRewardValue.text = numFriendPtNextRewardValue.ToString();
        if (!skipAnim)
        {
            yield return new WaitForSeconds(1f);
        }
        skipAnim = false;
        showAffection = false;
    }

    private void addingTickingSE()
    {
        SoundManager.Instance.PlaySE(SE_ID.G_077);
    }

    /// <summary>
    /// Fills the exp bar once per level gained, advancing bPlayerLevel, then animates to the new
    /// in-level progress. A level-up popup follows if any level was gained. On a skip, fills and
    /// the final resize happen instantly.
    /// </summary>
    private IEnumerator addingPlayerExp()
    {
        showExp = true;
        bool levelup = false;
        if (bPlayerLevel < GameData.Instance.playerData.nLevel)
        {
            InvokeRepeating(nameof(addingTickingSE), 0f, 0.05f);
        }
        int lvUpAmt = 0;
        // Loops until the snapshot level reaches the new level. Each pass completes one bar and
        // adds 1 to the "+N" counter.
        while (bPlayerLevel < GameData.Instance.playerData.nLevel)
        {
            if (skipAnim)
            {
                playerExpBar.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 0f);
            }
            else
            {
                SoundManager.Instance.PlaySE(SE_ID.G_039);
                // The duration is proportional to the remaining width. From 157 the fill takes
                // (314-157)/314/2 = 0.25 s, and from 0 it takes 0.5 s, the same as the final
                // tween.
                doAnime = playerExpBar.DOSizeDelta(new Vector2(314f, 20f), (314f - playerExpBar.sizeDelta.x) / 314f / 2f).SetEase(Ease.Linear);
                yield return doAnime.WaitForCompletion();
            }
            bPlayerLevel++;
            lvUpAmt++;
            playerLvAddValue.text = "+" + lvUpAmt;
            // The bar is emptied for the next level only below max level; on reaching max level it
            // stays full.
            if (bPlayerLevel < GameData.Instance.playerData.nMaxLevel)
            {
                playerExpBar.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 0f);
            }
            playerLevelValue.text = bPlayerLevel.ToString();
            levelup = true;
        }
        // Below max level the bar ends at the new exp within the current level: (nExp minus the
        // level's total) divided by the per-level nExp, times 314.
        if (GameData.Instance.playerData.nLevel < GameData.Instance.playerData.nMaxLevel)
        {
            Debug.Log("old exp is " + bPlayerExp.ToString());
            Debug.Log("new exp is " + GameData.Instance.playerData.nExp.ToString());
            playerNextLevel = (float)GameData.Instance.playerData.nExp - (float)ConstData.Instance.playerLevelData.getTotalExpOfLevel(GameData.Instance.playerData.nLevel);
            playerNextLevelValue.text = (ConstData.Instance.playerLevelData.getTotalExpOfLevel(GameData.Instance.playerData.nLevel + 1) - GameData.Instance.playerData.nExp).ToString();
            float currLvExp = (float)GameData.Instance.playerData.nExp - (float)ConstData.Instance.playerLevelData.getTotalExpOfLevel(GameData.Instance.playerData.nLevel);
            if (skipAnim)
            {
                playerExpBar.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, currLvExp / (float)ConstData.Instance.playerLevelData[GameData.Instance.playerData.nLevel].nExp * 314f);
            }
            else
            {
                SoundManager.Instance.PlaySE(SE_ID.G_039);
                doAnime = playerExpBar.DOSizeDelta(new Vector2(currLvExp / (float)ConstData.Instance.playerLevelData[GameData.Instance.playerData.nLevel].nExp * 314f, 20f), 0.5f).SetEase(Ease.Linear);
                yield return doAnime.WaitForCompletion();
            }
        }
        else
        {
            playerNextLevel = 0f;
            playerNextLevelValue.text = "-";
        }
        CancelInvoke();
        skipAnim = false;
        // The popup gets the new level and exp plus the old and new max food, and is awaited until
        // it destroys itself.
        if (levelup)
        {
            playerLevelUp = UnityEngine.Object.Instantiate(masterPlayerLevelUp);
            playerLevelUp.init(GameData.Instance.playerData.nLevel, GameData.Instance.playerData.nExp, bPlayerFood, GameData.Instance.playerData.nMaxFood);
            yield return new WaitWhile(() => playerLevelUp != null);
        }
        showExp = false;
    }

    /// <summary>
    /// Handles the screen's buttons by name: "Back", "InviNext" and "Next". Other names do nothing.
    /// </summary>
    public IEnumerator OnPushButton(string name)
    {
        // Stops every running coroutine and invoke on this behaviour, then runs the Next path.
        if (name == "Back")
        {
            CancelInvoke();
            StopAllCoroutines();
            StartCoroutine(OnPushButton("Next"));
        }
        else if (name == "InviNext")
        {
            if (resultReady)
            {
                // The first tap after a win cross-fades to the reward panel and starts the slow
                // drop reveal.
                if (isClear == 1 && !showDrops)
                {
                    showDrops = true;
                    result.DOFade(0f, 0.3f);
                    reward.DOFade(1f, 0.3f).OnComplete(delegate
                    {
                        reward.blocksRaycasts = true;
                        reward.interactable = true;
                    });
                    revealingDrops = StartCoroutine(DisplayResults(quick: false));
                }
                else
                {
                    // Later taps, or any tap after a loss, show the Next button. On a loss the
                    // defeat reason panel fades in.
                    if (isClear == 0)
                    {
                        result.DOFade(0f, 0.3f);
                        reason.DOFade(1f, 0.3f).OnComplete(delegate
                        {
                            reason.blocksRaycasts = true;
                            reason.interactable = true;
                        });
                    }
                    nextBtn.SetActive(true);
                    inviNextBtn.SetActive(false);
                    // If drops are still being revealed one by one, the slow coroutine is stopped
                    // and a quick pass reveals all of them. DisplayResults initialises the drop
                    // list again for that pass.
                    if (revealingDrops != null)
                    {
                        StopCoroutine(revealingDrops);
                        yield return StartCoroutine(DisplayResults(quick: true));
                        revealingDrops = null;
                        yield break;
                    }
                    if (!GameData.Instance.playerData.isTutorialComplete())
                    {
                        yield break;
                    }
                }
            }
            else if (showAffection || showExp)
            {
                skipAnim = true;
                if (doAnime != null)
                {
                    doAnime.Kill(true);
                    doAnime = null;
                }
            }
        }
        else if (name == "Next")
        {
            // Before the tutorial is complete, the results tutorial dialog is shown and the player
            // is always sent home.
            if (!GameData.Instance.playerData.isTutorialComplete())
            {
                GameObject tutorialBlock = UnityEngine.Object.Instantiate(KTUIRoot.Instance.tutorialBlockObject);
                yield return StartCoroutine(tutorialBlock.GetComponent<TutorialBlockController>().showDialog(TutorialProgress.RESULTS, false, false, true));
                CationGameController.Instance.SceneReply_CationHome();
                yield break;
            }
            else
            {
                // The after-talk plays only on a first clear. talkseen is not set within this
                // file.
                if (!talkseen && isClear == 1 && firstClearRequestDetailId > 0)
                {
                    ConstTalkRequestData[] talkRequestData = ConstTalkRequestData.getTalkRequestDataByRequestDetailIdSetId(requestDetailData.request_id, requestDetailData.after_talk);
                    if (talkRequestData != null && talkRequestData.Length > 0)
                    {
                        talk = UnityEngine.Object.Instantiate(masterTalk);
                        StartCoroutine(talk.showDialog(talkRequestData));
                        yield return new WaitWhile(() => !talk.isEnd);
                    }
                }
                var listConversation = ConstData.Instance.requestConversationData
                    .getAvailableRequestConversationDataFromRequestId(requestDetailData.request_id);

                if (isClear > 0 && listConversation != null && listConversation.Count > 0)
                {
                    // A talk left from the after-talk step is destroyed, and a frame is waited for
                    // the destroy to take effect, before the conversations are created.
                    if (talk != null)
                    {
                        UnityEngine.Object.Destroy(talk.gameObject);
                        yield return null;
                    }
                    foreach (ConstRequestConversationData conversation in listConversation)
                    {
                        // Plays only conversations whose affection_pt lies above the old value and
                        // at or below the new one. With old 40 and new 60, thresholds 50 and 60
                        // play, while 40 and 70 are skipped.
                        if (conversation.affection_pt <= oldFriendLevel || conversation.affection_pt > GameData.Instance.daimyoRelationData.friendLevel[requestDetailData.request_id - 1])
                        {
                            continue;
                        }
                        ConstTalkStoryData[] talkStoryData = ConstTalkStoryData.getTalkStoryDataByRequestIdSetId(requestDetailData.request_id, conversation.talk_set_id);
                        if (talkStoryData != null && talkStoryData.Length > 0)
                        {
                            talk = UnityEngine.Object.Instantiate(masterTalk);
                            StartCoroutine(talk.showDialog(talkStoryData));
                            yield return new WaitWhile(() => !talk.isEnd);
                            UnityEngine.Object.Destroy(talk.gameObject);
                            yield return null;
                        }
                    }
                }
            }
            // The village unlock takes priority, then the mock battle unlock if its campaign flag
            // is set. Otherwise the scene returns to daimyo main or the event screen according to
            // isDaimyo.
            if (showUnlockVillage)
            {
                CationGameController.Instance.SceneReply_CationHome();
            }
            else if (showUnlockMock && GameData.Instance.checkCampaignFlag(CampaignFlag.MOCK_BATTLE))
            {
                CationGameController.Instance.SceneReply_CationHome();
            }
            else if (GameWorkData.Instance.isDaimyo)
            {
                CationGameController.Instance.SceneReply_DaimyoMain();
            }
            else
            {
                CationGameController.Instance.SceneReply_EventDiff();
            }
        }
    }

    /// <summary>
    /// Builds the drop list from dropListData, reveals each entry slowly or instantly, then shows
    /// the Next button. For type-2 requests with friend data, it ends with the friend popup.
    /// </summary>
    private IEnumerator DisplayResults(bool quick)
    {
        dropList.Init(dropListData);
        // With drops the "no drop" text is hidden, and with none the list is hidden, so only one
        // of the two stays visible.
        if (dropList.dropList.Count > 0)
        {
            noDropText.SetActive(false);
        }
        else
        {
            dropList.gameObject.SetActive(false);
        }
        // A slow reveal waits for each entry's reveal plus 0.05 s. A quick reveal calls
        // revealDropDetailQuick on every entry without waiting.
        for (int i = 0; i < dropList.dropList.Count; i++)
        {
            if (quick)
            {
                dropList.dropList[i].revealDropDetailQuick();
                continue;
            }
            yield return dropList.dropList[i].revealDropDetail();
            yield return new WaitForSeconds(0.05f);
        }
        nextBtn.SetActive(true);
        inviNextBtn.SetActive(false);
        // The friend popup only appears when the save response carried friend data, and it is
        // awaited until it destroys itself.
        if (requestDetailData.type == 2 && friendData != null)
        {
            daimyoFriend = UnityEngine.Object.Instantiate(masterDaimyoFriend);
            daimyoFriend.Init(friendData);
            yield return new WaitWhile(() => daimyoFriend != null);
        }
    }
}
