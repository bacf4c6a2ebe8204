/*
 * Confirmation dialog for applying one avatar set to every building. It fills the title and body,
 * then adds a preview for each building type in the set that the player's level has reached and
 * whose BuildingMaxNum is above zero. A yes reply is sent as "OnBuildingAvatar" to the receiver.
 */
using UnityEngine;
using TMPro;

public class MultiAvatarPopup : KTUIYesNo
{
    [SerializeField]
    private VillageInstitution buildingAvatarPrefab;

    [SerializeField]
    private Transform avatarParent;

    public void Init( int setID, GameObject receiver )
    {
        titleTMPText.text = LocalizationManager.GetValue("MSG_VILLAGE_DIALOGHEADER_FACILITY_APPEARANCE_ALL");
        // The set ID is appended after "0", so set 2 reads "MSG_VILLAGE_AVATAR_02".
        contentTMPText.text = string.Format( LocalizationManager.GetValue("MSG_VILLAGE_DIALOGBODY_FACILITY_APPEARANCE_ALL_YN"), LocalizationManager.GetValue("MSG_VILLAGE_AVATAR_0" + setID) );

        foreach(var avatar in Village.Instance().AvatarSetLookup[setID])
        {
            var constBuildingData = ConstData.Instance.buildingData[avatar.tp];

            if(constBuildingData.nPlayerLevel <= GameData.Instance.playerData.nLevel && Village.Instance().BuildingMaxNum[avatar.tp] > 0)
            {
                var buildingAvatar = Instantiate(buildingAvatarPrefab, avatarParent);

                buildingAvatar.SetResource( setID, avatar.tp );
            }
        }

        recieveObject = receiver;
        yesMethod = "OnBuildingAvatar";
    }
}
