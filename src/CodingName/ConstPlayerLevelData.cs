/// <summary>
/// Level table lookups where entry i holds the experience for one level step. getTotalExpOfLevel
/// sums the first level entries. getLevelFromExp subtracts entries in turn while the remainder
/// stays at or above zero, capped at the player's nMaxLevel. With nExp 10, 20 and 30, exp 35 leaves
/// 25, then 5, then -25, so the level is 2, and getTotalExpOfLevel(2) gives 30.
/// </summary>
public static class ConstPlayerLevelDataArrayExtension
{
    public static int getTotalExpOfLevel(this ConstBaseDataArray<ConstPlayerLevelData> playerLevelDataList, int level)
    {
        int ret = 0;
        for (int i = 0; i < level; i++)
        {
            ret += playerLevelDataList[i].nExp;
        }
        return ret;
    }

    public static int getLevelFromExp(this ConstBaseDataArray<ConstPlayerLevelData> playerLevelDataList, int exp)
    {
        int ret = 0;
        for (int i = 0; i < GameData.Instance.playerData.nMaxLevel; i++)
        {
            exp -= playerLevelDataList[i].nExp;
            if (exp >= 0)
            {
                ret++;
            }
            else
            {
                break;
            }
        }

        return ret;
    }
}

public class ConstPlayerLevelData : ConstBaseData
{
    public int nExp;
    public int nMaxFood;
    public int nStartPos;
    public int nWidth;
    public int nHeight;

    public ConstPlayerLevelData()
    {
        id = 0;
        nExp = 0;
        nMaxFood = 0;
        nStartPos = 0;
        nWidth = 0;
        nHeight = 0;
    }

    protected override bool RW(DataRW data)
    {
        id = data.RW_MSU(id);
        nExp = data.RW_MSU(nExp);
        nMaxFood = data.RW_MSU(nMaxFood);
        nStartPos = data.RW_MSU(nStartPos);
        nWidth = data.RW_MSU(nWidth);
        nHeight = data.RW_MSU(nHeight);
        return true;
    }
}
