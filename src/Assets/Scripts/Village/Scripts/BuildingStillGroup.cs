/*
 * Fills one list row for a single building type: a localized heading, then entries created under
 * content. For Type_12, a single BuildingStill receives every placed building of that type through
 * InitTree. For other types there is one entry per placed building, one per placeable but unplaced
 * slot, and empty-slot entries up to the free plus paid maximum. Init must run first, because
 * OnPushButton and OnBuildingAddSlot both hand the stored buildingType to Village.
 */
using UnityEngine;
using TMPro;

public class BuildingStillGroup : MonoBehaviour
{
    [SerializeField] private BuildingStill buildingStillPrefab;

    [SerializeField] private GameObject emptyStillPrefab;

    [SerializeField] private TextMeshProUGUI nameText;

    [SerializeField] private GameObject newObject;

    [SerializeField] private Transform content;

    [SerializeField]
    private KTUIButton editButton;

    private int buildingType;

    public void Init( int buildingType )
    {
        this.buildingType = buildingType;

        // The "00" format pads the type to two digits, so type 3 reads the key
        // "MSG_VILLAGE_FACILITY_03".
        nameText.text = LocalizationManager.GetValue("MSG_VILLAGE_FACILITY_" + buildingType.ToString("00"));
        // Hidden by default; only the unplaced-slot loop or the "uvt" preference branch below
        // turns it back on.
        newObject.SetActive(false);

        if(buildingType == (int)eBuildingType.Type_12 )
        {
            var buildingDataList = Village.Instance().BuildingDataList.FindAll(x => x.nType == buildingType);
            // GetInt returns 0 when the key is missing. A nonzero value is cleared once a building
            // of this type exists; until then it keeps the indicator showing.
            if(PlayerPrefs.GetInt("uvt") != 0)
            {
                if (buildingDataList.Count > 0)
                {
                    PlayerPrefs.SetInt("uvt", 0);
                }
                else
                {
                    newObject.SetActive(true);
                }
            }
            var still = Instantiate(buildingStillPrefab);
            still.InitTree(buildingDataList);
            still.transform.SetParent(content);
        }
        else
        {
            var buildingDataList = Village.Instance().BuildingDataList.FindAll(x => x.nType == buildingType);

            foreach (var buildingData in buildingDataList)
            {
                var still = Instantiate(buildingStillPrefab);
                still.Init(buildingData);
                still.transform.SetParent(content);
            }

            // Remaining allowance. With BuildingMaxNum 3 and 1 placed, this gives 2 entries
            // initialised by type only. At zero or below, the loop does not run.
            int unplacedNum = Village.Instance().BuildingMaxNum[buildingType] - buildingDataList.Count;

            for (int i = 0; i < unplacedNum; i++)
            {
                var still = Instantiate(buildingStillPrefab);
                still.Init(buildingType);
                still.transform.SetParent(content);
                newObject.SetActive(true);
            }

            var constBuildingData = ConstData.Instance.buildingData[buildingType];

            // Slots not yet in use count as empty. With nMaxNum 2, nMaxPaidNum 3, 1 placed and 1
            // unplaced, this gives 3 empty entries.
            int emptyNum = constBuildingData.nMaxNum + constBuildingData.nMaxPaidNum - buildingDataList.Count - unplacedNum;

            for (int i = 0; i < emptyNum; i++)
            {
                var still = Instantiate(emptyStillPrefab);

                // Points each empty slot's button back at this GameObject, where the push and
                // add-slot handlers live.
                still.GetComponentInChildren<KTUIButton>().messageReciever = gameObject;
                still.transform.SetParent(content);
            }
        }

        // Editing is enabled only when AvatarTypeLookup holds more than one avatar for this type.
        if(Village.Instance().AvatarTypeLookup.ContainsKey(buildingType) && Village.Instance().AvatarTypeLookup[buildingType].Count > 1)
        {
            editButton.disable = false;
        }
        else
        {
            editButton.disable = true;
        }
    }

    public void OnPushButton( string name )
    {
        // Input is ignored until the tutorial is complete.
        if(!GameData.Instance.playerData.isTutorialComplete())
        {
            return;
        }

        if (name == "AddSlot")
        {
            int kobanNum = Village.Instance().kobanPrice[buildingType];

            string bodyText = string.Format(LocalizationManager.GetValue("MSG_VILLAGE_DIALOGBODY_FACILITY_INCREASE_YN"),LocalizationManager.GetValue("MSG_VILLAGE_FACILITY_" + buildingType.ToString("00")), kobanNum);
            // The dialog gets this object and the method name "OnBuildingAddSlot" as its yes
            // target, so confirming reaches the handler below.
            KTUIRoot.YesNo( LocalizationManager.GetValue("MSG_VILLAGE_DIALOGHEADER_FACILITY_INCREASE"), bodyText, gameObject, "OnBuildingAddSlot");
        }
        else if (name == "Edit")
        {
            Village.Instance().OnBuildingEdit( buildingType );
        }
    }

    public void OnBuildingAddSlot()
    {
        Village.Instance().OnBuildingAddSlot( buildingType );
    }
}
