/*
 * Conversation rows keyed by request id, with lookups that find rows for a request and keep only
 * those the current affection has unlocked.
 */
using System.Collections.Generic;



public static class ConstRequestConversationDataArrayExtension
{
    /// <summary>
    /// Returns true as soon as a non-null row has request_id equal to rid. Null slots are skipped
    /// rather than treated as the end of the table.
    /// </summary>
    public static bool checkRequestHasConversationDataFromRequestId(this ConstBaseDataArray<ConstRequestConversationData> listRequestConversation, int rid)
    {
        for(int i = 0 ; i < listRequestConversation.Length;i++)
        {
            ConstRequestConversationData data = listRequestConversation[i];
            if(data != null && data.request_id == rid)
            {
                return true;
            }
        }

        return false;
    }
    
    /// <summary>
    /// Keeps the rows for rid whose affection_pt is at most the current relation value, in table
    /// order.
    /// </summary>
    public static List<ConstRequestConversationData> getAvailableRequestConversationDataFromRequestId(this ConstBaseDataArray<ConstRequestConversationData> listRequestConversation, int rid)
    {
        List<ConstRequestConversationData> ret = new List<ConstRequestConversationData>();
        for(int i = 0 ; i < listRequestConversation.Length;i++)
        {
            ConstRequestConversationData data = listRequestConversation[i];

            if(data != null)
            {
                if(data.request_id == rid)
                {
                    // Ids up to REQUEST_LIMIT (16) read the 0-based friendLevel slot, so rid 3
                    // uses friendLevel[2]. Larger ids compare against the relationPoint of that
                    // request's type data.
                    if(rid <= ConstRequestData.REQUEST_LIMIT)
                    {
                        if(data.affection_pt <= (int)GameData.Instance.daimyoRelationData.friendLevel[rid - 1])
                        {
                            ret.Add(data);
                        }
                    }
                    else
                    {
                        RequestTypeData requestTypeData = GameData.Instance.requestTypeData.GetRequestTypeDataFromRequestId(rid);
                        if(data.affection_pt <= requestTypeData.relationPoint)
                        {
                            ret.Add(data);
                        }
                    }
                }
            }
        }

        return ret;
    }
}

/// <summary>
/// RW reads the fields after the id in the order request, conversation, affection threshold, talk
/// set.
/// </summary>
public class ConstRequestConversationData : ConstBaseData
{
    public int request_id;
    public int conversation_id;
    public int affection_pt;
    public int talk_set_id;

    public ConstRequestConversationData()
    {
        request_id = 0;
        conversation_id = 0;
        affection_pt = 0;
        talk_set_id = 0;
    }

    protected override bool RW(DataRW data)
    {
        id = data.RW_MSU(id);
        request_id = data.RW_MSU(request_id);
        conversation_id = data.RW_MSU(conversation_id);
        affection_pt = data.RW_MSU(affection_pt);
        talk_set_id = data.RW_MSU(talk_set_id);
        return true;
    }
    
}
