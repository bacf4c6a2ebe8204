/*
 * Shows a friend filter as toggle states and writes the toggles back into that filter when the
 * player confirms. Init reads each flag group from the filter into its toggle array. SelectAll and
 * ClearAll re-run Init with preset filters, so only the toggles change until confirmation.
 * FriendFilterYes writes every group back as flag positions offset from each group's base, passes
 * the filter to callback and closes the window.
 */
using UnityEngine;

public class FriendFilterDialog : KTUIWindowBase {
	[SerializeField] private KTUIToggle[] rarityButtons;
	[SerializeField] private KTUIToggle[] propertyButtons;
	[SerializeField] private KTUIToggle[] milTypeButtons;
	[SerializeField] private KTUIToggle[] jobButtons;
	[SerializeField] private KTUIToggle[] miscButtons;
	/// <summary>
	/// Hidden when Init is called with hideOthersCategory true.
	/// </summary>
	[SerializeField] private GameObject othersCategory;

	public delegate void FriendFilterUpdateCallback(FriendFilter newFilter);
	public FriendFilterUpdateCallback callback;

	public GameObject objWindowParent;

	public FriendFilter filter {get; private set;}
	private FriendFilter _filter;

	/// <summary>
	/// Kept so that SelectAll and ClearAll, which call Init again, keep the same visibility of the
	/// others category.
	/// </summary>
	private bool _hideOthersCategory;

	protected override void OnStart() {
		base.OnStart();
		// Opens the parent window; OnExit closes it again through CloseDirect.
		objWindowParent.Open();
	}
	protected override void OnExit() {
		this.gameObject.CloseDirect(objWindowParent);
	}

	public void Init(FriendFilter filters, bool hideOthersCategory = false) {
		_filter = filters;

		_hideOthersCategory = hideOthersCategory;
		othersCategory.SetActive(!_hideOthersCategory);

		// Null entries in rarityButtons are skipped here and on confirmation.
		for (int i = 0; i < rarityButtons.Length; ++i) {
			if (rarityButtons[i] != null) {
				// Button index maps to CardRank with a gap after the fourth: indices 0 to 3 give
				// ranks 1 to 4, index 4 gives 7 and index 5 gives 8.
				rarityButtons[i].isOn = _filter.isRaritySet((CardRank)(i + (i < 4 ? 1 : 3)));
			}
		}
		for (int i = 0; i < propertyButtons.Length; ++i) {
			// The index is cast straight to PropType, so button order must follow that enum.
			propertyButtons[i].isOn = _filter.isPropSet((PropType)i);
		}
		for (int i = 0; i < milTypeButtons.Length; ++i) {
			milTypeButtons[i].isOn = _filter.isMilTypeSet((MilitaryType)i);
		}
		for (int i = 0; i < jobButtons.Length; ++i) {
			jobButtons[i].isOn = _filter.isJobSet(i);
		}
		// Misc toggles are matched by GameObject name; any other name is left unchanged.
		foreach (var misc in miscButtons) {
			switch (misc.name) {
				case "FriendOnly":		misc.isOn = _filter.showFriends();		break;
				case "FollowOnly":		misc.isOn = _filter.showFollows();		break;
				case "FollowerOnly":	misc.isOn = _filter.showFollowers();	break;
				case "FavouriteOnly":	misc.isOn = _filter.showFavourites();	break;
				default:	break;
			}
		}
	}

	public void OnPushButton(string name) {
		if (name == "SelectAll") {
			// Only the toggles are reset; the filter is written only on FriendFilterYes.
			Init(FriendFilter.ALL_ON_FILTER, _hideOthersCategory);
		}
		else if (name == "ClearAll") {
			Init(FriendFilter.ALL_OFF_FILTER, _hideOthersCategory);
		}
		else if (name == "No") {
			// Closes without calling callback, so toggle changes are dropped.
			Exit();
		}
		else if (name == "FriendFilterYes") {
			for (int i = 0; i < rarityButtons.Length; ++i) {
				if (rarityButtons[i] != null) {
					if (rarityButtons[i].isOn) {
						// Rarity flags use the button index itself as the flag position, not the
						// CardRank mapping used in Init.
						_filter.setFilterFlag((FriendFilter.FriendFilterFlagPos)i);
					}
					else {
						_filter.unsetFilterFlag((FriendFilter.FriendFilterFlagPos)i);
					}
				}
			}
			for (int i = 0; i < propertyButtons.Length; ++i) {
				if (propertyButtons[i].isOn) {
					// Property flags sit at PROP_FIRE plus the button index; military types and
					// jobs below use MIL_FOOT and JOB_0 the same way.
					_filter.setFilterFlag((FriendFilter.FriendFilterFlagPos)((int)FriendFilter.FriendFilterFlagPos.PROP_FIRE + i));
				}
				else {
					_filter.unsetFilterFlag((FriendFilter.FriendFilterFlagPos)((int)FriendFilter.FriendFilterFlagPos.PROP_FIRE + i));
				}
			}
			for (int i = 0; i < milTypeButtons.Length; ++i) {
				if (milTypeButtons[i].isOn) {
					_filter.setFilterFlag((FriendFilter.FriendFilterFlagPos)((int)FriendFilter.FriendFilterFlagPos.MIL_FOOT + i));
				}
				else {
					_filter.unsetFilterFlag((FriendFilter.FriendFilterFlagPos)((int)FriendFilter.FriendFilterFlagPos.MIL_FOOT + i));
				}
			}
			for (int i = 0; i < jobButtons.Length; ++i) {
				if (jobButtons[i].isOn) {
					_filter.setFilterFlag((FriendFilter.FriendFilterFlagPos)((int)FriendFilter.FriendFilterFlagPos.JOB_0 + i));
				}
				else {
					_filter.unsetFilterFlag((FriendFilter.FriendFilterFlagPos)((int)FriendFilter.FriendFilterFlagPos.JOB_0 + i));
				}
			}

			foreach (var misc in miscButtons) {
				switch (misc.name) {
					case "FriendOnly":
						if (misc.isOn) {
							_filter.setFilterFlag(FriendFilter.FriendFilterFlagPos.FRIEND);
						}
						else {
							_filter.unsetFilterFlag(FriendFilter.FriendFilterFlagPos.FRIEND);
						}
						break;
					case "FollowOnly":
						if (misc.isOn) {
							_filter.setFilterFlag(FriendFilter.FriendFilterFlagPos.FOLLOW);
						}
						else {
							_filter.unsetFilterFlag(FriendFilter.FriendFilterFlagPos.FOLLOW);
						}
						break;
					case "FollowerOnly":
						if (misc.isOn) {
							_filter.setFilterFlag(FriendFilter.FriendFilterFlagPos.FOLLOWER);
						}
						else {
							_filter.unsetFilterFlag(FriendFilter.FriendFilterFlagPos.FOLLOWER);
						}
						break;
					case "FavouriteOnly":
						if (misc.isOn) {
							_filter.setFilterFlag(FriendFilter.FriendFilterFlagPos.FAVOURITE);
						}
						else {
							_filter.unsetFilterFlag(FriendFilter.FriendFilterFlagPos.FAVOURITE);
						}
						break;
					default:	break;
				}
			}

			// Called only after every group has been written, then the window closes.
			if (callback != null) {
				callback(_filter);
			}
			Exit();
		}
	}
}
