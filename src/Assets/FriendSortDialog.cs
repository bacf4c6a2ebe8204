/*
 * Lets the player pick a sort category and direction, and returns them through a callback on Yes.
 * OnStart maps each selection marker's parent name to its index, and that index is also the
 * SortCategory value. Init copies the option passed in, so edits only reach the caller through the
 * callback. Pressing a category moves the marker; Ascending and Descending swap the two ordering
 * markers.
 */
using UnityEngine;
using System.Collections.Generic;

public class FriendSortDialog : KTUIWindowBase {
	public enum SortCategory {
		ADD_TIME = 0,
		PLAYER_NAME,
		PLAYER_LEVEL,
		BUSHO_NAME,
		BUSHO_LEVEL,
		BUSHO_RANK,
		LAST_LOGIN,
		FAVOURITE_FIRST,
		FRIEND_FIRST,
		FOLLOW_FIRST,
		FOLLOWER_FIRST
	}

	public class SortOption {
		public SortCategory sortBy;
		public bool isAscending;

		public SortOption() {}
		public SortOption(SortCategory category, bool isAscend) {
			sortBy = category;
			isAscending = isAscend;
		}
	}

	public delegate void SortOptionUpdateCallback(SortOption newOption);

	public GameObject objWindowParent;

	private SortOptionUpdateCallback callback;

	/// <summary>
	/// Working copy that OnPushButton edits; it is not the caller's object.
	/// </summary>
	private SortOption _option = new SortOption();

	[SerializeField] private GameObject[] selectedCategoryButtons;
	[SerializeField] private GameObject[] selectedOrderingButtons;
	[SerializeField] private GameObject[] friendCategoryButtons;

	private int currentCategoryIdx;
	private Dictionary<string, int> categoryNameToIdxMap = new Dictionary<string, int>();

	protected override void OnStart() {
		base.OnStart();
		objWindowParent.Open();

		for (int i = 0; i < selectedCategoryButtons.Length; ++i) {
			// The map key is the parent button's name; a repeated name makes Add throw. Marker
			// order must follow SortCategory.
			categoryNameToIdxMap.Add(selectedCategoryButtons[i].transform.parent.gameObject.name, i);
		}
	}
	protected override void OnExit() {
		this.gameObject.CloseDirect(objWindowParent);
	}

	public void Init(SortOption initOption, SortOptionUpdateCallback cb, bool hideFriendCategoryButtons = false) {
		// A null option starts as ADD_TIME with isAscending false.
		_option = (initOption == null ? new SortOption() : new SortOption(initOption.sortBy, initOption.isAscending));
		callback = cb;

		foreach (var b in friendCategoryButtons) {
			b.SetActive(!hideFriendCategoryButtons);
		}

		currentCategoryIdx = (int)_option.sortBy;

		for (int i = 0; i < selectedCategoryButtons.Length; ++i) {
			selectedCategoryButtons[i].SetActive(i == currentCategoryIdx);
		}
		// Index 0 marks ascending and index 1 descending.
		selectedOrderingButtons[0].SetActive(_option.isAscending);
		selectedOrderingButtons[1].SetActive(!_option.isAscending);
	}

	public void OnPushButton(string name) {
		if (name == "Yes") {
			if (callback != null) {
				callback(_option);
			}
			Exit();
		}
		else if (name == "No") {
			Exit();
		}
		else if (name == "Ascending") {
			_option.isAscending = true;
			selectedOrderingButtons[0].SetActive(true);
			selectedOrderingButtons[1].SetActive(false);
		}
		else if (name == "Descending") {
			_option.isAscending = false;
			selectedOrderingButtons[0].SetActive(false);
			selectedOrderingButtons[1].SetActive(true);
		}
		else {
			int idx;
			// Names not in the map are ignored; the map is filled in OnStart, so it must run
			// before category presses.
			if (categoryNameToIdxMap.TryGetValue(name, out idx)) {
				selectedCategoryButtons[currentCategoryIdx].SetActive(false);
				selectedCategoryButtons[idx].SetActive(true);
				currentCategoryIdx = idx;
				_option.sortBy = (SortCategory)idx;
			}
		}
	}
}
