/*
 * Fills one friend row from FriendData and sends its button presses to callbacks stored by button
 * name. Init sets the texts, picks a last-seen unit, shows the buttons that fit the follow state
 * and creates the helper card face once. The Set callback methods fill actionCallbacks, and
 * OnPushButton looks the pressed name up there; setting a callback again replaces the earlier one.
 */
using UnityEngine;
using TMPro;
using System.Collections.Generic;

public class FriendListEntry : MonoBehaviour {
	public delegate void FriendActionCallback(FriendData friend);

	private const uint SECONDS_PER_MINUTE = 60;
	private const uint SECONDS_PER_HOUR = 3600;
	private const uint SECONDS_PER_DAY = 86400;

	/// <summary>
	/// Keys are the button names handled in OnPushButton; a name with no stored callback does
	/// nothing.
	/// </summary>
	private Dictionary<string, FriendActionCallback> actionCallbacks = new Dictionary<string, FriendActionCallback>();

	[SerializeField] private GameObject followButton;
	[SerializeField] private GameObject unfollowButton;
	[SerializeField] private GameObject followerRemoveButton;
	[SerializeField] private GameObject followIcon;
	[SerializeField] private GameObject followBackIcon;
	[SerializeField] private GameObject favoriteButton;
	[SerializeField] private GameObject favoriteOffButton;

	[SerializeField] private Transform helperFaceContainer;
	[SerializeField] private CardFace helperTemplate;

	[SerializeField] private TextMeshProUGUI nameText;
	[SerializeField] private TextMeshProUGUI introText;
	[SerializeField] private TextMeshProUGUI levelText;
	[SerializeField] private TextMeshProUGUI lastSeenText;

	private FriendData _data;
	private CardFace helperIcon;

	public void Init(FriendData data) {
		_data = data;
		// Matches the "Player" key that SetSelectCallback stores and OnPushButton looks up.
		name = "Player";

		nameText.text = data.name;
		introText.text = data.comment;
		levelText.text = data.level.ToString();
		// lastSeen is in seconds and is cut down by integer division: 90000 shows 1 day, 5000
		// shows 1 hour, 59 shows 0 minutes.
		if (data.lastSeen >= SECONDS_PER_DAY) {
			lastSeenText.text = string.Format(LocalizationManager.GetValue("MSG_GENERAL_DAYS_AGO"), data.lastSeen / SECONDS_PER_DAY);
		}
		else if (data.lastSeen >= SECONDS_PER_HOUR) {
			lastSeenText.text = string.Format(LocalizationManager.GetValue("MSG_GENERAL_HOURS_AGO"), data.lastSeen / SECONDS_PER_HOUR);
		}
		else {
			lastSeenText.text = string.Format(LocalizationManager.GetValue("MSG_GENERAL_MINUTES_AGO"), data.lastSeen / SECONDS_PER_MINUTE);
		}

		// Follow is offered only when not yet following and canFollow; the favourite-off button
		// needs both following and favourite.
		followButton.SetActive(!data.isFollowing && data.canFollow);
		unfollowButton.SetActive(data.isFollowing);
		followerRemoveButton.SetActive(data.isFollower);
		followIcon.SetActive(data.isFollowing);
		followBackIcon.SetActive(data.isFollower);
		favoriteButton.SetActive(data.isFollowing);
		favoriteOffButton.SetActive(data.isFollowing && data.isFavourite);

		// Created once per entry and reused when Init is called again for other data.
		if (helperIcon == null) {
			helperIcon = Instantiate(helperTemplate, helperFaceContainer);
		}
		helperIcon.SetCardFace(data.helperCard, false);
		helperIcon.UpdateLevel();
	}

	/// <summary>
	/// Refreshes the helper level whenever the row is enabled again after Init has run.
	/// </summary>
	private void OnEnable() {
		if (helperIcon != null) {
			helperIcon.UpdateLevel();
		}
	}

	public void OnPushButton(string name) {
		switch (name) {
			case "FollowButton":
			case "UnfollowButton":
			case "FollowerRemoveButton":
			case "FavoriteButton":
			case "Player":
				FriendActionCallback cb;
				if (actionCallbacks.TryGetValue(name, out cb)) {
					cb(_data);
				}
				break;
			case "CardFaceContainer":
				// Opens the helper card's detail view marked as not the player's own card.
				var cd = KTUIRoot.CardDetail(_data.helperCard);
				cd.isOwnCard = false;
				break;
		}
	}

	public void SetFavouriteCallback(FriendActionCallback cb) {
		actionCallbacks["FavoriteButton"] = cb;
	}
	public void SetFollowCallback(FriendActionCallback cb) {
		actionCallbacks["FollowButton"] = cb;
	}
	public void SetUnfollowCallback(FriendActionCallback cb) {
		actionCallbacks["UnfollowButton"] = cb;
	}
	public void SetRemoveFollowerCallback(FriendActionCallback cb) {
		actionCallbacks["FollowerRemoveButton"] = cb;
	}
	public void SetSelectCallback(FriendActionCallback cb) {
		actionCallbacks["Player"] = cb;
	}
}
