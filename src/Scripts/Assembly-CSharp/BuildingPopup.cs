/*
 * Yes/no popup for a finished building. Init shows its level and effect, followed either by the
 * max-level upgrade effect with the upgrade button hidden, or by the next-level effect and build
 * time. Upgrade sends the data to Village and closes. Hide asks for demolition, and on a yes
 * OnBuildingHide hides the building through Village and closes.
 */
using TMPro;
using UnityEngine;

public class BuildingPopup : KTUIYesNo
{
    [SerializeField]
    private GameObject upgradeButton;

	private VillageBuildingData buildingData;

	public void Init(VillageBuildingData buildingData)
	{
		this.buildingData = buildingData;
		ConstBuildingData constBuildingData = ConstData.Instance.buildingData[buildingData.nType];
		titleTMPText.text = buildingData.GetName();
		contentTMPText.text = string.Format(LocalizationManager.GetValue("MSG_VILLAGE_DIALOGBODY_FACILITY_LEVEL"), buildingData.nLevel);
		TextMeshProUGUI obj = contentTMPText;
		obj.text = obj.text + "\n" + string.Format(LocalizationManager.GetValue("MSG_VILLAGE_DIALOGBODY_FACILITY_EFFECT"), buildingData.GetEffect());
		if (buildingData.nLevel >= constBuildingData.nMaxLevel)
		{
			upgradeButton.SetActive(value: false);
			TextMeshProUGUI obj2 = contentTMPText;
			obj2.text = obj2.text + "\n" + string.Format(LocalizationManager.GetValue("MSG_VILLAGE_DIALOGBODY_FACILITY_UPGRADE_EFFECT"), buildingData.GetUpgradeEffect(isMaxLv: true));
			return;
		}
		// The time shown is the nTerm of the entry for level nLevel + 1, formatted by
		// ToTimeString; level 2, for example, reads the level-3 entry.
		int nTerm = ConstData.Instance.buildingLevelData.GetBuildingLevelData(buildingData.nType, buildingData.nLevel + 1).nTerm;
		TextMeshProUGUI obj3 = contentTMPText;
		obj3.text = obj3.text + "\n" + string.Format(LocalizationManager.GetValue("MSG_VILLAGE_DIALOGBODY_FACILITY_UPGRADE_EFFECT"), buildingData.GetUpgradeEffect());
		TextMeshProUGUI obj4 = contentTMPText;
		obj4.text = obj4.text + "\n" + string.Format(LocalizationManager.GetValue("MSG_VILLAGE_DIALOGBODY_FACILITY_UPGRADE_TIME"), nTerm.ToTimeString());
	}

	public override void OnPushButton(string name)
	{
		base.OnPushButton(name);
		if (name == "Upgrade")
		{
			Village.Instance().OnBuildingUpgrade(buildingData);
			Exit();
		}
		else if (name == "Hide")
		{
			string title = LocalizationManager.GetValue("MSG_VILLAGE_DEMOLISH");
			string contents = string.Format(LocalizationManager.GetValue("MSG_VILLAGE_DIALOGBODY_FACILITY_DEMOLISH_YN"), buildingData.GetName());
			// OnBuildingHide is named by string as the yes callback on this object, so the two
			// must stay in step.
			KTUIRoot.YesNo(title, contents, base.gameObject, "OnBuildingHide");
		}
	}

	public void OnBuildingHide()
	{
		Village.Instance().OnBuildingHide(buildingData, true);
        Exit();
    }
}
