/*
 * Loads banner sprites through the SpriteImageReader base. The most recently awakened instance is
 * published as the static Instance, and names or numeric IDs are mapped to paths under a localized
 * banner/home folder.
 */
using UnityEngine;

public class BannerImageReader : SpriteImageReader
{
	public BannerImageReader() : base()
	{
		this.assetBandleType = ResourceManager<Texture2D, Sprite>.AssetBandleType.Single;
	}

	public static BannerImageReader Instance
	{
		get; private set;
	}

	protected override void OnAwake()
	{
		base.OnAwake ();
		BannerImageReader.Instance = this;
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
        return "banner" + LocalizationManager.GetFolderSuffix() + "/home/" + szID;
    }

	protected override string GetResourceName(int nID)
	{
		// IDs are zero-padded to two digits, so ID 7 maps to banner, then the folder suffix, then
		// /home/07.
		return string.Format("banner" + LocalizationManager.GetFolderSuffix() + "/home/{0:D2}", nID);
	}
}
