/*
 * Sprite reader for card character images: it becomes the static Instance on wake and names ID 7
 * as cardchara/card_chara_00007, with assetBandleType set to Single.
 */
using UnityEngine;

/// <summary>
/// カード画像読み込み管理クラス.
/// </summary>
public class CardCharaReader : SpriteImageReader
{
    public static CardCharaReader Instance { get; private set; }

    // 初期化.
    protected override void OnAwake()
    {
        base.OnAwake();
        CardCharaReader.Instance = this;
    }

    // リソースの名前を作成.
    protected override string GetResourceName(int nID)
    {
        return(string.Format("cardchara/card_chara_{0:D5}", nID));
    }

    public CardCharaReader() : base()
    {
        assetBandleType = AssetBandleType.Single;
    }
}
