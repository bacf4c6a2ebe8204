/*
 * Pack image reader for character banners, with centered pivots, which becomes the static Instance
 * on wake. Both numeric IDs and lowercased names become paths under 'banner', plus
 * LocalizationManager's folder suffix, plus '/home/'.
 */
using UnityEngine;

/// <summary>
/// キャラバナー読み込み管理クラス.
/// </summary>
public class CharaBannerReader : PackImageReader
{
    public static CharaBannerReader Instance { get; private set; }

    // 初期化.
    protected override void OnAwake()
    {
        base.OnAwake();
        CharaBannerReader.Instance = this;
    }

    public ResourceReadAsync Get(string szName)
    {
        return Get(RegistAutoID(szName.ToLower()));
    }

    // リソースの名前を作成.
    protected override string GetResourceName(int nID)
    {
        // The suffix is concatenated into the format string itself, so ID 3 gives
        // banner<suffix>/home/banner_request_chara_00003.
        return(string.Format(
            "banner" + LocalizationManager.GetFolderSuffix() +
            "/home/banner_request_chara_{0:D5}",
            nID
            ));
    }

    protected override string GetResourceNameS(string szID)
    {
        return("banner" + LocalizationManager.GetFolderSuffix() + "/home/" + szID);
    }
    protected override Vector2 GetPivot(int nID)
    {
        return(new Vector2(0.5f, 0.5f));
    }
    public CharaBannerReader() : base()
    {
        assetBandleType = AssetBandleType.Single;
    }
}
