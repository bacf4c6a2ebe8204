/// <summary>
/// Sprite icon that loads its image by resourceID from the VillageStillReader singleton.
/// </summary>
public class VillageStill : ResourceIcon
{
    protected override SpriteImageReader GetReader()
    {
        return VillageStillReader.Instance;
    }

    protected override UnityEngine.Sprite GetData()
    {
        return VillageStillReader.Instance.Get( resourceID ).resource;
    }
}
