public class ConstMapPointData : ConstBaseData
{
    // スキップ
    // n施設区分
    // s備考
    // s名称
    // a座標x
    // a座標y
    // nレベル要求
    // nバトルフィールド
    // nお気に入り（0=未設定）
    public int battlefield;

    public ConstMapPointData()
    {
        id = 0;
        battlefield =0;
    }

    protected override bool RW(DataRW data)
    {
        id = data.RW_MSU(id);
        battlefield = data.RW_MSU(battlefield);
        return true;
    }
}
