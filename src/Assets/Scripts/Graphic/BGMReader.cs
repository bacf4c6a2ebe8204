/*
 * Loads background music clips as single asset bundles through ResourceManager and exposes the
 * most recently awakened instance as Instance. A clip is found either by name, lowercased and
 * given an automatic ID under sound/bgm/, or by numeric ID through the file name in ConstData's
 * bgm table. Clips that came from an asset bundle are destroyed on release.
 */
using UnityEngine;
using System.IO;	// File

public class BGMReader : ResourceManager<AudioClip, AudioClip>
{
	public BGMReader() : base()
	{
		this.assetBandleType = ResourceManager<AudioClip, AudioClip>.AssetBandleType.Single;
	}

	public static BGMReader Instance
	{
		get; private set;
	}

	protected override void OnAwake()
	{
		base.OnAwake ();
		BGMReader.Instance = this;
	}

	protected override bool ReleaseRequest(int nID, AudioClip resource, bool isAssetBundle)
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
        return "sound/bgm/" + szID;
    }

    public static string GetName(int nID)
    {
        // Without a loaded bgm table, a fixed default name is returned; a null table entry gives
        // null.
        if (ConstData.Instance.bgmResource == null) return "bgm_n_02";
        if ((ConstBaseData)ConstData.Instance.bgmResource[nID] != (ConstBaseData)null)
        {
            return ConstData.Instance.bgmResource[nID].filename;
        }

        return null;
    }

	protected override string GetResourceName(int nID)
	{
        return string.Format("sound/bgm/{0}", GetName(nID));
	}
}
