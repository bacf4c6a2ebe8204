/*
 * Per-level building row holding building id, level, term, resource id and recover rate,
 * serialised in field order, with an extension that finds the row for a given building and level.
 */
using UnityEngine;

public class ConstBuildingLevelData : ConstBaseData
{
    public int nBuildingID;
    public int nLevel;
    public int nTerm;
    public int nResourceID;
    public int nRecoverRate;

    public ConstBuildingLevelData()
    {
        id = 0;
        nBuildingID = 0;
        nLevel = 0;
        nTerm = 0;
        nResourceID = 0;
        nRecoverRate = 0;
    }

    protected override bool RW(DataRW data)
    {
        id = data.RW_MSU(id);
        nBuildingID = data.RW_MSU(nBuildingID);
        nLevel = data.RW_MSU(nLevel);
        nTerm = data.RW_MSU(nTerm);
        nResourceID = data.RW_MSU(nResourceID);
        nRecoverRate = data.RW_MSU(nRecoverRate);
        return true;
    }
}

public static class ConstBuildingLevelDataArrayExtension
{
    public static ConstBuildingLevelData GetBuildingLevelData(this ConstBaseDataArray<ConstBuildingLevelData> buildingLevelData, int type, int level)
    {
        // Scans from slot 0 through the indexer, decoding rows as it goes, and stops at the first
        // null slot. Returns the first row whose building id and level both match, otherwise null.
        for (int i = 0; i < buildingLevelData.Length; i++)
        {
            ConstBuildingLevelData data = buildingLevelData[i];
            if (data == null)
            {
                break;
            }
            if (data.nBuildingID == type && data.nLevel == level)
            {
                return data;
            }
        }
        return null;
    }
}
