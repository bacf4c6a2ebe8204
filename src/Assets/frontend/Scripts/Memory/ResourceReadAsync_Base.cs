/// <summary>
/// リソース非同期読み込み情報の基底クラス.
/// </summary>
public class ResourceReadAsync_Base : ProgressInterface
{
    public bool isFinish;
    public float progress;
    /// <summary>
    /// After finishing, a null here counts as an error in ResourceReadAsyncMulti unless ignored.
    /// </summary>
    public object resourceObj;

    public ResourceReadAsync_Base()
    {
        isFinish = false;
        resourceObj = null;
        progress = 0.0f;
    }

    // 進捗率を取得.
    public float GetProgress()
    {
        // A finished read reports 1.0 regardless of progress.
        return (isFinish ? 1.0f : progress);
    }

    // 完了しているかどうか.
    public bool IsFinish()
    {
        return isFinish;
    }
}
