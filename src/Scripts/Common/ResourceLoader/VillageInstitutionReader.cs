/*
 * Packs sprites for village institution images, read from single-asset bundles. They are addressed
 * either by number or by a name registered as an auto ID.
 */
using UnityEngine;

public class VillageInstitutionReader : PackImageReader
{
	public VillageInstitutionReader() : base(){
		assetBandleType = AssetBandleType.Single;
	}

	protected override void OnAwake (){
		base.OnAwake ();
		Instance = this;
	}

	public static VillageInstitutionReader Instance{ get; private set; }

	/// <summary>
	/// The name is lowercased and registered, so repeated names map to the same auto ID and cache
	/// entry.
	/// </summary>
	public ResourceReadAsync Get(string szName){
		return Get(RegistAutoID(szName.ToLower()));
	}

	protected override string GetResourceNameS(string szID){
		return "village/" + szID;
	}

	/// <summary>
	/// The ID is split into thousands and remainder, so 12034 becomes "village/still/ins_012_034".
	/// </summary>
	protected override string GetResourceName(int nID){
		return string.Format("village/still/ins_{0:D3}_{1:D3}",nID/1000,nID%1000);
	}

	protected override Vector2 GetPivot(int nID){
		return new Vector2(0.5f,0.5f);
	}
}
