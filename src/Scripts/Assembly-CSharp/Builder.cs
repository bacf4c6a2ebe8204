/*
 * Represents a building under construction. Init hands the remaining build time to the timer and
 * sets up the attached Building with the same data. A press outside build mode and background mode
 * opens a BuilderPopup that names the level and shows the current effect and the next-level step.
 * SetEditMode switches between the construction look and the Building child.
 */
using TMPro;
using UnityEngine;

public class Builder : MonoBehaviour
{
    [SerializeField]
    private BuilderPopup builderPopupPrefab;

    [SerializeField]
    private Timer timer;

    [SerializeField]
    private Building building;

    private VillageBuildingData buildingData;

    public VillageBuildingData BuildingData => buildingData;

    public void Init(VillageBuildingData buildingData, GameObject messageReceiver)
    {
        this.buildingData = buildingData;
        timer.Init(buildingData.command.nTimeLeft, messageReceiver);
        building.Init(buildingData);
    }

    public void OnPushButton(string name)
    {
        // Presses are ignored while in build mode or background mode, so the popup cannot open
        // over either.
        if (!Village.Instance().isBuildMode && !Village.Instance().IsBackground)
        {
            int num = 0;
            if (buildingData.nLevel < 10)
            {
                num = ConstData.Instance.buildingLevelData.GetBuildingLevelData(buildingData.nType, buildingData.nLevel + 1).nTerm;
            }
            BuilderPopup builderPopup = UnityEngine.Object.Instantiate(builderPopupPrefab);
            builderPopup.recieveObject = base.gameObject;
            builderPopup.titleTMPText.text = buildingData.GetName() + " " + string.Format(LocalizationManager.GetValue("MSG_GENERAL_LEVEL_NUMBER"), buildingData.nLevel);
            builderPopup.contentTMPText.text = string.Format(LocalizationManager.GetValue("MSG_VILLAGE_DIALOGBODY_FACILITY_EFFECT"), buildingData.GetEffect());
            TextMeshProUGUI obj = builderPopup.contentTMPText;
            // The upgrade line formats the current and next level, for example 3 and 4 for a
            // level-3 building.
            obj.text = obj.text + "\n\n" + string.Format(LocalizationManager.GetValue("MSG_VILLAGE_DIALOGBODY_FACILITY_UPGRADE_LEVEL"), buildingData.nLevel, buildingData.nLevel + 1);
            builderPopup.Init(buildingData);
        }
    }

    public void SetEditMode(bool isEdit)
    {
        // Edit mode hides this object's sprite and the timer mesh and shows the Building child;
        // leaving edit mode reverses all three.
        if (isEdit)
        {
            GetComponent<SpriteRenderer>().enabled = false;
            timer.GetComponent<MeshRenderer>().enabled = false;
            building.gameObject.SetActive(value: true);
            return;
        }
        GetComponent<SpriteRenderer>().enabled = true;
        timer.GetComponent<MeshRenderer>().enabled = true;
        building.gameObject.SetActive(value: false);
    }
}
