/// <summary>
/// Sprite icon whose resource ID packs a set number and a building number. For example, set 2 and
/// building 5 give 2005.
/// </summary>
public class VillageInstitution : ResourceIcon
{
	protected override SpriteImageReader GetReader()
	{
		return VillageInstitutionReader.Instance;
	}

	protected override UnityEngine.Sprite GetData()
	{
		return VillageInstitutionReader.Instance.Get(resourceID).resource;
	}

	public void SetResource(int setID, int buildingID)
	{
		// A set of 0 is logged and then treated as set 1.
		if(setID == 0) {
            setID = 1;
			UnityEngine.Debug.LogWarning("SetID is 0");
		}

		this.resourceID = setID * 1000 + buildingID;
	}
}
