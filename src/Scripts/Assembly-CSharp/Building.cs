/*
 * Drives a placed building on the village map. Init shows its avatar resource and level, and
 * presses, long presses and drags route to Village. A tap collects from a ready spa or resource
 * building or else opens selection; in build mode it starts a move instead. Drag events are
 * forwarded to the BuildingDrag child, which does the grid snapping. SaveAvatar, SetAvatar and
 * ResetAvatar let the option panel preview an avatar and roll it back.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

public class Building : MonoBehaviour, IEventSystemHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    [SerializeField]
    private BuildingDrag buildingDrag;

    [SerializeField]
    private TextMeshPro level;

    private int savedAvatarSetID;

    /// <summary>
    /// True once the begin-drag event has been forwarded to buildingDrag in the current gesture, so
    /// OnDrag can send it late if the drag object was activated partway through.
    /// </summary>
    private bool beginDrag;

    private VillageBuildingData buildingData;

    public VillageBuildingData BuildingData => buildingData;

    public void Init(VillageBuildingData buildingData)
    {
        this.buildingData = buildingData;
        buildingDrag.Init(buildingData);
        GetComponent<VillageInstitution>().SetResource(buildingData.nAvatarID, buildingData.nType);
        // Type 12 has no level label: the label's parent object is destroyed instead of being
        // filled.
        if (buildingData.nType == 12)
        {
            UnityEngine.Object.Destroy(level.transform.parent.gameObject);
        }
        else
        {
            level.text = buildingData.nLevel.ToString();
        }
    }

    public void OnPushButton(string name)
    {
        // Taps do nothing until the village first-view tutorial is finished.
        if (!GameData.Instance.playerData.hasFinishFirstView(TutorialFirstView.VILLAGE))
        {
            return;
        }
        string text = name.SplitName(0);
        if (text == "Building")
        {
            if (Village.Instance().isBuildMode)
            {
                Village.Instance().OnBuildingSelectMove(this, buildingDrag.gameObject);
            }
            else if (!Village.Instance().IsBackground)
            {
                SpaBuilding component = GetComponent<SpaBuilding>();
                ResourceBuilding component2 = GetComponent<ResourceBuilding>();
                // Collecting takes priority over selection: the spa component is checked first,
                // then the resource component, and selection opens only when neither is
                // collectable below its resource cap.
                if (component != null && component.isCollectable && !component.isResourceMax)
                {
                    component.CollectResource();
                }
                else if (component2 != null && component2.isCollectable && !component2.isResourceMax)
                {
                    component2.CollectResource(true);
                }
                else
                {
                    Village.Instance().OnBuildingSelect(this, buildingData);
                }
            }
        }
    }

    public void OnPushButtonLong(string name)
    {
        // Long presses also require Village.isSelf, and unlike a tap their fallback is moving the
        // building rather than selecting it.
        if (!GameData.Instance.playerData.hasFinishFirstView(TutorialFirstView.VILLAGE) || !Village.Instance().isSelf)
        {
            return;
        }
        string text = name.SplitName(0);
        if (text == "Building")
        {
            SpaBuilding component = GetComponent<SpaBuilding>();
            ResourceBuilding component2 = GetComponent<ResourceBuilding>();
            if (component != null && component.isCollectable && !component.isResourceMax)
            {
                component.CollectResource();
            }
            else if (component2 != null && component2.isCollectable && !component2.isResourceMax)
            {
                component2.CollectResource(true);
            }
            else
            {
                Village.Instance().OnBuildingSelectMove(this, buildingDrag.gameObject);
            }
        }
    }

    public void SaveAvatar()
    {
        // An ID of 0 is saved as set 1, so ResetAvatar never restores 0.
        if (buildingData.nAvatarID != 0)
        {
            savedAvatarSetID = buildingData.nAvatarID;
        }
        else
        {
            savedAvatarSetID = 1;
        }
    }

    public void ResetAvatar()
    {
        buildingData.nAvatarID = savedAvatarSetID;
        GetComponent<VillageInstitution>().SetResource(savedAvatarSetID, buildingData.nType);
    }

    public void SetAvatar(int setID)
    {
        // The set is applied only if it contains an avatar whose tp equals this building's type;
        // otherwise the building keeps its current avatar.
        foreach (VillageAvatar item in Village.Instance().AvatarSetLookup[setID])
        {
            if (buildingData.nType == item.tp)
            {
                buildingData.nAvatarID = setID;
                GetComponent<VillageInstitution>().SetResource(setID, buildingData.nType);
                break;
            }
        }
    }

    public int GetBuildingType()
    {
        return buildingData.nType;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        SpaBuilding component = GetComponent<SpaBuilding>();
        ResourceBuilding component2 = GetComponent<ResourceBuilding>();
        // On an active grid, starting a drag begins a move unless a spa or resource component is
        // collectable and below its cap.
        if (Village.Instance().IsGridActive && ((component == null || !component.isCollectable || component.isResourceMax) && (component2 == null || !component2.isCollectable || component2.isResourceMax)))
        {
            Village.Instance().OnBuildingSelectMove(this, buildingDrag.gameObject);
        }
        if (buildingDrag != null && buildingDrag.gameObject.activeSelf)
        {
            ExecuteEvents.Execute(buildingDrag.gameObject, eventData, ExecuteEvents.beginDragHandler);
            beginDrag = true;
        }
        else
        {
            beginDrag = false;
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (!(buildingDrag != null) || !buildingDrag.gameObject.activeSelf)
        {
            return;
        }
        // If buildingDrag became active after OnBeginDrag ran, it missed the begin event, so that
        // event is sent here first.
        if (!beginDrag)
        {
            ExecuteEvents.Execute(buildingDrag.gameObject, eventData, ExecuteEvents.beginDragHandler);
            beginDrag = true;
        }
        ExecuteEvents.Execute(buildingDrag.gameObject, eventData, ExecuteEvents.dragHandler);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        // The end event is forwarded even when the drag object is inactive.
        if (buildingDrag != null)
        {
            ExecuteEvents.Execute(buildingDrag.gameObject, eventData, ExecuteEvents.endDragHandler);
        }
    }
}
