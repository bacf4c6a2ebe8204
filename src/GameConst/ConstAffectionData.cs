/*
 * Defines two table rows for affection data: a level row holding a point value, and a reward row
 * that ties a request and an affection entry to a reward type, id and count. Each row has a single
 * RW method that both reads and writes, with fields taken in a fixed order after the id. An
 * extension method collects the loaded reward rows that belong to one request.
 */
using System.Collections.Generic;
using UnityEngine;

public class ConstAffectionLevelData : ConstBaseData
{
    public int point;

    public ConstAffectionLevelData()
    {
        point = 0;
    }

    protected override bool RW(DataRW data)
    {
        id = data.RW_MSU(id);
        point = data.RW_MSU(point);
        return true;
    }
}

public class ConstAffectionRewardData : ConstBaseData
{
    public int request_id;
    public int affection_id;
    public int point;
    public int reward_type;
    public int reward_id;
    public int reward_count;

    public ConstAffectionRewardData()
    {
        request_id = 0;
        affection_id = 0;
        point = 0;
        reward_type = 0;
        reward_id = 0;
        reward_count = 0;
    }

    protected override bool RW(DataRW data)
    {
        id = data.RW_MSU(id);
        request_id = data.RW_MSU(request_id);
        affection_id = data.RW_MSU(affection_id);
        point = data.RW_MSU(point);
        reward_type = data.RW_MSU(reward_type);
        reward_id = data.RW_MSU(reward_id);
        reward_count = data.RW_MSU(reward_count);
        return true;
    }
}

public static class ConstAffectionRewardDataArrayExtension
{
    public static List<ConstAffectionRewardData> getRewardsOfRequest(this ConstBaseDataArray<ConstAffectionRewardData> affectionRewardList, int requestId)
    {
        List<ConstAffectionRewardData> list = new List<ConstAffectionRewardData>();
        // Scans from slot 1 in table order, so slot 0 is skipped, and stops at the first null
        // slot, so rows after a gap in ids are not reached. Only rows with a positive id and the
        // given request id are collected, in ascending index order. Returns an empty list when
        // nothing matches.
        for (int i = 1; i < affectionRewardList.Length; ++i)
        {
            if (affectionRewardList[i] == null)
            {
                break;
            }
            if (affectionRewardList[i].id > 0 && affectionRewardList[i].request_id == requestId)
            {
                list.Add(affectionRewardList[i]);
            }
        }
        return list;
    }
}
