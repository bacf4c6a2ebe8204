/// <summary>
/// 習得済みの背景空表示
/// </summary>

public class VillageBackgroundSky : ResourceIcon
{
    protected override SpriteImageReader GetReader()
    {
        return VillageBackgroundSkyReader.Instance;
    }

    protected override UnityEngine.Sprite GetData()
    {
        // Gets the sprite for resourceID from the same reader that GetReader returns.
        return VillageBackgroundSkyReader.Instance.Get( resourceID ).resource;
    }
}
