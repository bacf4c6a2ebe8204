/*
 * Loads battle background images as single asset bundles, either by lowercased name or by numeric
 * ID, and gives every image a centred pivot.
 */
using UnityEngine;

public class BattleBGReader : PackImageReader
{
	public BattleBGReader() : base()
	{
		this.assetBandleType = ResourceManager<Texture2D, Sprite>.AssetBandleType.Single;
	}

	public static BattleBGReader Instance
	{
		get; private set;
	}

	protected override void OnAwake()
	{
		base.OnAwake ();
		BattleBGReader.Instance = this;
	}

    public ResourceReadAsync Get(string szName)
    {
        return base.Get(base.RegistAutoID(szName.ToLower()));
    }

    protected override string GetResourceNameS(string szID)
    {
        return "battlebg/" + szID;
    }

	/// <summary>
	/// Each pair of IDs shares one number: ID 1 gives btl_background_01_a, ID 2 gives 01_b and ID 3
	/// gives 02_a.
	/// </summary>
	protected override string GetResourceName(int nID)
	{
		string szResult = "battlebg/btl_background_";
		nID -= 1;
		int n2 = (nID + 2) / 2;
		szResult += n2.ToString("00");
		if(nID % 2 == 0){
			szResult += "_a";
		}else{
			szResult += "_b";
		}
		return szResult;
	}

	protected override Vector2 GetPivot(int nID)
	{
		return new Vector2(0.5f, 0.5f);
	}
}
