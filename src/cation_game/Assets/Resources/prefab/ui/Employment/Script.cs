/*
 * Drives the employment scene. GetReady fetches the employable cards from the server, builds one
 * Employee entry per card under one of three tabs, then applies the saved sort and filter
 * settings. The sort and filter popups only change this object's fields through OnPushButton;
 * their yes methods, OnSort and OnFilter, apply and save them. Each filter is a bitmask per
 * category, where 0 means show all. Employing a card sends a request, rebuilds that tab's list
 * from the reply and reapplies sort and filter. The owned-card count is refreshed after loading,
 * after employing and after a shop expansion.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Employment : SceneMainBase
{
    /// <summary>
    /// Employのプレハブ
    /// </summary>
    [SerializeField]
    private Employee employeePrefab;

    /// <summary>
    /// 登用ソートポップアップのプレハブ
    /// </summary>
    [SerializeField]
    private KTUIYesNo employSortPopupPrefab;

    /// <summary>
    /// 登用絞り込みポップアップのプレハブ
    /// </summary>
    [SerializeField]
    private KTUIYesNo employFilterPopupPrefab;

    /// <summary>
    /// 拡張保有数_作成画像オブジェクト
    /// </summary>
    [SerializeField]
    private GameObject PrefabShopItemDialog;


    /// <summary>
    /// トグル
    /// </summary>
    [SerializeField]
    private KTUIToggle[] toggle = new KTUIToggle[3];

    /// <summary>
    /// ScrollRect
    /// </summary>
    [SerializeField]
    private GameObject[] scrollRect = new GameObject[3];

    /// <summary>
    /// Content
    /// </summary>
    [SerializeField]
    private KTUIContentSizeFitter[] content = new KTUIContentSizeFitter[3];

    /// <summary>
    /// 敵情報のリスト
    /// </summary>
    private List<Employee>[] employeeList = new List<Employee>[3] { new List<Employee>(), new List<Employee>(), new List<Employee>() };

    /// <summary>
    /// Textmeshpro
    /// </summary>

    [SerializeField]
    private TMPro.TextMeshProUGUI possession;

    /// <summary>
    /// Search box; the Dump button clears its text.
    /// </summary>
    [SerializeField]
    private TMPro.TMP_InputField inputField;

    /// <summary>
    /// Plays the result display after a successful employ.
    /// </summary>
    [SerializeField]
    private EmployedCard employedCard;

    /// <summary>
    /// One marker per tab, shown when no entry in that tab is active after filtering or searching.
    /// </summary>
    [SerializeField]
    private GameObject[] noResult;
    

    /// <summary>
    /// 絞り込みポップアップ
    /// </summary>
    private KTUIYesNo employFilterPopup;

    /// <summary>
    /// Replaced by the saved value in SetSettings; Id is used when nothing is saved.
    /// </summary>
    private SortType sortType = SortType.Id;
    /// <summary>
    /// Bit j set keeps cards whose value in that category is option j, and 0 turns the category's
    /// filter off. OnPushButton flips the bits, SetSettings loads them and SaveFilterSetting stores
    /// them.
    /// </summary>
    private UInt32 propertyFilter = 0;
    private UInt32 militaryFilter = 0;
    private UInt32 costFilter = 0;
    private UInt32 rankFilter = 0;
    private UInt32 jobFilter = 0;

    /// <summary>
    /// Cached scene instance used by Instance(); it is cleared in OnDestroyCalled.
    /// </summary>
    private static Employment employment;

    /// <summary>
    /// ソートの種類
    /// </summary>
    public enum SortType
    {
        /// <summary>
        /// The numeric values serve as the index in "Sort_n" button names and as the saved setting,
        /// so reordering the members changes what saved values and buttons mean.
        /// </summary>
        Property,
        Military,
        Cost,
        Rank,
        Job,
        Id,
    }

    /// <summary>
    /// シーンマネージャーのインスタンスを取得
    /// </summary>
    public static Employment Instance()
    {
        if (!employment)
        {
            // The search runs only when the cache is empty or the cached object was destroyed,
            // because Unity's boolean test on an object is false after destruction.
            employment = FindObjectOfType(typeof(Employment)) as Employment;
            if (!employment)
            {
                Debug.LogError("There needs to be one active Employment script on a GameObject in your scene.");
            }
        }

        return employment;
    }
    
    /// <summary>
    /// インスタンスの削除
    /// </summary>
    protected override void OnDestroyCalled()
    {
        // Clearing the cache lets Instance find the next scene's object instead of the destroyed
        // one.
        employment = null;
        
        base.OnDestroyCalled();
    }

    protected override void OnStart()
    {
        base.OnStart();
        SoundManager.Instance.PlayBGM(BGM_PACK_ID.C_17, float.MinValue);

        if (!GameData.Instance.playerData.hasFinishFirstView(TutorialFirstView.EMPLOYMENT))
        {
            Instantiate(KTUIRoot.Instance.tutorialBlockObject);
        }
    }

    protected override void GetReady()
    {
        // Loading runs as a coroutine, and isInitialLoading is cleared at its end whether or not
        // the request succeeds.
        StartCoroutine(GetEmployData());
    }

    /// <summary>
    /// ボタンが押されたとき
    /// </summary>
    public void OnPushButton(string name)
    {
        // Button names are read as prefix_index, so "Job_4" gives the prefix Job and the index 4.
        // Help is compared on the full name.
        string splitName = StringExtension.SplitName(name, 0, '_');
        int splitIndex = StringExtension.SplitNameInt(name, 1, '_');

        if (splitName == "Back")
        {
            CationGameController.Instance.SceneReply_CationHome();
        }
        else if (name == "Help")
        {
            WebViewWindow.Open(LocalizationManager.GetValue("MSG_GENERAL_HOW_TO_PLAY"), WebAddress.getHelpUrl(WebAddress.HelpPages.Employment));
        }
        else if (splitName == "SortButton")
        {
            CreateSortWindow();
        }
        else if (splitName == "FilterButton")
        {
            CreateFilterWindow();
        }
        else if (splitName == "Sort")
        {
            // Only records the choice; the list is re-sorted when the popup's yes method OnSort
            // runs.
            sortType = (SortType)splitIndex;
        }
        else if (splitName == "Property")
        {
            // XOR flips one bit, so pressing the same toggle twice restores the mask. For example,
            // Property_2 turns 0b00001 into 0b00101. Nothing is applied until OnFilter runs.
            propertyFilter ^= (uint)(1 << splitIndex); 
        }
        else if (splitName == "Military")
        {
            militaryFilter ^= (uint)(1 << splitIndex);
        }
        else if (splitName == "Cost")
        {
            costFilter ^= (uint)(1 << splitIndex);
        }
        else if (splitName == "Rank")
        {
            rankFilter ^= (uint)(1 << splitIndex);
        }
        else if (splitName == "Job")
        {
            jobFilter ^= (uint)(1 << splitIndex);
        }
        else if (splitName == "SelectAll")
            SetAllFilterOn();
        else if (splitName == "ClearAll")
            SetAllFilterOff();
        else if (splitName == "Dump")
            inputField.text = string.Empty;
        else if (splitName == "Present")
            CationGameController.Instance.SceneReply_Present();
        else if (splitName == "ManageCard")
            CationGameController.Instance.SceneReply_ManageCard();
        else if (splitName == "PossessionBilling")
        {
            StartCoroutine(openShopExpansion());
        }
        else if(splitName == "Tab")
        {
            // All lists are hidden first, so only the chosen tab ends up visible with its toggle
            // set.
            for (int i = 0; i < scrollRect.Length; ++i)
            {
                scrollRect[i].SetActive(false);
            }
            scrollRect[splitIndex].SetActive(true);
            toggle[splitIndex].isOn = true;
        }
    }

    /// <summary>
    /// ソートの決定ボタンが押されたとき
    /// </summary>
    public void OnSort()
    {
        // ソート
        Sort();

        // ソート設定の保存
        SaveSortSetting();
    }

    /// <summary>
    /// 絞り込みの決定ボタンが押されたとき
    /// </summary>
    public void OnFilter()
    {
        // 絞り込み
        Filter();

        // 絞り込み設定の保存
        SaveFilterSetting();
    }

    /// <summary>
    /// 拡張保有数表示、購入処理
    /// </summary>
    private IEnumerator openShopExpansion()
    {
        GameObject shopItemDialog = Instantiate<GameObject>(PrefabShopItemDialog);

        shopItemDialog.GetComponent<ShopItemDialogController>().init(KobanCategoryType.SHOP_EXPANSION);

        // Unity compares a destroyed object equal to null, so this waits until the dialog is
        // closed and the count reflects any purchase.
        yield return new WaitUntil(() =>shopItemDialog==null);

        UpdatePossession();
    }

    /// <summary>
    /// 設定
    /// </summary>
    private void SetSettings()
    {
        // ソート設定
        var sortSetting = ClientSettingData.Instance.GetEmploySortSetting();
        if (sortSetting != null)
        {
            // A stored -1 is treated as the Id sort before the cast.
            if (sortSetting.nSortType == -1) sortSetting.nSortType = (int)SortType.Id;
            sortType = (SortType)sortSetting.nSortType;
        }

        // 絞り込み設定
        var filterSetting = ClientSettingData.Instance.GetEmployFilterSetting();
        if (filterSetting != null)
        {
            // Saved masks replace the default of 0 only when a filter setting exists.
            propertyFilter = filterSetting.property;
            militaryFilter = filterSetting.military;
            costFilter = filterSetting.cost;
            rankFilter = filterSetting.rank;
            jobFilter = filterSetting.job;
        }
    }

    /// <summary>
    /// ソート設定の保存
    /// </summary>
    private void SaveSortSetting()
    {
        var sortSetting = new ClientSettingData.SortSetting();

        sortSetting.nSortType = (int)sortType;

        ClientSettingData.Instance.SetEmploySortSetting(sortSetting);
        // Settings are written to storage right after each change.
        ClientSettingData.Instance.Save();
    }

    /// <summary>
    /// 絞り込み設定の保存
    /// </summary>
    private void SaveFilterSetting()
    {
        var filterSetting = new ClientSettingData.FilterSetting();

        filterSetting.property = propertyFilter;
        filterSetting.military = militaryFilter;
        filterSetting.cost = costFilter;
        filterSetting.rank = rankFilter;
        filterSetting.job = jobFilter;

        ClientSettingData.Instance.SetEmployFilterSetting(filterSetting);
        ClientSettingData.Instance.Save();
    }

    /// <summary>
    /// ソート
    /// </summary>
    private void Sort()
    {
        for (int i = 0; i < 3; ++i)
        {
            // Property, Military and Job sort ascending, while Cost, Rank and Id are negated to
            // sort descending. Any tie falls back to descending ID.
            employeeList[i].Sort((a, b) =>
            {
                int diff = 0;

                ConstCardData cardA = ConstData.Instance.cardData[a.employData.nCardID];
                ConstCardData cardB = ConstData.Instance.cardData[b.employData.nCardID];
                ConstCardBaseData cardBaseDataA = ConstData.Instance.cardBaseData[cardA.nCardBaseId];
                ConstCardBaseData cardBaseDataB = ConstData.Instance.cardBaseData[cardB.nCardBaseId];
                switch (sortType)
                {
                    case SortType.Property:
                        diff = cardA.nProperty.CompareTo(cardB.nProperty);
                        break;
                    case SortType.Military:
                        diff = cardBaseDataA.nMilType.CompareTo(cardBaseDataB.nMilType);
                        break;
                    case SortType.Cost:
                        diff = -cardA.nCost.CompareTo(cardB.nCost);
                        break;
                    case SortType.Rank:
                        // Ranks are compared through SortableRank, so the order follows its values
                        // rather than nRank itself.
                        diff = -cardA.nRank.SortableRank().CompareTo(cardB.nRank.SortableRank());
                        break;
                    case SortType.Job:
                        diff = cardBaseDataA.nJob.CompareTo(cardBaseDataB.nJob);
                        break;
                    case SortType.Id:
                        diff = -a.employData.nID.CompareTo(b.employData.nID);
                        break;
                }

                // IDの降順
                if (diff == 0)
                {
                    // Example: two cards with equal cost and IDs 7 and 9 give diff
                    // -(7.CompareTo(9)) = 1, so ID 9 comes first.
                    diff = -a.employData.nID.CompareTo(b.employData.nID);
                }

                return diff;
            });

            // ソートの順に並び替え
            foreach (var employee in employeeList[i])
            {
                // Moving each entry to the end in list order leaves the children under content in
                // sorted order, which is the order the layout displays.
                employee.transform.SetAsLastSibling();
            }
        }
    }

    /// <summary>
    /// 絞り込み
    /// </summary>
    private void Filter()
    {
        for (int i = 0; i < 3; ++i)
        {
            // 全て表示
            foreach (var employee in employeeList[i])
            {
                // Everything is reset to visible first, so each category test below can only hide
                // an entry.
                employee.gameObject.SetActive(true);
            }

            int activeCount = 0;
            foreach (var employee in employeeList[i])
            {
                ConstCardData constCardData = ConstData.Instance.cardData[employee.employData.nCardID];
                ConstCardBaseData constCardBaseData = ConstData.Instance.cardBaseData[constCardData.nCardBaseId];

                // An entry is hidden when its value equals some option j whose bit is clear, and
                // values outside the looped range are never hidden by that category. Example:
                // propertyFilter 0b00101 hides a card with nProperty 1 and keeps nProperty 0 or 2.
                if (propertyFilter != 0)
                {
                    for (int j = 0; j < 5; ++j)
                    {
                        if ((propertyFilter & (1 << j)) == 0 && constCardData.nProperty == j)
                        {
                            employee.gameObject.SetActive(false);
                            break;
                        }
                    }
                }

                if (militaryFilter != 0)
                {
                    for (int j = 0; j < 3; ++j)
                    {
                        if ((militaryFilter & (1 << j)) == 0 && constCardBaseData.nMilType == j)
                        {
                            employee.gameObject.SetActive(false);
                            break;
                        }
                    }
                }

                if (costFilter != 0)
                {
                    // Bit j maps to a cost through the switch below, with bits 0–5 standing for
                    // costs 2, 3, 4, 5, 6 and 8. A card of cost 7 is therefore never hidden by
                    // this filter.
                    for (int j = 0; j < 6; ++j)
                    {
                        int cost = 0;
                        switch (j)
                        {
                            case 0:
                                cost = 2;
                                break;
                            case 1:
                                cost = 3;
                                break;
                            case 2:
                                cost = 4;
                                break;
                            case 3:
                                cost = 5;
                                break;
                            case 4:
                                cost = 6;
                                break;
                            case 5:
                                cost = 8;
                                break;
                        }

                        if ((costFilter & (1 << j)) == 0 && constCardData.nCost == cost)
                        {
                            employee.gameObject.SetActive(false);
                            break;
                        }
                    }
                }

                if (rankFilter != 0)
                {
                    for (int j = 0; j < 7; ++j)
                    {
                        // Rank bits are offset by one: bit 0 stands for nRank 1 and bit 6 for
                        // nRank 7.
                        if ((rankFilter & (1 << j)) == 0 && constCardData.nRank == j + 1)
                        {
                            employee.gameObject.SetActive(false);
                            break;
                        }
                    }
                }

                if (jobFilter != 0)
                {
                    for (int j = 0; j < 10; ++j)
                    {
                        if ((jobFilter & (1 << j)) == 0 && constCardBaseData.nJob == j)
                        {
                            employee.gameObject.SetActive(false);
                            break;
                        }
                    }
                }

                // Counted after all categories have run, so the no-result marker reflects the
                // combined filter.
                if (employee.gameObject.activeSelf)
                {
                    ++activeCount;
                }
            }

            // 初期化できていないときは、
            // 初期化してから、絞り込みを実行する
            if (!scrollRect[i].activeSelf)
            {
                // An inactive tab is switched on only for Run and then switched off again, so the
                // tab being shown does not change.
                scrollRect[i].SetActive(true);
                content[i].Run();
                scrollRect[i].SetActive(false);
            }
            else
            {
                content[i].Run();
            }

            noResult[i].SetActive(activeCount == 0);
        }
    }

    /// <summary>
    /// 敵の一覧を検索する
    /// 検索機能
    /// </summary>
    public void OnSearch(string search)
    {
        for (int i = 0; i < 3; ++i)
        {
            int activeCount = 0;
            foreach (var employee in employeeList[i])
            {
                ConstCardData constCardData = ConstData.Instance.cardData[employee.employData.nCardID];
                ConstCardBaseData constCardBaseData = ConstData.Instance.cardBaseData[constCardData.nCardBaseId];
                string cardName = LocalizationManager.instance.GetLocalizedValue("MSG_BUSHO_NAME_" + constCardData.id);
                string designation = LocalizationManager.instance.GetLocalizedValue("MSG_BUSHO_CATNAME_" + constCardData.id);
                string readingName = LocalizationManager.instance.GetLocalizedValue("MSG_BUSHO_READ_" + constCardData.id);

                // Visibility is set from the search alone and replaces whatever Filter hid. An
                // entry stays if the text occurs in its localized name, designation or reading; an
                // empty search matches every string, so all entries are shown.
                if (cardName.Contains(search))
                {
                    employee.gameObject.SetActive(true);
                }
                else if (designation.Contains(search))
                {
                    employee.gameObject.SetActive(true);
                }
                else if(readingName.Contains(search))
                {
                    employee.gameObject.SetActive(true);
                }
                else
                {
                    employee.gameObject.SetActive(false);
                }

                if(employee.gameObject.activeSelf)
                {
                    ++activeCount;
                }
            }

            // 初期化できていないときは、
            // 初期化してから、絞り込みを実行する
            if (!scrollRect[i].activeSelf)
            {
                scrollRect[i].SetActive(true);
                content[i].Run();
                scrollRect[i].SetActive(false);
            }
            else
            {
                content[i].Run();
            }

            noResult[i].SetActive(activeCount == 0);
        }
    }


    /// <summary>
    /// 登用
    /// </summary>
    public void OnEmploy(EmployData employData, int num)
    {
        // num is passed to the server request unchanged.
        StartCoroutine(DoEmploy(employData, num));
    }

    /// <summary>
    /// ソート選択ポップアップを生成
    /// </summary>
    private void CreateSortWindow()
    {
        var employSortPopup = Instantiate(employSortPopupPrefab);
        // When confirmed, the popup calls OnSort on this object.
        employSortPopup.recieveObject = gameObject;
        employSortPopup.yesMethod = "OnSort";

        var t = employSortPopup.gameObject.FindFromNameInChild("Sort");
        var ktUIButtons = t.GetComponentsInChildren<KTUIButton>();
        foreach (var ktUIButton in ktUIButtons)
        {
            // Buttons under Sort report to this object, so their names reach OnPushButton and
            // update sortType.
            ktUIButton.messageReciever = gameObject;
        }

        // Pre-checks the toggle for the current sort, for example Sort_5 for Id.
        var dest = t.FindFromNameInChild("Sort_" + (int)(sortType));
        if (dest != null)
        {
            dest.GetComponent<KTUIToggle>().isOn = true;
        }
    }

    /// <summary>
    /// 絞り込み選択ポップアップを生成
    /// </summary>
    private void CreateFilterWindow()
    {
        // Kept in a field because SetAllFilterOn and SetAllFilterOff read its toggles, so they
        // depend on this popup having been created.
        employFilterPopup = Instantiate(employFilterPopupPrefab);
        employFilterPopup.recieveObject = gameObject;
        employFilterPopup.yesMethod = "OnFilter";

        var t = employFilterPopup.gameObject.FindFromNameInChild("Viewport");
        var ktUIButtons = employFilterPopup.GetComponentsInChildren<KTUIButton>();
        foreach (var ktUIButton in ktUIButtons)
        {
            // Only buttons with no receiver are redirected, so buttons the prefab wires to other
            // objects keep their target.
            if (ktUIButton.messageReciever == null)
            {
                ktUIButton.messageReciever = gameObject;
            }
        }

        // Each set bit i checks the toggle named Category_i inside the viewport, so reopening the
        // popup shows the current masks.
        if (propertyFilter != 0)
        {
            for (int i = 0; i < 5; ++i)
            {
                if ((propertyFilter & (1 << i)) != 0)
                {
                    var dest = t.FindFromNameInChild("Property_" + i);
                    if (dest != null)
                    {
                        dest.GetComponent<KTUIToggle>().isOn = true;
                    }
                }
            }
        }

        if (militaryFilter != 0)
        {
            for (int i = 0; i < 3; ++i)
            {
                if ((militaryFilter & (1 << i)) != 0)
                {
                    var dest = t.FindFromNameInChild("Military_" + i);
                    if (dest != null)
                    {
                        dest.GetComponent<KTUIToggle>().isOn = true;
                    }
                }
            }
        }

        if (costFilter != 0)
        {
            for (int i = 0; i < 6; ++i)
            {
                if ((costFilter & (1 << i)) != 0)
                {
                    var dest = t.FindFromNameInChild("Cost_" + i);
                    if (dest != null)
                    {
                        dest.GetComponent<KTUIToggle>().isOn = true;
                    }
                }
            }
        }

        if (rankFilter != 0)
        {
            for (int i = 0; i < 7 ; ++i)
            {
                if ((rankFilter & (1 << i)) != 0)
                {
                    var dest = t.FindFromNameInChild("Rank_" + i);
                    if (dest != null)
                    {
                        dest.GetComponent<KTUIToggle>().isOn = true;
                    }
                }
            }
        }

        if (jobFilter != 0)
        { 
            for (int i = 0; i < 10; ++i)
            {
                if ((jobFilter & (1 << i)) != 0)
                {
                    var dest = t.FindFromNameInChild("Job_" + i);
                    if (dest != null)
                    {
                        dest.GetComponent<KTUIToggle>().isOn = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// フィルタの全フィルタを
    /// オンにする
    /// </summary>
    private void SetAllFilterOn()
    {
        KTUIToggle[] tt = employFilterPopup.GetComponentsInChildren<KTUIToggle>();
        
        foreach( var t in tt)
        {
            t.isOn = true;
        }
        // 31, 7 and 1023 set one bit for each of the 5 property, 3 military and 10 job options
        // that Filter reads. The cost and rank masks set bits 0–6.
        propertyFilter = 31; //11111
        militaryFilter = 7; //111
        costFilter = 127; //1111111
        rankFilter = 127; //1111111
        jobFilter = 1023; //1111111111
    }

    /// <summary>
    /// フィルタの全フィルタを
    /// オフにする
    /// </summary>
    private void SetAllFilterOff()
    {
        KTUIToggle[] tt = employFilterPopup.GetComponentsInChildren<KTUIToggle>();

        foreach (var t in tt)
        {
            //全解除のため、全てfalse
            t.isOn = false;
        }
        // Zero in every mask is what Filter treats as no filtering.
        propertyFilter = 0; //0
        militaryFilter = 0; //0
        costFilter = 0; //0
        rankFilter = 0; //0
        jobFilter = 0; //0
    }

    /// <summary>
    /// 登用できる敵を一覧に追加
    /// </summary>
    private void AddEmployee(EmployData.NetworkData employNetworkData, int setID)
    {
        // A fresh EmployData is made for each entry; nType records the tab so DoEmploy knows which
        // list to rebuild.
        EmployData employData = new EmployData();
        employData.RecieveData(employNetworkData);
        employData.nType = setID;
        // The entry is parented to that tab's content, which Filter lays out through Run.
        Employee employee = Instantiate(employeePrefab, content[setID].transform);
        employee.Init(employData);
        employeeList[setID].Add(employee);
    }

    /// <summary>
    /// 登用できる敵を取得
    /// </summary>
    private IEnumerator GetEmployData()
    {
        var async = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_GetEmployData, NetworkReceiveData_GetEmployData>(new NetworkSendData_GetEmployData()));

        yield return async.WaitEnd();

        if (async.isSuccess)
        {
            var result = async.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_GetEmployData>;

            // The three server lists fill tabs 0, 1 and 2, in that order.
            foreach (var data in result.recieveData.lepl)
            {
                AddEmployee(data, 0);
            }

            foreach (var data in result.recieveData.cepl)
            {
                AddEmployee(data, 1);
            }

            foreach (var data in result.recieveData.epl)
            {
                AddEmployee(data, 2);
            }

            int typeCount = 0;
            for (int i = 0; i < 3; ++i)
            {
                var employees = employeeList[i];
                // Only tabs with entries get a visible toggle, and every list starts hidden.
                if (employees.Count > 0)
                {
                    toggle[i].gameObject.SetActive(true);
                    ++typeCount;
                }

                scrollRect[i].SetActive(false);
            }

            // The first tab that has entries becomes the selected and visible one; if no tab has
            // entries, none is shown.
            for (int i = 0; i < 3; ++i)
            {
                if (toggle[i].gameObject.activeSelf)
                {
                    toggle[i].isOn = true;
                    scrollRect[i].SetActive(true);
                    break;
                }
            }

            // すべてのケースが0のとき、または1のとき、
            // タブは無効
            if (typeCount <= 1)
            {
                toggle[0].transform.parent.gameObject.SetActive(false);
            }

            // 設定
            SetSettings();

            // ソート
            Sort();

            // 絞り込み
            Filter();

            // By this point SetSettings has loaded the saved sort and masks before Sort and Filter
            // used them, and the count is refreshed last.
            UpdatePossession();
        }
        else
        {
            // On failure the error code is handed to SceneReply_Error_GotoTitle.
            CationGameController.Instance.SceneReply_Error_GotoTitle(async.m_nErrorCode);
        }

        isInitialLoading = false;
    }

    /// <summary>
    /// 登用を行う
    /// </summary>
    private IEnumerator DoEmploy(EmployData employData, int num)
    {
        // employData.nID identifies the offer. The reply carries updated game data and a new list
        // for the tab.
        var async = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_DoEmploy, NetworkReceiveData_DoEmploy>(new NetworkSendData_DoEmploy(employData.nID, num)));

        yield return async.WaitEnd();

        if (async.isSuccess)
        {
            var result = async.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_DoEmploy>;
            
            // DB更新
            GameData.Instance.RecieveData(result.recieveData.gd);
            
            // 武将登用演出
            employedCard.Maximise(ConstData.Instance.cardData[employData.nCardID], num);

            // 更新
            int setID = employData.nType;
            // Only the tab the employed entry came from is rebuilt. DestroyImmediate removes the
            // old children at once, so the Run in Filter later in this frame no longer counts
            // them.
            foreach (var employee in employeeList[setID])
            {
                DestroyImmediate(employee.gameObject);
            }
            employeeList[setID].Clear();
            
            // The reply's epl replaces this tab's entries, whichever tab it is.
            foreach (var data in result.recieveData.epl)
            {
                AddEmployee(data, setID);
            }
            
            // ソート
            Sort();

            // 絞り込み
            Filter();

            UpdatePossession();
        }
        else
        {
            CationGameController.Instance.SceneReply_Error_GotoTitle(async.m_nErrorCode);
        }
    }

    private void UpdatePossession()
    {
        int nCnt = 0;
        // Counts entries up to the first null, so [A, B, null, C] gives 2 and is shown as
        // "2/limit".
        for (int i = 0; i < GameData.Instance.cardData.Length; ++i)
        {
            if (GameData.Instance.cardData[i] == null)
            {
                break;
            }
            ++nCnt;
        }
        possession.text = nCnt.ToString() + "/" + GameData.Instance.playerData.nCardLimit.ToString();
    }
}
