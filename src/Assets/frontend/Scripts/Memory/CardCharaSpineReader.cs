/*
 * Loads Spine SkeletonDataAsset resources under 'cardcharaspine/', either by numeric ID or by a
 * lowercased name given an automatic ID, and becomes the static Instance on wake.
 */
using UnityEngine;
using System;
using Spine.Unity;

/// <summary>
/// カード画像読み込み管理クラス.
/// </summary>
public class CardCharaSpineReader : ResourceManager<SkeletonDataAsset, SkeletonDataAsset>
{
    public static CardCharaSpineReader Instance { get; private set; }

    // 初期化.
    protected override void OnAwake()
    {
        base.OnAwake();
        CardCharaSpineReader.Instance = this;
    }

    // 廃棄処理.
    protected override bool ReleaseRequest(int nID,  SkeletonDataAsset resource, bool isAssetBundle)
    {
        // Only assets that came from a bundle are destroyed; the method returns true either way.
        if (isAssetBundle)
        {
            Destroy(resource);
        }

        return(true);
    }

    public ResourceReadAsync Get(string szName)
    {
        // Lowercases the name before RegistAutoID, so names that differ only in case reach it as
        // the same string.
        return Get(RegistAutoID(szName.ToLower()));
    }

    protected override string GetResourceNameS(string szID)
    {
        return("cardcharaspine/" + szID);
    }
    protected override string GetResourceName(int nID)
    {
        // A negative ID yields an empty name; otherwise 12 gives
        // cardcharaspine/spine_anim_00012_skeletondata.
        if (nID < 0)
        {
            return(string.Empty);
        }
        return(string.Format("cardcharaspine/spine_anim_{0:D5}_skeletondata", nID));
    }

    public CardCharaSpineReader() : base()
    {
        assetBandleType = AssetBandleType.Single;
    }
}
