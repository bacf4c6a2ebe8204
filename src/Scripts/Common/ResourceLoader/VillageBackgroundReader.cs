/*
 * Loads village background objects by two-digit ID from single-asset bundles, without conversion,
 * and publishes the last awakened instance as Instance.
 */
using UnityEngine;

public class VillageBackgroundReader : ResourceManager<GameObject,GameObject>
{
	public VillageBackgroundReader(){
		assetBandleType = AssetBandleType.Single;
	}

	protected override void OnAwake (){
		base.OnAwake ();
		Instance = this;
	}

	public static VillageBackgroundReader Instance{ get; private set; }

	protected override bool ReleaseRequest(int nID,GameObject resource,bool isAssetBundle)
	{
		// Only objects that came from a bundle are destroyed; those from Resources are just
		// dropped from the cache.
		if(isAssetBundle){
			Destroy(resource);
		}

		return true;
	}

	protected override string GetResourceName(int nID){
		return string.Format("village/background/bg_village_{0:D2}_01",nID);
	}
}
