/*
 * Drives the friends screen, where three tabs (accounts the player follows, followers and search
 * results) share one scroll list. Most changes to the tab, the data, the filter or the sort end in
 * updateFriendListDisplay, which picks the tab's array, filters and orders it, and pushes it to
 * the list. Data comes from server requests run as coroutines: the friend list fetch fills
 * followers and followList, and the search fills searchResults. The follow, unfollow,
 * remove-follower and favourite actions send a request, then patch the local arrays or fetch
 * again. The selected tab and the back target are static, so callers can set them before the scene
 * starts. OnAwake wires the row callbacks before OnStart applies the tab and starts the first
 * fetch.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using TMPro;

public class Friend : SceneMainBase
{
    /// <summary>
    /// Indexed by (int)FriendTabs, so it needs one highlight object per tab, in enum order.
    /// </summary>
    [SerializeField] GameObject[] selectedTabButtons;
	[SerializeField] GameObject newFollowerBadge;

    [SerializeField] GameObject searchInput;
    [SerializeField] GameObject listCountDisplay;
    [SerializeField] LocalizationResponder listCountLabel;
    [SerializeField] KTUIScrollList friendList;
    [SerializeField] TextMeshProUGUI searchInputText;
    [SerializeField] GameObject notFoundMsg;
    [SerializeField] FriendFilterDialog filterDialogTemplate;
    [SerializeField] FriendSortDialog sortDialogTemplate;
    [SerializeField] TextMeshProUGUI listCountText;

    [SerializeField] public GameObject followMaxNote;
    [SerializeField] public GameObject followerMaxNote;

    private const int LIST_POOL_SIZE = 3;
    private List<FriendListEntry> listItemPool;
    /// <summary>
    /// The numeric values index selectedTabButtons, tabFilters and tabSortOptions, so adding a tab
    /// means growing all three.
    /// </summary>
    public enum FriendTabs { FOLLOW = 0, FOLLOWER, SEARCH}
    /// <summary>
    /// Static, so it outlives this scene object. Reopening the screen restores the last tab unless
    /// setTab is called first.
    /// </summary>
    private static FriendTabs currentTab;
    private string searchText = string.Empty;
    private FriendData[] followers;
    private FriendData[] followList;
    private FriendData[] searchResults;
	private int newFollows;
    private KTUITextEditDialog.ButtonConfig[] searchInputButtonConfigs;

    /// <summary>
    /// Each tab keeps its own filter and sort settings. The filters and sortOption fields below
    /// hold the current tab's entries and are reloaded from these arrays in switchTab.
    /// </summary>
    private FriendFilter[] tabFilters = new FriendFilter[] {
        FriendFilter.ALL_OFF_FILTER, FriendFilter.ALL_OFF_FILTER, FriendFilter.ALL_OFF_FILTER
    };
    private FriendFilter filters;
    private FriendSortDialog.SortOption sortOption = new FriendSortDialog.SortOption();
    private FriendSortDialog.SortOption[] tabSortOptions = new FriendSortDialog.SortOption[] {
        new FriendSortDialog.SortOption(), new FriendSortDialog.SortOption(), new FriendSortDialog.SortOption()
    };
    private FriendFilterDialog filterDialog;
    public Friend()
    {
    }

    /// <summary>
    /// Only stores the value. It takes effect when OnStart or a later switchTab reads currentTab.
    /// </summary>
    public static void setTab(FriendTabs tgtTab)
    {
        currentTab = tgtTab;
    }

    protected override void OnAwake()
    {
        base.OnAwake();
        followList = new FriendData[0];
        followers = new FriendData[0];
        searchResults = new FriendData[0];
        // Runs for each row the scroll list fills. It binds the row to its FriendData and routes
        // every row action to a coroutine on this screen, so their requests and dialogs run here
        // and not on the row.
        friendList.listItemInitFn = delegate (GameObject item, object data)
        {
            FriendListEntry friendEntry = item.GetComponent<FriendListEntry>();
            if (friendEntry == null) { return; }
            friendEntry.Init(data as FriendData);
            friendEntry.SetFavouriteCallback((FriendData f) => { StartCoroutine(this.toggleFavouriteStatus(f)); });
            friendEntry.SetFollowCallback((FriendData f) => { StartCoroutine(this.toggleFollowStatus(f)); });
            friendEntry.SetUnfollowCallback((FriendData f) => { StartCoroutine(this.toggleFollowStatus(f)); });
            friendEntry.SetRemoveFollowerCallback((FriendData f) => { StartCoroutine(this.removeFollower(f)); });
            // Profile reads its target uid and its return scene from static fields, so these must
            // be set before ChangeScene.
            friendEntry.SetSelectCallback((FriendData f) => {
                Profile.pId = f.uid;
                Profile.backScene = CationGameController.GameScene.Friend;
                CationGameController.Instance.ChangeScene(CationGameController.GameScene.Profile);
            });
        };
    }

    protected override void OnStart()
    {
        base.OnStart();
        // The order matters: handleSearchInput treats the button at index 2 as the ID search, and
        // any other confirming button as a name search.
        searchInputButtonConfigs = new KTUITextEditDialog.ButtonConfig[] {
            new KTUITextEditDialog.ButtonConfig("Cancel", "MSG_GENERAL_CANCEL", true),
            new KTUITextEditDialog.ButtonConfig("PlayerNameSearch", "MSG_PLAYER_SEARCH_NAME"),
            new KTUITextEditDialog.ButtonConfig("PlayerIdSearch", "MSG_PLAYER_SEARCH_ID")
        };
        // Applies the stored tab before any data is loaded, so the list first renders the empty
        // arrays from OnAwake. The fetch below redraws it when the response arrives.
        switchTab(currentTab);
        notFoundMsg.transform.parent.gameObject.SetActive(false);
        StartCoroutine(getUpdatedFriendList());
    }

    /// <summary>
    /// Button names arrive as strings from the UI and are matched to the cases here. An unknown
    /// name does nothing.
    /// </summary>
    public void OnPushButton(string name)
    {

        switch (name)
        {
            case "Back":
                // None and CationHome both return home through the controller's own home reply.
                // Any other stored scene is loaded directly.
                switch (backScene)
                {
                    case CationGameController.GameScene.None:
                    case CationGameController.GameScene.CationHome:
                        CationGameController.Instance.SceneReply_CationHome();
                        break;
                    default:
                        CationGameController.Instance.ChangeScene(backScene);
                        break;
                }
                break;
            case "FollowButton":
                switchTab(FriendTabs.FOLLOW);
                break;
            case "FollowerButton":
                switchTab(FriendTabs.FOLLOWER);
                break;
            case "SearchButton":
                switchTab(FriendTabs.SEARCH);
                break;

            case "FilterButton":
                // The dialog reports its result through updateFilters. The bool tells it whether
                // the search tab is open, where the friend category filters do not apply.
                filterDialog = Instantiate(filterDialogTemplate);
                filterDialog.callback = updateFilters;
                filterDialog.Init(tabFilters[(int)currentTab], currentTab == FriendTabs.SEARCH);
                break;
            case "SortButton":
                Instantiate(sortDialogTemplate).Init(tabSortOptions[(int)currentTab], updateSortOptions, currentTab == FriendTabs.SEARCH);
                break;
            case "SearchInput":
                StartCoroutine(handleSearchInput());
                break;
            case "ClearButton":
                updateSearchText(string.Empty);
                StartCoroutine(searchFriendList(searchText));
                break;
        }
    }

    private IEnumerator handleSearchInput()
    {
        KTUITextEditDialog.Blocked textEdit= new KTUITextEditDialog.Blocked();
        textEdit.btns = searchInputButtonConfigs;
        // The coroutine waits until the text dialog closes. Cancel skips both the text update and
        // the search.
        yield return textEdit.PromptTextInputWithLabels("MSG_GENERAL_SEARCH", "MSG_PLAYER_DIALOGBODY_SEARCH", searchText, 10);
        if (!textEdit.isCancelled) {
            updateSearchText(textEdit.value);
            yield return searchFriendList(textEdit.value, textEdit.btnName == searchInputButtonConfigs[2].name);
        }
    }

    /// <summary>
    /// A blank or whitespace-only query shows the localized placeholder through the responder key.
    /// Otherwise it writes the raw text.
    /// </summary>
    private void updateSearchText(string st)
    {
        searchText = st;
        if (searchText.Trim().Length == 0)
        {
            searchInputText.GetComponent<LocalizationResponder>().key = "MSG_GENERAL_SEARCH_BAR";
        }
        else
        {
            searchInputText.text = searchText;
        }
    }


    /// <summary>
    /// On success it rebuilds both arrays from the response and redraws. On failure it leaves the
    /// old arrays and the display untouched.
    /// </summary>
    private IEnumerator getUpdatedFriendList()
    {
        var req = new AsyncProcess(new   AsyncProcess_Network<NetworkSendData_GetFriendList, NetworkReceiveData_GetFriendList>(new NetworkSendData_GetFriendList()));
        req.m_isFade = true;
        req.m_isShowProgress = true;
        yield return req.WaitEnd();
        if (req.isSuccess)
        {
            var res = (req.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_GetFriendList>).recieveData;

            followers = res.flwr.Select(f => new FriendData().RecieveData(f) as FriendData).ToArray();
            followList = res.flw.Select(f => new FriendData().RecieveData(f) as FriendData).ToArray();

            // The badge is not raised while the follower tab is open, because opening that tab
            // already clears the server-side notification in switchTab.
            if (res.nwf > 0 && currentTab != FriendTabs.FOLLOWER)
            {
                newFollowerBadge.SetActive(true);
            }
            updateFriendListDisplay();
        }
    }

    /// <summary>
    /// The prompt text depends on the current state: following asks to unfollow, otherwise it asks
    /// to follow. Only a Yes reaches the request.
    /// </summary>
    private IEnumerator toggleFollowStatus(FriendData friend)
    {
        KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();
        if (friend.isFollowing)
        {
            yield return yesNo.YesNo(string.Format(LocalizationManager.instance.GetLocalizedValue("MSG_PLAYER_DIALOGBODY_UNFOLLOW_YN"), friend.name));
        }
        else
        {
            yield return yesNo.YesNo(string.Format(LocalizationManager.instance.GetLocalizedValue("MSG_PLAYER_DIALOGBODY_FOLLOW_YN"), friend.name));
        }

        if (yesNo.isYes)
        {
            var toggleReq = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_ToggleFollowStatus, NetworkReceiveData_ToggleFollowStatus>(new NetworkSendData_ToggleFollowStatus { t_uid = friend.uid }));
            toggleReq.m_isFade = toggleReq.m_isShowProgress = true;
            yield return toggleReq.WaitEnd();
            if (toggleReq.isSuccess)
            {
                var resData = (toggleReq.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_ToggleFollowStatus>).recieveData;
                // The response carries updated game data, which is applied before the local state
                // is checked.
                GameData.Instance.RecieveData(resData.gd);
                // A zero istg means the server made no change, so the local state, the list and
                // the result dialog are all left alone.
                if (resData.istg != 0)
                {
					friend.isFollowing = !friend.isFollowing;
					if (!friend.isFollowing) {
						// Unfollowing removes the entry from followList. The same person may also
						// be a separate object in followers, so that copy's flag is cleared too.
						this.followList = this.followList.Where(f => f.uid != friend.uid).ToArray();
						foreach (var f in this.followers) {
							if (f.uid == friend.uid) {
								f.isFollowing = false;
								break;
							}
						}
					} else {
						// Following appends the same object to followList and drops it from
						// searchResults, so a new search result disappears once followed.
						var newFollows = new List<FriendData>(this.followList);
						newFollows.Add(friend);
						this.followList = newFollows.ToArray();
						this.searchResults = this.searchResults.Where(f => f.uid != friend.uid).ToArray();
					}
					// Unfollowing on the follow tab needs only a fresh fetch, which redraws the
					// list. Following from search reruns the current query and then fetches. Other
					// cases fetch and then refresh the visible rows in place.
					if ((currentTab == FriendTabs.FOLLOW && !friend.isFollowing)) {
						yield return getUpdatedFriendList();
					} else if (currentTab == FriendTabs.SEARCH && friend.isFollowing) {
						yield return searchFriendList(searchText);
						yield return getUpdatedFriendList();
					} else {
						yield return getUpdatedFriendList();
						friendList.refreshList();
					}
					if (friend.isFollowing) {
						SoundManager.Instance.PlaySE(SE_ID.C_083);
					}
					KTUIConfirm.Blocked cfm = new KTUIConfirm.Blocked();
                    // The result message is chosen from the flipped flag, so it describes the new
                    // state.
                    yield return cfm.Confirm(string.Format(LocalizationManager.instance.GetLocalizedValue(friend.isFollowing ? "MSG_PLAYER_DIALOGBODY_FOLLOW_YN_YES" : "MSG_PLAYER_DIALOGBODY_UNFOLLOW_YN_YES"), friend.name));
                }
            }
        }
    }

    /// <summary>
    /// Uses the same toggle request as following, but fills p_uid in place of t_uid, which removes
    /// this person from the player's followers.
    /// </summary>
    private IEnumerator removeFollower(FriendData friend)
    {
        KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();
        yield return yesNo.YesNo(LocalizationManager.instance.GetLocalizedValue("MSG_PLAYER_DIALOGBODY_REMOVEFOLLOWER_YN"));

        if (yesNo.isYes)
        {
			var toggleReq = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_ToggleFollowStatus, NetworkReceiveData_ToggleFollowStatus>(new NetworkSendData_ToggleFollowStatus { p_uid = friend.uid }));
            toggleReq.m_isFade = toggleReq.m_isShowProgress = true;
            yield return toggleReq.WaitEnd();
			if (toggleReq.isSuccess)
			{
				var resData = (toggleReq.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_ToggleFollowStatus>).recieveData;
				GameData.Instance.RecieveData(resData.gd);
				if (resData.istg != 0)
				{
					friend.isFollower = false;
					// The removed follower is dropped from followers. Their copy in followList, if
					// any, keeps its entry but loses the follower flag.
					followers = followers.Where(f => f.uid != friend.uid).ToArray();
					foreach (var f in this.followList) {
						if (f.uid == friend.uid) {
							f.isFollower = false;
							break;
						}
					}
					// On the follower tab the list must be rebuilt to remove the row. Elsewhere
					// the row stays, and refreshList only updates how it looks.
					if (currentTab == FriendTabs.FOLLOWER) {
						updateFriendListDisplay();
					} else {
						friendList.refreshList();
					}
					KTUIConfirm.Blocked cfm = new KTUIConfirm.Blocked();
					yield return cfm.Confirm(LocalizationManager.instance.GetLocalizedValue("MSG_PLAYER_DIALOGBODY_REMOVEFOLLOWER_YN_YES"));
                }
            }
        }
    }

    /// <summary>
    /// Has no confirmation dialog. It sends the toggle at once.
    /// </summary>
    private IEnumerator toggleFavouriteStatus(FriendData friend)
    {
        var toggleReq = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_ToggleFavoriteStatus, NetworkReceiveData_ToggleFavoriteStatus>(new NetworkSendData_ToggleFavoriteStatus { t_uid = friend.uid }));
        toggleReq.m_isFade = toggleReq.m_isShowProgress = true;
        yield return toggleReq.WaitEnd();
        if (toggleReq.isSuccess)
        {
            var resData = (toggleReq.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_ToggleFavoriteStatus>).recieveData;

            if (resData.istg != 0)
            {
                // The flag is flipped on every match in both arrays, because the same uid can
                // exist as separate objects in each. searchResults is not updated here.
                foreach (var f in followList)
                {
                    if (f.uid == friend.uid)
                    {
                        f.isFavourite = !f.isFavourite;
                    }
                }
                foreach (var f in followers)
                {
                    if (f.uid == friend.uid)
                    {
                        f.isFavourite = !f.isFavourite;
                    }
                }
                // Only refreshes the rows in place. No filter or sort is reapplied, so an active
                // favourite filter or sort takes effect only on the next updateFriendListDisplay.
                friendList.refreshList();
            }
        }
    }

    /// <summary>
    /// isUid picks which request field carries the text. For example, "12345" typed and confirmed
    /// with the ID button is sent as uid, not as name.
    /// </summary>
    private IEnumerator searchFriendList(string searchText, bool isUid = false)
    {
        NetworkSendData_SearchFriend reqData = new NetworkSendData_SearchFriend();
        if (isUid)
        {
            reqData.uid = searchText;
        }
        else
        {
            reqData.name = searchText;
        }

        var searchReq = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_SearchFriend, NetworkReceiveData_SearchFriend>(reqData));
        // Fades but shows no progress indicator. On failure searchResults and the display stay as
        // they were.
        searchReq.m_isFade = true;

        yield return searchReq.WaitEnd();

        if (searchReq.isSuccess)
        {
            var res = (searchReq.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_SearchFriend>).recieveData;
            searchResults = res.fdl.Select(f => {
                FriendData friendData = new FriendData();
                friendData.RecieveData(f);
                return friendData;
            }).ToArray();
            updateFriendListDisplay();
        }
        
    }

    /// <summary>
    /// Runs quietly with no fade or progress. Success hides the new-follower badge, while failure
    /// sends the player to the title screen with the error code.
    /// </summary>
    private IEnumerator clearNewFollowerNotify()
    {
        NetworkSendData_ClearNewFollowerNotify reqData = new NetworkSendData_ClearNewFollowerNotify();
        var req = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_ClearNewFollowerNotify, NetworkRecieveData>(reqData));
        req.m_isFade = false;
        req.m_isShowProgress = false;
        yield return req.WaitEnd();
            if (req.isSuccess)
            {
                var res = (req.GetResult(0) as AsyncProcess_ResultData_Network<NetworkRecieveData>);
                newFollowerBadge.gameObject.SetActive(false);
            }
            else
            {
                CationGameController.Instance.SceneReply_Error_GotoTitle(req.m_nErrorCode, true);
            }
    }
    
    /// <summary>
    /// Applies the new tab's controls, then records it as currentTab. Anything that must compare
    /// against the old tab has to run before that assignment.
    /// </summary>
    private void switchTab(FriendTabs tgtTab)
    {
        notFoundMsg.transform.parent.gameObject.SetActive(false);
        if (currentTab != tgtTab)
        {
            // When the tab is unchanged (as in the first call from OnStart) only the target
            // highlight is switched on, and nothing is switched off.
            selectedTabButtons[(int)currentTab].SetActive(false);
            selectedTabButtons[(int)tgtTab].SetActive(true);
        }
        else
        {
            selectedTabButtons[(int)tgtTab].SetActive(true);
        }
        listCountDisplay.SetActive(tgtTab != FriendTabs.SEARCH);
        searchInput.SetActive(tgtTab == FriendTabs.SEARCH);

        if (tgtTab == FriendTabs.FOLLOW)
        {
            listCountLabel.key = "MSG_GENERAL_FOLLOW_QUANTITY";
            followMaxNote.SetActive(false);
            followerMaxNote.SetActive(false);
        }
        else if (tgtTab == FriendTabs.FOLLOWER)
        {
            listCountLabel.key = "MSG_GENERAL_FOLLOWER_QUANTITY";

            // Opening the follower tab clears the new-follower notification on the server every
            // time, even with no new followers.
            StartCoroutine(clearNewFollowerNotify());
            // Shows whichever limit note applies. For example, with nFollowLimit 50 and 50 entries
            // in followList, the follow-limit note appears and the follower note is hidden.
            if (GameData.Instance.playerData.nFollowLimit <= followList.Length)
            {
                followMaxNote.SetActive(true);
                followerMaxNote.SetActive(false);
            }
            else
            {
                followMaxNote.SetActive(false);
                followerMaxNote.SetActive(true);
            }
        }
        else if (tgtTab == FriendTabs.SEARCH)
        {
            // Entering the search tab always reruns the current query, even when it is empty.
            StartCoroutine(searchFriendList(this.searchText));
            if (GameData.Instance.playerData.nFollowLimit <= followList.Length)
            {
                followMaxNote.SetActive(true);
                followerMaxNote.SetActive(false);
            }
            else
            {
                followMaxNote.SetActive(false);
                followerMaxNote.SetActive(true);
            }
        }

        // Loads this tab's saved filter and sort, then redraws with them.
        currentTab = tgtTab;
        filters = tabFilters[(int)currentTab];
        sortOption = tabSortOptions[(int)currentTab];

        updateFriendListDisplay();
    }

    /// <summary>
    /// Writes the chosen filters into both the current value and the tab's slot, so they come back
    /// when the player returns to this tab.
    /// </summary>
    private void updateFilters(FriendFilter newFilters)
    {
        filters = tabFilters[(int)currentTab] = newFilters;
        updateFriendListDisplay();
    }

    private void updateSortOptions(FriendSortDialog.SortOption option)
    {
        sortOption = tabSortOptions[(int)currentTab] = option;
        updateFriendListDisplay();

    }

    /// <summary>
    /// Builds the visible list from the current tab's array in three steps: it counts, then
    /// filters, then sorts. Each step works on the result of the one before.
    /// </summary>
    private void updateFriendListDisplay()
    {
        IEnumerable<FriendData> tmpList;
        switch (currentTab)
        {
            case FriendTabs.FOLLOW:
                tmpList = followList;
                break;
            case FriendTabs.FOLLOWER:
                tmpList = followers;
                break;
            case FriendTabs.SEARCH:
                tmpList = searchResults;
                break;
            default:
                tmpList = new FriendData[0];
                break;

        }
        // The count text uses the unfiltered array. For example, with 12 follows of which 3 pass
        // the filter, and a limit of 50, it shows "12/50".
        listCountDisplay.SetActive(currentTab == FriendTabs.FOLLOW || currentTab == FriendTabs.FOLLOWER);
        if (currentTab == FriendTabs.FOLLOW)
        {
            listCountText.text = string.Format("{0}/{1}", tmpList.Count(), GameData.Instance.playerData.nFollowLimit);
        }
        else if (currentTab == FriendTabs.FOLLOWER)
        {
            listCountText.text = string.Format("{0}/{1}", tmpList.Count(), GameData.Instance.playerData.nFollowerLimit);
        }
        // Filtering is skipped when no option is set or when every option is set, because both
        // mean that every entry is shown.
        if (filters != FriendFilter.ALL_OFF_FILTER && filters != FriendFilter.ALL_ON_FILTER)
        {
            tmpList = tmpList.Where(
                f =>
                {
                    // Each card attribute group rejects an entry only when that group has at least
                    // one option set and the helper card's value is not among them. A group with
                    // nothing selected lets every card through.
                    if (!filters.isRaritySet((CardRank)f.helperCard.nRank) && filters.hasRarityFilter())
                    {
                        return false;
                    }
                    if (!filters.isPropSet((PropType)f.helperCard.nProperty) && filters.hasPropFilter())
                    {
                        return false;
                    }
                    if (!filters.isMilTypeSet((MilitaryType)f.helperCard.nMilType) && filters.hasMilFilter())
                    {
                        return false;
                    }
                    if (!filters.isJobSet(f.helperCard.nJob) && filters.hasJobFilter())
                    {
                        return false;
                    }
                    // The relationship categories combine with OR: an entry passes if it matches
                    // any enabled category. For example, with only Favourites enabled, a favourite
                    // who is not followed still passes. The search tab ignores these categories.
                    if (currentTab != FriendTabs.SEARCH && filters.hasFriendCategoryFilter())
                    {
                        if (filters.showFriends())
                        {
                            if (f.isFollower && f.isFollowing)
                            {
                                return true;
                            }
                        }
                        if (filters.showFollows())
                        {
                            if (f.isFollowing)
                            {
                                return true;
                            }
                        }
                        if (filters.showFavourites())
                        {
                            if (f.isFavourite)
                            {
                                return true;
                            }
                        }
                        if (filters.showFollowers())
                        {
                            if (f.isFollower)
                            {
                                return true;
                            }
                        }
                        return false;
                    }
                    return true;
                }
            ).ToArray();
        }
        // Every sort is descending here. Ascending is produced by reversing the whole sequence
        // afterwards, so the order of tied entries is also reversed.
        switch (sortOption.sortBy)
        {
            case FriendSortDialog.SortCategory.ADD_TIME:
                tmpList = tmpList.OrderByDescending(f => f.dateAdded);
                break;
            case FriendSortDialog.SortCategory.PLAYER_NAME:
                tmpList = tmpList.OrderByDescending(f => f.name);
                break;
            case FriendSortDialog.SortCategory.PLAYER_LEVEL:
                tmpList = tmpList.OrderByDescending(f => f.level);
                break;
            case FriendSortDialog.SortCategory.BUSHO_NAME:
                tmpList = tmpList.OrderByDescending(f => f.helperCard.catName);
                break;
            case FriendSortDialog.SortCategory.BUSHO_LEVEL:
                tmpList = tmpList.OrderByDescending(f => f.helperCard.nTotalTrainLevel);
                break;
            case FriendSortDialog.SortCategory.BUSHO_RANK:
                tmpList = tmpList.OrderByDescending(f => f.helperCard.nRank);
                break;
            case FriendSortDialog.SortCategory.LAST_LOGIN:
                // Negating lastSeen makes the descending sort put the smallest lastSeen first. For
                // example, values 100 and 200 become -100 and -200, so 100 comes first.
                tmpList = tmpList.OrderByDescending(f => (-1L * f.lastSeen));
                break;
            case FriendSortDialog.SortCategory.FAVOURITE_FIRST:
                // With a descending sort on a bool, true entries come first. The same holds for
                // the other "first" options below.
                tmpList = tmpList.OrderByDescending(f => f.isFavourite);
                break;
            case FriendSortDialog.SortCategory.FRIEND_FIRST:
                tmpList = tmpList.OrderByDescending(f => f.isFollower && f.isFollowing);
                break;
            case FriendSortDialog.SortCategory.FOLLOW_FIRST:
                tmpList = tmpList.OrderByDescending(f => f.isFollowing);
                break;
            case FriendSortDialog.SortCategory.FOLLOWER_FIRST:
                tmpList = tmpList.OrderByDescending(f => f.isFollower);
                break;
            default:
                break;
        }
        if (sortOption.isAscending)
        {
            tmpList = tmpList.Reverse();
        }
        // An empty result hides the scroll list and shows the not-found panel, with one message
        // for search and another for the friend tabs.
        notFoundMsg.transform.parent.gameObject.SetActive(tmpList.Count() == 0);
        friendList.gameObject.SetActive(tmpList.Count() > 0);
        if (tmpList.Count() > 0)
        {
            friendList.updateData(tmpList.ToArray(), true);
        }
        else
        {
            notFoundMsg.GetComponent<LocalizationResponder>().key = currentTab == FriendTabs.SEARCH ? "MSG_PLAYER_DIALOGBODY_NOT_FOUND" : "MSG_PLAYER_NO_FRIEND";
        }

    }

    /// <summary>
    /// Static and set by whichever screen opens this one. None falls back to the home screen in
    /// OnPushButton.
    /// </summary>
    static public CationGameController.GameScene backScene = CationGameController.GameScene.None;

}
