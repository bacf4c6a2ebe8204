// 定数データ配列(ConstStructArray)の要素になる構造体
public interface ConstStructInterface
{
    // 読み書き処理
    bool RW(DataRW data);

    // 有効判定
    bool isValid();
}
