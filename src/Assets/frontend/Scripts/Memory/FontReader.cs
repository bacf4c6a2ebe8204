/*
 * Loads TextMesh Pro font assets under 'font/', either by two-digit ID (3 gives font/03) or by
 * lowercased name given an automatic ID, and becomes the static Instance on wake.
 */
using UnityEngine;
using System;
using TMPro;

/// <summary>
/// フォントファイル読み込み管理クラス.
/// </summary>
public class FontReader : ResourceManager<TMP_FontAsset, TMP_FontAsset>
{
    public static FontReader Instance { get; private set; }

    // 初期化.
    protected override void OnAwake()
    {
        base.OnAwake();
        FontReader.Instance = this;
    }

    // 廃棄処理.
    protected override bool ReleaseRequest(int nID,  TMP_FontAsset resource, bool isAssetBundle)
    {
        // Fonts loaded from an asset bundle are destroyed here; any others are left alone, and the
        // method returns true either way.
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
        return("font/" + szID);
    }
    protected override string GetResourceName(int nID)
    {
        return(string.Format("font/{0:D2}", nID));
    }

    public FontReader() : base()
    {
        assetBandleType = AssetBandleType.Single;
    }
}
