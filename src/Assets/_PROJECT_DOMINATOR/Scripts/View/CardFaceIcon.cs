/*
 * Shows a card still sprite, where faceID is just another name for resourceID, and both the reader
 * and the sprite come from CardStillReader.Instance.
 */
using UnityEngine;

/// <summary>
/// カード顔 1 枚 UI 用(過去仕様)
/// </summary>
public class CardFaceIcon : ResourceIcon
{
    public int faceID
    {
        get
        {
            return resourceID;
        }

        set
        {
            resourceID = value;
        }
    }

    protected override SpriteImageReader GetReader()
    {
        return CardStillReader.Instance;
    }

    protected override Sprite GetData()
    {
        return CardStillReader.Instance.Get(resourceID).resource;
    }
}
