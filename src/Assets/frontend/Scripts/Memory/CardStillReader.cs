/*
 * Pack image reader for card stills: it becomes the static Instance on wake, names ID 42 as
 * cardstill/character_still_00042, and gives every sprite a centered pivot of (0.5, 0.5).
 */
using UnityEngine;

/// <summary>
/// カードスチル読み込み管理クラス.
/// </summary>
public class CardStillReader : PackImageReader
{
    public static CardStillReader Instance { get; private set; }

    // 初期化.
    protected override void OnAwake()
    {
        base.OnAwake();
        CardStillReader.Instance = this;
    }

    // リソースの名前を作成.
    protected override string GetResourceName(int nID)
    {
        return(string.Format("cardstill/character_still_{0:D5}", nID));
    }

    protected override Vector2 GetPivot(int nID)
    {
        return(new Vector2(0.5f, 0.5f));
    }
    public CardStillReader() : base()
    {
        assetBandleType = AssetBandleType.Single;
    }
}
