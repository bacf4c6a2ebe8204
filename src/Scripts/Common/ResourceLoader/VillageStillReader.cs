/*
 * Packs sprites for village still images, read from single-asset bundles by two-digit IDs, and
 * publishes the last awakened instance as Instance.
 */
using UnityEngine;

public class VillageStillReader : PackImageReader
{
	public VillageStillReader(){
		assetBandleType = AssetBandleType.Single;
	}

	protected override void OnAwake (){
		base.OnAwake ();
		Instance = this;
	}

	public static VillageStillReader Instance{ get; private set; }

	protected override string GetResourceName(int nID){
		return string.Format("village/still/thu_village_{0:D2}_01",nID);
	}
	
	protected override Vector2 GetPivot(int nID){
		return new Vector2(0.5f,0.5f);
	}
}
