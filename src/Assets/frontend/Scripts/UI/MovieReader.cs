/*
 * Loads VideoClip resources under 'movie/', either by two-digit ID (8 gives movie/08) or by
 * lowercased name given an automatic ID, and becomes the static Instance on wake.
 */
using UnityEngine;
using UnityEngine.Video;

/// <summary>
/// ビデオファイル読み込み管理クラス.
/// </summary>
public class MovieReader : ResourceManager<VideoClip, VideoClip>
{

  public static MovieReader Instance { get; private set; }

  /// <summary>
  /// 初期化
  /// </summary>
  protected override void OnAwake()
  {
    base.OnAwake();
    MovieReader.Instance = this;
  }

  // 廃棄処理.
  protected override bool ReleaseRequest(int nID, VideoClip resource, bool isAssetBundle)
  {
    // Clips from an asset bundle are destroyed, others are left alone, and release always returns
    // true.
    if (isAssetBundle)
    {
      Destroy(resource);
    }

    return (true);
  }

  public ResourceReadAsync Get(string szName)
  {
    return Get(RegistAutoID(szName.ToLower()));
  }

  protected override string GetResourceNameS(string szID)
  {
    return ("movie/" + szID);
  }

  protected override string GetResourceName(int nID)
  {
    return (string.Format("movie/{0:D2}", nID));
  }

  public MovieReader () : base()
  {
    this.assetBandleType = AssetBandleType.Single;
  }
}
