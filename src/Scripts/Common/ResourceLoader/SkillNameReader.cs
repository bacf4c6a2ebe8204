/*
 * Packs sprites for skill name images, read from single-asset bundles by four-digit IDs, and
 * publishes the last awakened instance as Instance.
 */
using UnityEngine;

public class SkillNameReader : PackImageReader
{
	public SkillNameReader(){
		assetBandleType = AssetBandleType.Single;
	}

	protected override void OnAwake(){
		base.OnAwake ();
		Instance = this;
	}

	public static SkillNameReader Instance{ get; private set; }

	protected override string GetResourceName(int nID){
		return string.Format("skillname/ui_battle_skill_name_{0:D4}",nID);
	}

	/// <summary>
	/// Every texture is treated as originally 512 wide, so a loaded texture of another width gets a
	/// rescaled rect and pixels-per-unit.
	/// </summary>
	protected override int GetOriginalTextureWX(Texture2D tex,int nID){
		return 512;
	}

	protected override Vector2 GetPivot(int nID){
		return new Vector2(0.5f,0.5f);
	}
}
