/*
 * Loads lottery banner sprites as single asset bundles, by lowercased name or by numeric ID, from
 * a banner folder whose name carries LocalizationManager's folder suffix. Sprites that came from
 * an asset bundle are destroyed on release.
 */
using UnityEngine;

public class BannerLotteryReader : SpriteImageReader
{
	public BannerLotteryReader() : base()
	{
		this.assetBandleType = ResourceManager<Texture2D, Sprite>.AssetBandleType.Single;
	}

	public static BannerLotteryReader Instance
	{
		get; private set;
	}

	protected override void OnAwake()
	{
		base.OnAwake ();
		BannerLotteryReader.Instance = this;
	}

	protected override bool ReleaseRequest(int nID, Sprite resource, bool isAssetBundle)
	{
		if (isAssetBundle == true){
			Destroy(resource);
		}
		return true;
	}

    public ResourceReadAsync Get(string szName)
    {
        return base.Get(base.RegistAutoID(szName.ToLower()));
    }

    protected override string GetResourceNameS(string szID)
    {
        return "banner" + LocalizationManager.GetFolderSuffix() + "/lottery/" + szID;
    }

	protected override string GetResourceName(int nID)
	{
		// IDs are padded to two digits, so ID 7 maps to lottery/07 inside the localized banner
		// folder.
		return string.Format("banner" + LocalizationManager.GetFolderSuffix() + "/lottery/{0:D2}", nID);
	}
}
