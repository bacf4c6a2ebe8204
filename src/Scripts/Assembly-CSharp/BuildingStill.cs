/*
 * One tile in the building palette. Init(data) shows an existing building, Init(type) shows an
 * unbuilt type at level 1, and InitTree shows a count for type 12 against its maximum. The base
 * sprite doubles as state: a press on an inactive tile builds the type or shows the hidden
 * building, after which the tile turns active and Village starts moving it. A tutorial highlight
 * is added for type 1 and removed on a press.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BuildingStill : MonoBehaviour
{
    [SerializeField]
    private Sprite activeBase;

    [SerializeField]
    private Sprite inactiveBase;

    [SerializeField]
    private Image baseImage;

    [SerializeField]
    private VillageInstitution institution;

    [SerializeField]
    private TextMeshProUGUI levelText;

    [SerializeField]
    private TextMeshProUGUI countText;

    private VillageBuildingData buildingData;

    private int buildingType;

    private int treeCount;

    public void Init(VillageBuildingData buildingData)
    {
        this.buildingData = buildingData;
        // Hidden buildings get the inactive base, and that is what lets a press show them again.
        if (buildingData.bIsHide)
        {
            baseImage.sprite = inactiveBase;
        }
        else
        {
            baseImage.sprite = activeBase;
        }
        institution.SetResource(1, buildingData.nType);
        levelText.text = buildingData.nLevel.ToString();
    }

    public void Init(int buildingType)
    {
        this.buildingType = buildingType;
        baseImage.sprite = inactiveBase;
        institution.SetResource(1, buildingType);
        levelText.text = "1";
        // While the village tutorial is unfinished and from player level 7, the type-1 tile gets
        // the force-push animation between its rect size and that size plus 25 in each dimension.
        if (!GameData.Instance.playerData.hasFinishFirstView(TutorialFirstView.VILLAGE) && GameData.Instance.playerData.nLevel >= 7 && buildingType == 1)
        {
            RectTransform component = base.gameObject.GetComponent<RectTransform>();
            if (component != null)
            {
                base.gameObject.AddForcePushAnimeObject(1, scaleRect: true, new Vector3(component.rect.height, component.rect.width, 1f), new Vector3(component.rect.height + 25f, component.rect.width + 25f, 1f));
            }
        }
    }

    public void InitTree(List<VillageBuildingData> buildingList)
    {
        treeCount = buildingList.Count;
        buildingType = 12;
        baseImage.sprite = ((treeCount > 0) ? activeBase : inactiveBase);
        institution.SetResource(1, buildingType);
        levelText.transform.parent.gameObject.SetActive(value: false);
        // For example, three buildings and an nMaxNum of 10 read "3/10".
        countText.text = treeCount + "/" + ConstData.Instance.buildingData[buildingType].nMaxNum;
        countText.transform.parent.gameObject.SetActive(value: true);
    }

    public void OnPushButton(string name)
    {
        // Type 12 skips the inactive-sprite check, so each press tries another build and bumps the
        // count on success.
        if (buildingType == 12)
        {
            Building building = Village.Instance().OnBuildingBuild(buildingType);
            if (building != null)
            {
                Village.Instance().OnBuildingSelectMove(building.BuildingData);
                baseImage.sprite = activeBase;
                countText.text = (++treeCount) + "/" + ConstData.Instance.buildingData[buildingType].nMaxNum;
            }
        }
        else if (baseImage.sprite == inactiveBase)
        {
            if (buildingData == null)
            {
                Building building2 = Village.Instance().OnBuildingBuild(buildingType);
                if (building2 != null)
                {
                    baseImage.sprite = activeBase;
                    Village.Instance().OnBuildingSelectMove(building2.BuildingData);
                }
            }
            else if (buildingData.bIsHide && Village.Instance().OnBuildingShow(buildingData))
            {
                baseImage.sprite = activeBase;
                Village.Instance().OnBuildingSelectMove(buildingData);
            }
        }
        // Any press under the same tutorial and level condition removes the highlight.
        if (!GameData.Instance.playerData.hasFinishFirstView(TutorialFirstView.VILLAGE) && GameData.Instance.playerData.nLevel >= 7)
        {
            base.gameObject.RemoveForcePushAnimeObject();
        }
    }
}
