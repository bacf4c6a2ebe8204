/*
 * Building row holding max level, max normal and paid counts, grid size, required player level and
 * a decor flag, serialised in that order after the id by a single RW, so reordering the calls
 * changes the stored layout.
 */
using UnityEngine;

public class ConstBuildingData : ConstBaseData
{
    public int nMaxLevel;
    public int nMaxNum;
    public int nMaxPaidNum;
    public int nGridX;
    public int nGridY;
    public int nPlayerLevel;
    public bool bDecorFlag; // 設置できる施設の倉だけにフラグを立てます 該当のフラグが立っていない場合は最初から作る事が出来ない施設

    public ConstBuildingData()
    {
        id = 0;
        nMaxLevel = 0;
        nMaxNum = 0;
        nMaxPaidNum = 0;
        nGridX = 0;
        nGridY = 0;
        nPlayerLevel = 0;
        bDecorFlag = false;
    }

    protected override bool RW(DataRW data)
    {
        id = data.RW_MSU(id);
        nMaxLevel = data.RW_MSU(nMaxLevel);
        nMaxNum = data.RW_MSU(nMaxNum);
        nMaxPaidNum = data.RW_MSU(nMaxPaidNum);
        nGridX = data.RW_MSU(nGridX);
        nGridY = data.RW_MSU(nGridY);
        nPlayerLevel = data.RW_MSU(nPlayerLevel);
        bDecorFlag = data.RW_MS(bDecorFlag);
        return true;
    }
}
