/*
 * Fills and handles the building option panel. Init writes the name, level and effect and, when
 * Village.isSelf is true, upgrade details and a list of avatar choices; otherwise the edit and
 * decide controls are hidden and the panel is shortened. The buttons upgrade, confirm demolition,
 * close with the avatar rolled back, or save the choice, and each reports the panel's close to
 * Village through OnBuildingOption.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BuildingOption : MonoBehaviour
{
    [SerializeField]
    private AvatarStill avatarStillPrefab;

    [SerializeField]
    private TextMeshProUGUI title;

    [SerializeField]
    private TextMeshProUGUI content;

    [SerializeField]
    private GameObject upgradeButton;

    [SerializeField]
    private Transform avatarContent;

    [SerializeField]
    private GameObject edit;

    [SerializeField]
    private GameObject decideButton;

	private VillageBuildingData buildingData;

	public void Init(VillageBuildingData buildingData, Building building)
	{
		base.gameObject.SetActive(value: true);
		this.buildingData = buildingData;
		ConstBuildingData constBuildingData = ConstData.Instance.buildingData[buildingData.nType];
		title.text = buildingData.GetName();
		// When bDecorFlag is set, the level is left out of the title.
		if (!constBuildingData.bDecorFlag)
		{
			TextMeshProUGUI obj = title;
			obj.text = obj.text + " " + string.Format(LocalizationManager.GetValue("MSG_GENERAL_LEVEL_NUMBER"), buildingData.nLevel);
		}
		content.text = string.Format(LocalizationManager.GetValue("MSG_VILLAGE_DIALOGBODY_FACILITY_EFFECT"), buildingData.GetEffect()) + "\n\n";
		if (Village.Instance().isSelf)
		{
			// At max level the upgrade button is hidden and the max-level upgrade effect is shown
			// with no build time.
			if (buildingData.nLevel >= constBuildingData.nMaxLevel)
			{
				upgradeButton.SetActive(value: false);
				TextMeshProUGUI obj2 = content;
				obj2.text = obj2.text + string.Format(LocalizationManager.GetValue("MSG_VILLAGE_DIALOGBODY_FACILITY_UPGRADE_EFFECT"), buildingData.GetUpgradeEffect(isMaxLv: true)) + "\n";
			}
			else
			{
				upgradeButton.SetActive(value: true);
				int nTerm = ConstData.Instance.buildingLevelData.GetBuildingLevelData(buildingData.nType, buildingData.nLevel + 1).nTerm;
				TextMeshProUGUI obj3 = content;
				obj3.text = obj3.text + string.Format(LocalizationManager.GetValue("MSG_VILLAGE_DIALOGBODY_FACILITY_UPGRADE_EFFECT"), buildingData.GetUpgradeEffect()) + "\n";
				TextMeshProUGUI obj4 = content;
				obj4.text = obj4.text + string.Format(LocalizationManager.GetValue("MSG_VILLAGE_DIALOGBODY_FACILITY_UPGRADE_TIME"), nTerm.ToTimeString());
			}
			// Saving first lets Close restore the avatar after AvatarStill entries have previewed
			// others.
			building.SaveAvatar();
			foreach (Transform item in avatarContent)
			{
				// Destroy takes effect at the end of the frame, so the old entries are still
				// present while the new ones are added now.
				UnityEngine.Object.Destroy(item.gameObject);
			}
			{
				foreach (VillageAvatar item2 in Village.Instance().AvatarTypeLookup[buildingData.nType])
				{
					// Counts buildings of this avatar's type that already use its ID.
					int num = 0;
					foreach (VillageBuildingData buildingData2 in Village.Instance().BuildingDataList)
					{
						if (buildingData2.nType == item2.tp && buildingData2.nAvatarID == item2.id)
						{
							num++;
						}
					}
					// An avatar is offered while fewer than nm buildings use it, or when this
					// building already does; for example, with nm 2 and two users, it shows only
					// on one of those two.
					if (num < item2.nm || buildingData.nAvatarID == item2.id)
					{
						AvatarStill avatarStill = UnityEngine.Object.Instantiate(avatarStillPrefab, avatarContent);
						avatarStill.Init(item2.id, buildingData.nType, building);
					}
				}
				return;
			}
		}
		edit.SetActive(value: false);
		decideButton.SetActive(value: false);
		// Without the avatar editor, the panel's height is fixed at 280.
		RectTransform component = GetComponent<RectTransform>();
		component.sizeDelta = new Vector2(component.sizeDelta.x, 280f);
	}

	public void OnPushButton(string name)
	{
		if (name == "Upgrade")
		{
			Village.Instance().OnBuildingUpgrade(buildingData);
			Village.Instance().OnBuildingOption(isSave: false);
			base.gameObject.SetActive(value: false);
		}
		else if (name == "Hide")
		{
			string title = LocalizationManager.GetValue("MSG_VILLAGE_DEMOLISH");
			string contents = string.Format(LocalizationManager.GetValue("MSG_VILLAGE_DIALOGBODY_FACILITY_DEMOLISH_YN"), buildingData.GetName());
			KTUIRoot.YesNo(title, contents, base.gameObject, "OnBuildingHide");
		}
		else if (name == "Close")
		{
			// Close undoes avatar previews through the Building found by unique ID before
			// reporting that nothing is saved.
			Village.Instance().GetBuilding(buildingData.nUniqueID).ResetAvatar();
			Village.Instance().OnBuildingOption(isSave: false);
			base.gameObject.SetActive(value: false);
		}
		else if (name == "Decide")
		{
			Village.Instance().OnBuildingOption(isSave: true);
			base.gameObject.SetActive(value: false);
		}
	}

	public void OnBuildingHide()
	{
		Village.Instance().OnBuildingHide(buildingData, true);
		Village.Instance().OnBuildingOption(isSave: false);
		base.gameObject.SetActive(value: false);
	}
}
