/// <summary>
/// 進行情報（KTUIRoot.ShowProcessing の進捗表示に使う）
/// </summary>
public interface ProgressInterface
{
    // 進捗率 (0～1)
    float GetProgress();

    // 終了しているかどうか
    bool IsFinish();
}
