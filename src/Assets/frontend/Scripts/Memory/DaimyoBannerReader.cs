/*
 * Pack image reader for banners named banner<suffix>/home/banner_request_daimyo_ plus a two-digit
 * ID (5 gives _05), with centered pivots; it becomes the static Instance on wake.
 */
using UnityEngine;

/// <summary>
/// 大名ガチャバナー読み込み管理クラス.
/// </summary>
public class DaimyoBannerReader : PackImageReader
{
    public static DaimyoBannerReader Instance { get; private set; }

    // 初期化.
    protected override void OnAwake()
    {
        base.OnAwake();
        DaimyoBannerReader.Instance = this;
    }

    // リソースの名前を作成.
    protected override string GetResourceName(int nID)
    {
        // D2 pads to at least two digits; 123 stays 123.
        return(string.Format(
            "banner" + LocalizationManager.GetFolderSuffix() +
            "/home/"+
            "banner_request_daimyo_{0:D2}",
            nID
            ));
    }
    protected override Vector2 GetPivot(int nID)
    {
        return(new Vector2(0.5f, 0.5f));
    }
    public DaimyoBannerReader() : base()
    {
        assetBandleType = AssetBandleType.Single;
    }
}
