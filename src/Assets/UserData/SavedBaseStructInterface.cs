// DataRW.RW_S で保存される構造体
public interface SavedBaseStructInterface
{
    // 読み書き処理（失敗したら false）
    bool RWInside(DataRW data);

    // 初期値に戻す
    void Clear();
}
