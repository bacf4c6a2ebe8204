/*
 * Fills a card detail screen from one of three sources: a player-owned CardData, a bare
 * ConstCardData, or a ShrineUnitData whose card data is read through getCardData. Every source
 * passes the static card record to InitInternal for the shared visuals, then sets hit points, the
 * deed rank label, five parameter rows with tooltips, the level-up badge and the skill list.
 * Buttons report by name to OnPushButton, which opens popups, changes scene or starts the network
 * coroutines that toggle protection and the helper card. The isOwnCard setter shows or hides
 * owner-only controls, and the non-owned sources set it false as their last step.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

public partial class CardDetail : MonoBehaviour
{
    [SerializeField]
    private PropLevelDetailController propLevelDetailPrefab;
    [SerializeField]
    private GameObject manageSkillConfirmPrefab;
    [SerializeField]
    private GameObject commonMenuPrefab;
    [SerializeField]
    private SpriteRenderer background;
    [SerializeField]
    private Transform rightAlign;
    [SerializeField]
    private CardCharaIcon cardChara;
    [SerializeField]
    private Image lockImage;
    [SerializeField]
    private Sprite lockOff;
    [SerializeField]
    private Sprite lockOn;
    [SerializeField]
    private Image rank;
    [SerializeField]
    private Image military;
    [SerializeField]
    private Image property;
    [SerializeField]
    private TextMeshProUGUI catName;
    [SerializeField]
    private ImageAnime unit;
    [SerializeField]
    private CardMaximise cardMaximise;
    [SerializeField]
    private GameObject helper;
    [SerializeField]
    private GameObject helperSelected;
    [SerializeField]
    private GameObject history;
    [SerializeField]
    private SkillListController skillList;
    [SerializeField]
    private CardHistoryPopup cardHistoryPopupPrefab;
    [SerializeField]
    private SkillListPopup skillListPopupPrefab;
    [SerializeField]
    private TextMeshProUGUI health;
    [SerializeField]
    private TextMeshProUGUI cost;
    [SerializeField]
    private TextMeshProUGUI deed;
    [SerializeField]
    private TextMeshProUGUI status;
    [SerializeField]
    private TextMeshProUGUI job;
    [SerializeField]
    private GameObject deedObj;
    [SerializeField]
    private TextMeshProUGUI totalLevel;
    [SerializeField]
    private Transform propertyParent;
    [SerializeField]
    private GameObject levelUp;
    [SerializeField]
    private KTUIButton levelUpBtn;
    [SerializeField]
    private TextMeshProUGUI levelUpText;
    [SerializeField]
    private RectTransform detail;
    /// <summary>
    /// Prefab that is cloned each time the skill chart is opened; the clone is kept in skillChart.
    /// </summary>
    public SkillChartController masterSkillChart;
    private SkillChartController skillChart;
    private CardList cardList;
    /// <summary>
    /// The ConstCardData path leaves this unset; the SkillDetail and SkillChart branches of
    /// OnPushButton test it for null to pick the static-data view.
    /// </summary>
    private CardData cardData;
    private ConstCardData constCardData;
    private ConstCardBaseData constCardBaseData;
    private Vector3 mousePos;
    private GameObject messageReciever;
    /// <summary>
    /// Protection state at Init; bAfterProtectState starts equal to it and is updated by
    /// SetCardProtect from the server's reply.
    /// </summary>
    private bool bBeforeProtectState;
    private bool bAfterProtectState;
    private bool _isOwnCard = true;
    /// <summary>
    /// Setting true shows the lock, helper and level-up controls; setting false hides them along
    /// with the skill count, the skill detail and the learn-skill button, and disables the button
    /// on each mini skill entry.
    /// </summary>
    public bool isOwnCard
    {
        get { return _isOwnCard; }
        set
        {
            _isOwnCard = value;
            lockImage.gameObject.SetActive(_isOwnCard);
            helper.SetActive(_isOwnCard);
            if (_isOwnCard)
            {
                // Remaining points are the limit minus the points spent; e.g. a limit of 60 and a
                // total of 45 shows "15", while 0 hides the badge. Only this owner branch reads
                // cardData, so the false branch also works where cardData was never assigned.
                if (cardData.nTrainLevelLimit - cardData.nTotalTrainLevel == 0)
                {
                    levelUp.SetActive(false);
                }
                else
                {
                    levelUp.SetActive(true);
                    levelUpText.text = (cardData.nTrainLevelLimit - cardData.nTotalTrainLevel).ToString();
                }
            }
            else
            {
                levelUp.SetActive(false);
                levelUpBtn.gameObject.SetActive(false);
                skillList.learnSkill.gameObject.SetActive(true);
            }
            if (!_isOwnCard)
            {
                skillList.learnSkill.gameObject.SetActive(false);
                skillList.skillCount.SetActive(false);
                skillList.skillDetail.SetActive(false);
                foreach (SkillDetailMiniController skill in skillList.listSkillDetailMini)
                {
                    skill.GetComponent<KTUIButton>().isDisable = !_isOwnCard;
                }
            }
        }
    }

    private Tweener tweener1, tweener2;

    /// <summary>
    /// Setup for an owned card. When messageReceiver is given, it is told OnDetailClose on Back; a
    /// null argument keeps any earlier receiver.
    /// </summary>
    public void Init(CardData cardData, GameObject messageReceiver, CardList cardList)
    {
        this.cardList = cardList;
        if (messageReceiver != null)
        {
            this.messageReciever = messageReceiver;
        }
        // Each call clones a fresh common menu under rightAlign.
        Instantiate(commonMenuPrefab, rightAlign).SetActive(true);
        this.cardData = cardData;
        InitInternal(cardData.cardData);
        bBeforeProtectState = cardData.isProtect;
        bAfterProtectState = bBeforeProtectState;
        lockImage.sprite = cardData.isProtect ? lockOn : lockOff;
        // N0 adds group separators and drops decimals, e.g. 1500 becomes "1,500" in an English
        // culture.
        health.text = cardData.nMaxHp.ToString("N0");
        deed.text = cardData.nDeed.ToString();
        // Deed maps to ten rank labels by closed ranges, e.g. 95 falls in 91–120 and gets class 4;
        // anything below 0 or above 254 lands in class 10.
        if (cardData.nDeed >= 0 && cardData.nDeed <= 20)
        {
            status.text = LocalizationManager.instance.GetLocalizedValue("MSG_BUSHO_CLASS_1");
        }
        else if (cardData.nDeed >= 21 && cardData.nDeed <= 50)
        {
            status.text = LocalizationManager.instance.GetLocalizedValue("MSG_BUSHO_CLASS_2");
        }
        else if (cardData.nDeed >= 51 && cardData.nDeed <= 90)
        {
            status.text = LocalizationManager.instance.GetLocalizedValue("MSG_BUSHO_CLASS_3");
        }
        else if (cardData.nDeed >= 91 && cardData.nDeed <= 120)
        {
            status.text = LocalizationManager.instance.GetLocalizedValue("MSG_BUSHO_CLASS_4");
        }
        else if (cardData.nDeed >= 121 && cardData.nDeed <= 150)
        {
            status.text = LocalizationManager.instance.GetLocalizedValue("MSG_BUSHO_CLASS_5");
        }
        else if (cardData.nDeed >= 151 && cardData.nDeed <= 180)
        {
            status.text = LocalizationManager.instance.GetLocalizedValue("MSG_BUSHO_CLASS_6");
        }
        else if (cardData.nDeed >= 181 && cardData.nDeed <= 200)
        {
            status.text = LocalizationManager.instance.GetLocalizedValue("MSG_BUSHO_CLASS_7");
        }
        else if (cardData.nDeed >= 201 && cardData.nDeed <= 225)
        {
            status.text = LocalizationManager.instance.GetLocalizedValue("MSG_BUSHO_CLASS_8");
        }
        else if (cardData.nDeed >= 226 && cardData.nDeed <= 254)
        {
            status.text = LocalizationManager.instance.GetLocalizedValue("MSG_BUSHO_CLASS_9");
        }
        else
        {
            status.text = LocalizationManager.instance.GetLocalizedValue("MSG_BUSHO_CLASS_10");
        }
        // Earlier rows are removed before five new ones are built; Destroy takes effect at the end
        // of the frame.
        foreach (Transform child in propertyParent)
        {
            Destroy(child.gameObject);
        }
        // The denominator is fixed at 100, e.g. a limit of 60 reads "60/100".
        totalLevel.text = cardData.nTrainLevelLimit.ToString() + "/" + 100.ToString();
        // Row i reads index i of nTrainLevel and nParameters, so both arrays need at least five
        // entries. Rows 0 and 1 show their tips to the right and the rest to the left, with keys
        // MSG_GENERAL_TIPS_1 through _5.
        for (int i = 0; i < 5; i++)
        {
            PropLevelDetailController prop = Instantiate(propLevelDetailPrefab, propertyParent);
            prop.Init(i, cardData.nTrainLevel[i], cardData.nParameters[i]);
            KTUIButton ktButton = prop.gameObject.AddComponent<KTUIButton>();
            ktButton.messageReciever = prop.gameObject;
            ktButton.pushDelayMin = 0;
            TipButton tipButton = prop.gameObject.AddComponent<TipButton>();
            tipButton.displayPos = i < 2 ? KTUITips.TipDisplayPos.RIGHT : KTUITips.TipDisplayPos.LEFT;
            tipButton.tipLabel = string.Format("MSG_GENERAL_TIPS_{0}", (i + 1));
        }
        // Unlike the isOwnCard setter, the non-zero case here only writes the count and leaves the
        // badge's active state as it was.
        if (cardData.nTrainLevelLimit - cardData.nTotalTrainLevel == 0)
        {
            levelUp.SetActive(false);
        }
        else
        {
            levelUpText.text = (cardData.nTrainLevelLimit - cardData.nTotalTrainLevel).ToString();
        }
        // The selected marker is lit when the player's helper id equals this card's unique id.
        helperSelected.SetActive(GameData.Instance.playerData.uHelperId == this.cardData.uniqueID);
        skillList.Init(cardData, this, gameObject);
    }

    /// <summary>
    /// Catalog setup from static data only: the deed, lock and helper controls are hidden and
    /// level-up is switched off.
    /// </summary>
    public void Init(ConstCardData cardData)
    {
        InitInternal(cardData);
        deedObj.SetActive(false);
        lockImage.gameObject.SetActive(false);
        helper.SetActive(false);
        // Hit points are not read from data here: rank 7 shows "1,500" and every other rank shows
        // "1,000".
        if (cardData.nRank == 7)
        {
            health.text = "1,500";
        }
        else
        {
            health.text = "1,000";
        }
        levelUp.SetActive(false);
        levelUpBtn.gameObject.SetActive(false);
        totalLevel.text = "0/" + 100.ToString();
        for (int i = 0; i < 5; i++)
        {
            PropLevelDetailController prop = Instantiate(propLevelDetailPrefab, propertyParent);
            // Rows show train level 0 and the base value from getParamValue, with the row index
            // cast to CardParameter.
            prop.Init(i, 0, cardData.getParamValue((CardParameter)i));
            KTUIButton ktButton = prop.gameObject.AddComponent<KTUIButton>();
            ktButton.messageReciever = prop.gameObject;
            TipButton tipButton = prop.gameObject.AddComponent<TipButton>();
            tipButton.displayPos = i < 2 ? KTUITips.TipDisplayPos.RIGHT : KTUITips.TipDisplayPos.LEFT;
            tipButton.tipLabel = string.Format("MSG_GENERAL_TIPS_{0}", (i + 1));
        }
        skillList.Init(cardData);
        isOwnCard = false;
    }

    /// <summary>
    /// Setup for a ShrineUnitData. cardData is taken from getCardData, so later button handlers use
    /// the owned-data branches, while hit points and deed come from the unit itself.
    /// </summary>
    public void Init(ShrineUnitData unitData)
    {
        Instantiate(commonMenuPrefab, rightAlign).SetActive(true);
        cardData = unitData.getCardData();
        InitInternal(unitData.getCardData().cardData);
        lockImage.gameObject.SetActive(false);
        health.text = unitData.nMaxHp.ToString("N0");
        deed.text = unitData.nDeed.ToString();
        if (unitData.nDeed >= 0 && unitData.nDeed <= 20)
        {
            status.text = LocalizationManager.instance.GetLocalizedValue("MSG_BUSHO_CLASS_1");
        }
        else if (unitData.nDeed >= 21 && unitData.nDeed <= 50)
        {
            status.text = LocalizationManager.instance.GetLocalizedValue("MSG_BUSHO_CLASS_2");
        }
        else if (unitData.nDeed >= 51 && unitData.nDeed <= 90)
        {
            status.text = LocalizationManager.instance.GetLocalizedValue("MSG_BUSHO_CLASS_3");
        }
        else if (unitData.nDeed >= 91 && unitData.nDeed <= 120)
        {
            status.text = LocalizationManager.instance.GetLocalizedValue("MSG_BUSHO_CLASS_4");
        }
        else if (unitData.nDeed >= 121 && unitData.nDeed <= 150)
        {
            status.text = LocalizationManager.instance.GetLocalizedValue("MSG_BUSHO_CLASS_5");
        }
        else if (unitData.nDeed >= 151 && unitData.nDeed <= 180)
        {
            status.text = LocalizationManager.instance.GetLocalizedValue("MSG_BUSHO_CLASS_6");
        }
        else if (unitData.nDeed >= 181 && unitData.nDeed <= 200)
        {
            status.text = LocalizationManager.instance.GetLocalizedValue("MSG_BUSHO_CLASS_7");
        }
        else if (unitData.nDeed >= 201 && unitData.nDeed <= 225)
        {
            status.text = LocalizationManager.instance.GetLocalizedValue("MSG_BUSHO_CLASS_8");
        }
        else if (unitData.nDeed >= 226 && unitData.nDeed <= 254)
        {
            status.text = LocalizationManager.instance.GetLocalizedValue("MSG_BUSHO_CLASS_9");
        }
        else
        {
            status.text = LocalizationManager.instance.GetLocalizedValue("MSG_BUSHO_CLASS_10");
        }
        totalLevel.text = unitData.getCardData().nTrainLevelLimit.ToString() + "/" + 100.ToString();
        for (int i = 0; i < 5; i++)
        {
            PropLevelDetailController prop = Instantiate(propLevelDetailPrefab, propertyParent);
            prop.Init(i, unitData.getCardData().nTrainLevel[i], unitData.getCardData().nParameters[i]);
            KTUIButton ktButton = prop.gameObject.AddComponent<KTUIButton>();
            ktButton.messageReciever = prop.gameObject;
            TipButton tipButton = prop.gameObject.AddComponent<TipButton>();
            tipButton.displayPos = i < 2 ? KTUITips.TipDisplayPos.RIGHT : KTUITips.TipDisplayPos.LEFT;
            tipButton.tipLabel = string.Format("MSG_GENERAL_TIPS_{0}", (i + 1));
        }

        levelUp.SetActive(false);
        levelUpBtn.gameObject.SetActive(false);
        helper.SetActive(false);
        // History is hidden only in this path. messageReciever is not set here, so Back notifies
        // only a receiver kept from an earlier Init.
        history.SetActive(false);
        skillList.Init(unitData.getCardData(), this, gameObject);
        isOwnCard = false;
    }

    /// <summary>
    /// Dispatches on the button name; a name that matches no branch does nothing.
    /// </summary>
    public void OnPushButton(string name)
    {
        if (name == "Back")
        {
            if (messageReciever != null)
            {
                // With DontRequireReceiver, a receiver that has no OnDetailClose method raises no
                // error; the screen is destroyed either way.
                messageReciever.SendMessage("OnDetailClose", SendMessageOptions.DontRequireReceiver);
            }
            Destroy(gameObject);
        }
        else if (name == "Help")
        {
            WebViewWindow.Open(LocalizationManager.GetValue("MSG_GENERAL_HOW_TO_PLAY"), WebAddress.getHelpUrl(WebAddress.HelpPages.CardDetail), null, false);
        }
        else if (name == "Lock")
        {
            StartCoroutine(SetCardProtect());
        }
        else if (name == "TotalLevel")
        {
            // With no points left, only a notice is shown. Otherwise the card id and the current
            // scene are stored in GameWorkData, and then the level-up scene is requested.
            if (cardData.nTrainLevelLimit - cardData.nTotalTrainLevel == 0)
            {
                KTUIConfirm.Blocked ktConfirm = new KTUIConfirm.Blocked();
                StartCoroutine(ktConfirm.Confirm(LocalizationManager.instance.GetLocalizedValue("MSG_TRAINING_DIALOGBODY_NO_STAT_POINTS"), string.Empty, null, KTUIYesNo.ButtonID.Yes));
            }
            else
            {
                GameWorkData.Instance.levelUpCardUniqueId = cardData.uniqueID;
                GameWorkData.Instance.levelUpAfterScene = CationGameController.Instance.scene;
                CationGameController.Instance.SceneReply_LevelUp();
            }
        }
        else if (name == "LearnSkill" || name == "LearnSkillBtn")
        {
            // The confirm popup receives this screen both through its cardDetail field and in
            // Init, along with the current scene.
            GameObject skillConfirmPrefab = Instantiate(manageSkillConfirmPrefab);
            ManageSkillConfirmController skillConfirm = skillConfirmPrefab.GetComponent<ManageSkillConfirmController>();
            skillConfirm.cardDetail = this;
            skillConfirm.Init(cardData, this, CationGameController.Instance.scene);
        }
        else if (name == "Zoom")
        {
            // Zoom and History always use constCardData, which InitInternal sets in every path.
            cardMaximise.Maximise(constCardData);
        }
        else if (name == "History")
        {
            Instantiate(cardHistoryPopupPrefab).Init(constCardData);
        }
        else if (name == "Helper")
        {
            // The dialog targets this object with the callback name "OnHelper", so renaming
            // OnHelper breaks the link.
            KTUIRoot.YesNo(LocalizationManager.instance.GetLocalizedValue("MSG_BUSHO_SUPPORTER_SET"), LocalizationManager.instance.GetLocalizedValue("MSG_BUSHO_DIALOGBODY_SUPPORTER_SET"), gameObject, "OnHelper");
        }
        else if (name == "SkillDetail")
        {
            // A null cardData marks the catalog path, which has only the static record.
            if (cardData == null)
            {
                Instantiate(skillListPopupPrefab).Init(constCardData);
            }
            else
            {
                Instantiate(skillListPopupPrefab).Init(cardData, this);
            }
        }
        else if (name == "SkillChart")
        {
            skillChart = Instantiate(masterSkillChart);
            if (cardData == null)
            {
                skillChart.Init(constCardData);
            }
            else
            {
                skillChart.Init(cardData.cardData);
            }
        }
    }

    public void OnHelper()
    {
        StartCoroutine(SetCardHelper());
    }

    /// <summary>
    /// Rebuilds the skill list from the current cardData, using the same owned-card overload that
    /// Init uses.
    /// </summary>
    public void OnSkillRefresh()
    {
        skillList.Init(cardData, this, gameObject);
    }

    /// <summary>
    /// Sets the visuals shared by every path. It also stores the static record and looks up its
    /// base data by nCardBaseId; the military icon, the unit animation and the job label read that
    /// base data.
    /// </summary>
    private void InitInternal(ConstCardData cardData)
    {
        constCardData = cardData;
        constCardBaseData = ConstData.Instance.cardBaseData[cardData.nCardBaseId];
        // The background path uses a two-digit rank, e.g. rank 5 loads "BG/bg_rare_05".
        background.sprite = Resources.Load<Sprite>("BG/bg_rare_" + cardData.nRank.ToString("00"));
        cardChara.faceID = cardData.nImageId;
        // Rank icons are zero-based, hence rank - 1.
        rank.sprite = SpriteCorrecter.GetRankIconText(cardData.nRank - 1);
        military.sprite = SpriteCorrecter.GetMilitaryIcon(constCardBaseData.nMilType);
        // The tip key is offset by 9 from the military type, e.g. type 2 uses MSG_GENERAL_TIPS_11;
        // the military image needs a TipButton component.
        military.GetComponent<TipButton>().tipLabel = string.Format("MSG_GENERAL_TIPS_{0}", 9 + constCardBaseData.nMilType);
        property.sprite = SpriteCorrecter.GetPropertyIcon(cardData.nProperty);
        catName.text = LocalizationManager.instance.GetLocalizedValue("MSG_BUSHO_CATNAME_" + cardData.id);
        SpriteAnime shiningSpriteAnime = SpriteCorrecter.GetSpriteAnime(14, (MilitaryType)constCardBaseData.nMilType, true, constCardBaseData.nJob);
        // Copies the timing and frames from the looked-up animation, then refreshes and restarts
        // so the new frames play from the start.
        unit.animeTime = shiningSpriteAnime.animeTime;
        unit.sprites = shiningSpriteAnime.sprites;
        unit.Refresh();
        unit.restartAnime();
        // Cost is shown halved with one decimal, e.g. 7 becomes "3.5".
        cost.text = (cardData.nCost / 2.0f).ToString("N1");
        job.text = LocalizationManager.instance.GetLocalizedValue("MSG_BUSHO_OCCUPATION_" + constCardBaseData.nJob);
    }

    /// <summary>
    /// Asks the server to make this card the player's helper. On success, the returned game data is
    /// merged into GameData and the marker is recomputed from the new helper id; on failure, the
    /// error code sends the game back to the title.
    /// </summary>
    private IEnumerator SetCardHelper()
    {
        AsyncProcess asyncProcess = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_SetCardHelper, NetworkReceiveData_SetCardHelper>(new NetworkSendData_SetCardHelper(cardData.uniqueID)));
        yield return asyncProcess.WaitEnd();
        if (asyncProcess.isSuccess)
        {
            AsyncProcess_ResultData_Network<NetworkReceiveData_SetCardHelper> result = asyncProcess.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_SetCardHelper>;
            GameData.Instance.RecieveData(result.recieveData.gd);
            helperSelected.SetActive(GameData.Instance.playerData.uHelperId == cardData.uniqueID);
        }
        else
        {
            CationGameController.Instance.SceneReply_Error_GotoTitle(asyncProcess.m_nErrorCode);
        }
    }

    private IEnumerator SetCardProtect()
    {
        // The request carries the opposite of the current protection flag.
        AsyncProcess asyncProcess = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_SetCardProtect, NetworkReceiveData_SetCardProtect>(new NetworkSendData_SetCardProtect(cardData.uniqueID, !cardData.isProtect)));
        yield return asyncProcess.WaitEnd();
        if (asyncProcess.isSuccess)
        {
            AsyncProcess_ResultData_Network<NetworkReceiveData_SetCardProtect> result = asyncProcess.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_SetCardProtect>;
            // The lock sprite follows the state in the server's reply, not the value that was
            // requested.
            cardData.RecieveData(result.recieveData.cd);
            bAfterProtectState = cardData.isProtect;
            lockImage.sprite = cardData.isProtect ? lockOn : lockOff;
        }
        else
        {
            CationGameController.Instance.SceneReply_Error_GotoTitle(asyncProcess.m_nErrorCode);
        }
    }
}
