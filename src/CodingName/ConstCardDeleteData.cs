/// <summary>
/// Per-rank amounts read by RW after the id, in the order common, uncommon, rare, super rare,
/// treasure, honor, ultra rare. The constructor zeroes all of them. GetDeleteAmount maps rank 1
/// through 7 to those fields in that order, so rank 4 gives nSuperRare. Any other rank returns 0.
/// </summary>
public class ConstCardDeleteData : ConstBaseData
{
    public int nCommon;
    public int nUncommon;
    public int nRare;
    public int nSuperRare;
    public int nTreasure;
    public int nHonor;
    public int nUltraRare;

    public ConstCardDeleteData()
    {
        id = 0;
        nCommon = 0;
        nUncommon = 0;
        nRare = 0;
        nSuperRare = 0;
        nTreasure = 0;
		nHonor = 0;
        nUltraRare = 0;
    }

    protected override bool RW(DataRW data)
    {
        id = data.RW_MSU(id);
        nCommon = data.RW_MSU(nCommon);
        nUncommon = data.RW_MSU(nUncommon);
        nRare = data.RW_MSU(nRare);
        nSuperRare = data.RW_MSU(nSuperRare);
        nTreasure = data.RW_MSU(nTreasure);
		nHonor = data.RW_MSU(nHonor);
        nUltraRare = data.RW_MSU(nUltraRare);
        return true;
    }

    public int GetDeleteAmount(int rank)
    {
        switch (rank)
        {
            case 1:
                return nCommon;
            case 2:
                return nUncommon;
            case 3:
                return nRare;
            case 4:
                return nSuperRare;
            case 5:
                return nTreasure;
            case 6:
                return nHonor;
            case 7:
                return nUltraRare;
        }

        return 0;
    }
}
