/*
 * Each instance is one selectable avatar-set entry in a list. Init fills its label and preview
 * from the set ID and building type, joins the parent toggle group, and starts checked when the
 * building already uses that set. A press either opens a multi-avatar popup or applies the set
 * through Village and checks the toggle.
 */
using System;
using TMPro;
using UnityEngine;

public class AvatarStill : MonoBehaviour
{
	[SerializeField]
	private MultiAvatarPopup multiAvatarPopupPrefab;

	[SerializeField]
	private VillageInstitution institution;

	[SerializeField]
	private TextMeshProUGUI nameText;

	[SerializeField]
	private TextMeshProUGUI selectedNameText;

	[SerializeField]
	private GameObject newObject;

	private int avatarSetID;

	private int buildingType;

	private Building building;

	private KTUIToggle toggle;

	public void Init(int avatarSetID, int buildingType, Building building)
	{
		this.avatarSetID = avatarSetID;
		this.buildingType = buildingType;
		this.building = building;
		toggle = GetComponent<KTUIToggle>();
		institution.SetResource(avatarSetID, buildingType);
		// The ID is appended after a literal "0", so set 3 reads key MSG_VILLAGE_AVATAR_03 and set
		// 12 reads MSG_VILLAGE_AVATAR_012.
		nameText.text = LocalizationManager.GetValue("MSG_VILLAGE_AVATAR_0" + avatarSetID);
		selectedNameText.text = nameText.text;
		newObject.SetActive(value: false);
		toggle.Group = GetComponentInParent<KTUIToggleGroup>();
		if (building != null && building.BuildingData.nAvatarID == avatarSetID)
		{
			toggle.isOn = true;
		}
	}

	public void OnPushButton(string name)
	{
		if (Village.Instance().IsMultiAvatar)
		{
			UnityEngine.Object.Instantiate(multiAvatarPopupPrefab).Init(avatarSetID, base.gameObject);
			return;
		}
		Village.Instance().OnBuildingAvatar(avatarSetID, buildingType, building);
		toggle.isOn = true;
	}

	public void OnBuildingAvatar()
	{
		Village.Instance().OnBuildingAvatar(avatarSetID, buildingType, building);
		toggle.isOn = true;
	}
}
