/*
 * Loads GameObject prefabs under 'flash/', either by two-digit ID (4 gives flash/04) or by
 * lowercased name given an automatic ID, and becomes the static Instance on wake.
 */
using UnityEngine;
using System;

/// <summary>
/// FLASH ファイル読み込み管理クラス.
/// </summary>
public class FlashReader : ResourceManager<GameObject, GameObject>
{
    public static FlashReader Instance { get; private set; }

    // 初期化.
    protected override void OnAwake()
    {
        base.OnAwake();
        FlashReader.Instance = this;
    }

    // 廃棄処理.
    protected override bool ReleaseRequest(int nID, GameObject resource, bool isAssetBundle)
    {
        // Only objects that came from an asset bundle are destroyed; release always returns true.
        if (isAssetBundle)
        {
            Destroy(resource);
        }

        return(true);
    }

	public ResourceReadAsync Get(string szName)
	{
		return Get(RegistAutoID(szName.ToLower()));
	}

    protected override string GetResourceNameS(string szID)
    {
        return("flash/" + szID);
    }
    protected override string GetResourceName(int nID)
    {
        return(string.Format("flash/{0:D2}", nID));
    }

    public FlashReader() : base()
    {
        assetBandleType = AssetBandleType.Single;
    }
}
