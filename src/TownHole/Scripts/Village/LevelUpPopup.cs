/*
 * Level-up dialog that shows the new level and one unlocked item, either a building avatar or a
 * background, and then the next level at which anything unlocks. Both Init overloads play the same
 * sound and fill the same texts; they differ only in which preview they activate. NextUnlock
 * merges the required levels from both data tables, sorts them, and looks for the entry that
 * follows the given level.
 */
using UnityEngine;
using TMPro;
using System.Collections.Generic;

public class LevelUpPopup : KTUIYesNo
{
    [SerializeField]
    private TextMeshProUGUI levelUp;

    [SerializeField]
    private TextMeshProUGUI unlock;

    [SerializeField]
    private VillageInstitution building;

    [SerializeField]
    private VillageStill background;

    [SerializeField]
    private TextMeshProUGUI next;

    public void Init( int level, int intemediateLevel, ConstVillageAvatarData villageAvatarData )
    {
        SoundManager.Instance.PlaySE( SE_ID.G_011 );

        levelUp.text = string.Format( LocalizationManager.instance.GetLocalizedValue("MSG_VILLAGE_DIALOGBODY_LEVELUP"), level );
        unlock.text = string.Format( LocalizationManager.GetValue("MSG_VILLAGE_DIALOGBODY_UNLOCK_BUILDINGAVATAR"), villageAvatarData.GetName() );
        building.gameObject.SetActive(true);
        // The avatar preview always uses the Type_01 building, drawn with the avatar's set ID.
        building.SetResource((int)villageAvatarData.nSetID, (int)eBuildingType.Type_01);

        NextUnlock( intemediateLevel );
    }

    public void Init( int level, int intemediateLevel, ConstBackgroundData backgroundData )
    {
        SoundManager.Instance.PlaySE( SE_ID.G_011 );

        levelUp.text = string.Format( LocalizationManager.instance.GetLocalizedValue("MSG_VILLAGE_DIALOGBODY_LEVELUP"), level );
        unlock.text = string.Format( LocalizationManager.GetValue("MSG_VILLAGE_DIALOGBODY_UNLOCK_BACKGROUND"), backgroundData.GetName() );
        background.gameObject.SetActive(true);
        background.resourceID = backgroundData.id;

        NextUnlock( intemediateLevel );
    }

    private void NextUnlock( int level )
    {
        List<int> level_list = new List<int>();

        // Index 0 is skipped, and the loop stops at the first null entry, so later entries are
        // never counted. The background loop below does the same.
        for( int i = 1; i < ConstData.Instance.villageAvatarData.Length; i++ )
        {
            var villageAvatarData = ConstData.Instance.villageAvatarData[i];

            if( villageAvatarData == null )
            break;
            
            level_list.Add( (int)villageAvatarData.nReqLevel );
        }

        for( int i = 1; i < ConstData.Instance.backgroundData.Length ; i++ )
        {
            var backgroundData = ConstData.Instance.backgroundData[i];

            if( backgroundData == null )
            break;
            
            level_list.Add( (int)backgroundData.nReqLevel );
        }

        // An ascending sort makes i+1 the next unlock level. For example, with [3,5,5,8] and level
        // 5, the first match writes 5 and the second writes 8; the last match wins.
        level_list.Sort();

        for( int i = 0; i < level_list.Count; i++ )
        {
            // If the level is absent or is the highest value, next is never activated or changed
            // here.
            if( level_list[i] == level && i < level_list.Count-1 )
            {
                next.gameObject.SetActive(true);
                next.text = string.Format( LocalizationManager.GetValue("MSG_VILLAGE_DIALOGBODY_UNLOCK_NEXTLEVEL"), level_list[i+1] );
            }
        }
    }
}
