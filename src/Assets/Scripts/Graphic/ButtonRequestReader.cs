/*
 * Loads request button sprites as single asset bundles, by lowercased name or by numeric ID, from
 * a button folder whose name carries the localization suffix. Sprites that came from an asset
 * bundle are destroyed on release.
 */
using UnityEngine;


public class ButtonRequestReader : SpriteImageReader
{
	public ButtonRequestReader() : base()
	{
		this.assetBandleType = ResourceManager<Texture2D, Sprite>.AssetBandleType.Single;
	}

	public static ButtonRequestReader Instance
	{
		get; private set;
	}

	protected override void OnAwake()
	{
		base.OnAwake ();
		ButtonRequestReader.Instance = this;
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
        return "button" + LocalizationManager.GetFolderSuffix() + "/request/" + szID;
    }

	protected override string GetResourceName(int nID)
	{
		// IDs are padded to two digits, so ID 3 maps to request/03.
		return string.Format("button" + LocalizationManager.GetFolderSuffix() + "/request/{0:D2}", nID);
	}
}
