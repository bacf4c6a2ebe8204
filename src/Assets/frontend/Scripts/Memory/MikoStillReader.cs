/*
 * Pack image reader for miko stills named cardstill/character_still_miko_ plus a two-digit ID, in
 * the same folder as card stills; sprites get a centered pivot, and the reader becomes the static
 * Instance on wake.
 */
using UnityEngine;

/// <summary>
/// 巫女スチル読み込み管理クラス.
/// </summary>
public class MikoStillReader : PackImageReader
{
    public static MikoStillReader Instance { get; private set; }

    // 初期化.
    protected override void OnAwake()
    {
        base.OnAwake();
        MikoStillReader.Instance = this;
    }

    // リソースの名前を作成.
    protected override string GetResourceName(int nID)
    {
        return(string.Format("cardstill/character_still_miko_{0:D2}", nID));
    }

    protected override Vector2 GetPivot(int nID)
    {
        return(new Vector2(0.5f, 0.5f));
    }
    public MikoStillReader() : base()
    {
        assetBandleType = AssetBandleType.Single;
    }
}
