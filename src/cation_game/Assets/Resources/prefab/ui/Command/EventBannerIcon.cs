/*
 * Banner icon that reuses the base resource-icon loading: requestID is an alias for resourceID,
 * and the sprite comes from BannerImageReader, looked up by the banner file name rather than by
 * ID.
 */
using UnityEngine;

public class EventBannerIcon : ResourceIcon
{
    [SerializeField]
    private string _bannerName;

    /// <summary>
    /// リクエストID
    /// </summary>
    public int requestID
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

    /// <summary>
    /// ファイル名
    /// </summary>
    public string bannerName
    {
        get
        {
            return _bannerName;
        }

        set
        {
            _bannerName = value;
            // resourceID becomes a flag: 0 for a null or empty name and 1 otherwise, so a named
            // banner is never left at ID 0.
            resourceID = string.IsNullOrEmpty(_bannerName) ? 0 : 1;
        }
    }

    protected override SpriteImageReader GetReader()
    {
        return BannerImageReader.Instance;
    }

    protected override Sprite GetData()
    {
        return BannerImageReader.Instance.Get(bannerName).resource;
    }
}
