/*
 * Queries the request-detail table for one request id. getDetailsOfRequest scans the whole table
 * into a list sorted by detail_id. The other three methods walk that list to find the first detail
 * not in DaimyoRequestList.availableRequests, to collect cleared details that have talk, or to
 * check whether any detail has talk.
 */
using System.Collections.Generic;

public static class ConstRequestDetailDataArrayExtension
{
    // 依頼の詳細一覧（要求詳細番号順）
    public static List<ConstRequestDetailData> getDetailsOfRequest(this ConstBaseDataArray<ConstRequestDetailData> listRequestDetail, int rid)
    {
        List<ConstRequestDetailData> ret = new List<ConstRequestDetailData>();
        // The scan starts at index 0 and skips null rows.
        for (int i = 0; i < listRequestDetail.Length; i++)
        {
            ConstRequestDetailData data = listRequestDetail[i];
            if (data != null && data.request_id == rid)
            {
                ret.Add(data);
            }
        }
        // List.Sort is not stable, so rows with the same detail_id may come back in either order.
        ret.Sort((a, b) => a.detail_id.CompareTo(b.detail_id));
        return ret;
    }

    // まだ解放されていない次の詳細（無ければnull）
    public static ConstRequestDetailData getNextLockedDetailOfRequest(this ConstBaseDataArray<ConstRequestDetailData> listRequestDetail, int rid)
    {
        foreach (ConstRequestDetailData data in listRequestDetail.getDetailsOfRequest(rid))
        {
            // When availableRequests is null, the first detail in detail_id order is returned.
            if (DaimyoRequestList.availableRequests == null || !DaimyoRequestList.availableRequests.IsContains(data.id))
            {
                return data;
            }
        }
        return null;
    }

    // クリア済みで会話のある詳細（思い出）
    public static List<ConstRequestDetailData> getDetailsOfRequestWithUnlockedStory(this ConstBaseDataArray<ConstRequestDetailData> listRequestDetail, int rid)
    {
        List<ConstRequestDetailData> ret = new List<ConstRequestDetailData>();
        foreach (ConstRequestDetailData data in listRequestDetail.getDetailsOfRequest(rid))
        {
            // A before_talk or after_talk above 0 is enough. The detail must also be cleared in
            // playerRequestData.
            if ((data.before_talk > 0 || data.after_talk > 0) && GameData.Instance.playerRequestData.isRequestCleared(data.id))
            {
                ret.Add(data);
            }
        }
        return ret;
    }

    public static bool checkRequestHasTalk(this ConstBaseDataArray<ConstRequestDetailData> listRequestDetail, int rid)
    {
        foreach (ConstRequestDetailData data in listRequestDetail.getDetailsOfRequest(rid))
        {
            if (data.before_talk > 0 || data.after_talk > 0)
            {
                return true;
            }
        }
        return false;
    }
}
