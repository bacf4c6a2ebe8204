/// <summary>
/// Holds one drop-table row as DROP_NUM parallel arrays of type, id and count. RW passes id and
/// then each slot's type, id and count through DataRW in that order. getDropData combines one slot
/// into a DropListData, and an index outside 0..DROP_NUM-1 gives an empty DropListData.
/// </summary>
public class ConstRequestDropData : ConstBaseData
{
    // id = 依頼詳細ID (ConstRequestDetailData.id)
    // 宝箱・ダンジョンのドロップ枠
    public const int DROP_NUM = 8;

    public int[] drop_type = new int[DROP_NUM];// nドロップ種別 (RewardTypeEnum)
    public int[] drop_id = new int[DROP_NUM];// nドロップID
    public int[] drop_num = new int[DROP_NUM];// nドロップ数

    public ConstRequestDropData()
    {
        id = 0;
    }

    protected override bool RW(DataRW data)
    {
        id = data.RW_MSU(id);
        for (int i = 0; i < DROP_NUM; i++)
        {
            drop_type[i] = data.RW_MSU(drop_type[i]);
            drop_id[i] = data.RW_MSU(drop_id[i]);
            drop_num[i] = data.RW_MSU(drop_num[i]);
        }
        return true;
    }

    // 枠(0～7)のドロップ（空きなら dt == 0）
    public DropListData getDropData(int index)
    {
        if (index < 0 || index >= DROP_NUM)
        {
            return new DropListData();
        }
        return new DropListData(drop_type[index], drop_id[index], drop_num[index]);
    }
}
