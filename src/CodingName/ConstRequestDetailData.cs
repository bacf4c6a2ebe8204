/*
 * Loads rows of a request-detail table through RW. GetAvailableRequests is a coroutine that asks
 * the server which requests are available and replaces the static
 * DaimyoRequestList.availableRequests with the reply. Before that overwrite, it records the
 * request ids that were already available. It can then pick one that has newly appeared and report
 * it through a tracking event. The list holds indexes into ConstData.Instance.requestDetailData,
 * not request ids. On failure it either goes to the title or empties the list, depending on the
 * error code.
 */
using System;
using System.Collections;
using System.Collections.Generic;


public class ConstRequestDetailData : ConstBaseData
{
    // s備考
    // s名称
    public int request_id;
    public int detail_id;// n要求詳細番号
    public int type;// n戦闘種別
    public int ally_npc_id;
    // n味方武将ID1
    // n味方武将ID2
    // n味方武将ID3
    public int npc_id;// n武将ID
    public int map_point_id;// n地図地点ID
    public int prereq_id;// n条件項目
    public int prereq_value;// n条件値
    public int difficulty;// n難易度
    public int rice_start;// n兵糧開始値
    public int affection_pt;// n好感度取得値
    public int zeni;// n銭取得値
    public int nyapo;// nにゃポ取得値
    public int exp;// n経験値
    public int reward_type;// n報酬区分
    public int reward_id;// n報酬ID
    public int reward_num;// n報酬数

    // a会話set_前半
    // a会話set_後半
    public int before_talk;
    public int after_talk;

	public ConstRequestDetailData()
	{
		id = 0;
		request_id = 0;
		detail_id = 0;// n要求詳細番号
		type = 0;// n戦闘種別
		ally_npc_id = 0;
		// n味方武将ID1
		// n味方武将ID2
		// n味方武将ID3
		npc_id = 0;// n武将ID
		map_point_id = 0;// n地図地点ID
		prereq_id = 0;// n条件項目
		prereq_value = 0;// n条件値
		difficulty = 0;// n難易度
		rice_start = 0;// n兵糧開始値
		affection_pt = 0;// n好感度取得値
		zeni = 0;// n銭取得値
		nyapo = 0;// nにゃポ取得値
		exp = 0;// n経験値
		reward_type = 0;// n報酬区分
		reward_id = 0;// n報酬ID
		reward_num = 0;// n報酬数

		before_talk = 0;
		after_talk = 0;
	}

    /// <summary>
    /// Each RW call reads or writes one value in this exact order, so these lines define the record
    /// layout; adding, removing or reordering one shifts every later field.
    /// </summary>
    protected override bool RW(DataRW data)
    {
        id = data.RW_MSU(id);
        request_id = data.RW_MSU(request_id);
        detail_id = data.RW_MSU(detail_id);
        type = data.RW_MSU(type);
        ally_npc_id = data.RW_MSU(ally_npc_id);
        npc_id = data.RW_MSU(npc_id);
        map_point_id = data.RW_MSU(map_point_id);
        prereq_id = data.RW_MSU(prereq_id);
        prereq_value = data.RW_MSU(prereq_value);
        difficulty = data.RW_MSU(difficulty);
        rice_start = data.RW_MSU(rice_start);
        affection_pt = data.RW_MSU(affection_pt);
        zeni = data.RW_MSU(zeni);
        nyapo = data.RW_MSU(nyapo);
        exp = data.RW_MSU(exp);
        reward_type = data.RW_MSU(reward_type);
        reward_id = data.RW_MSU(reward_id);
        reward_num = data.RW_MSU(reward_num);
        before_talk = data.RW_MSU(before_talk);
        after_talk = data.RW_MSU(after_talk);
        return true;
    }

    /// <summary>
    /// 主命一覧を取得（サーバーから）
    /// </summary>
    /// <param name="type"></param>
    /// <param name="eid"></param>
    public static IEnumerator GetAvailableRequests(int type, int eid)
    {
        // Sends type and eid in a network request; the coroutine then yields until the request
        // ends.
        var process = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_GetAvailableRequests, NetworkRecieveData_GetAvailableRequests>(new NetworkSendData_GetAvailableRequests(type, eid)));

        yield return process.WaitEnd();

        if (process.isSuccess)
        {
            var data = (process.GetResult(0) as AsyncProcess_ResultData_Network<NetworkRecieveData_GetAvailableRequests>);

            // Holds the request ids available before this fetch. It stays empty if the old list
            // was null or empty, and that skips the new-request check below, so a first fetch
            // never raises an event.
            List<int> rids = new List<int>();

            if (DaimyoRequestList.availableRequests != null && DaimyoRequestList.availableRequests.Length > 0)
            {
                // Walks the table in order and stops at the first null slot or the first row whose
                // request_id passes REQUEST_LIMIT, so no row after either is looked at. Only rows
                // with detail_id 1 count, giving one row per request.
                for(int i=0;i<ConstData.Instance.requestDetailData.Length;i++)
                {
                    if(ConstData.Instance.requestDetailData[i]==null) {break;}
                    if(ConstData.Instance.requestDetailData[i].request_id > ConstRequestData.REQUEST_LIMIT)
                    {
                        break;
                    }
                    if(ConstData.Instance.requestDetailData[i].detail_id == 1)
                    {
                        // The list holds table indexes, so the index i is checked, not the request
                        // id.
                        if(DaimyoRequestList.availableRequests.IsContains(i))
                        {
                            rids.Add(ConstData.Instance.requestDetailData[i].request_id);
                        }
                    }
                }
            }

            // The old list has to be read above before this line overwrites it.
            DaimyoRequestList.availableRequests = data.recieveData.rid;
            GameData.Instance.daimyoRelationData.RecieveData(data.recieveData.dr);

            if(rids != null && rids.Count > 0)
            {
                // A new request is only picked while newRequestId is 7; after it is set to another
                // id, later fetches skip this block.
                if(CationDaimyoController.newRequestId == 7) 
                {
                    for(int i=0;i<ConstData.Instance.requestDetailData.Length;i++)
                    {
                        if(ConstData.Instance.requestDetailData[i]==null) {break;}
                        if(ConstData.Instance.requestDetailData[i].request_id > ConstRequestData.REQUEST_LIMIT) {break;}
                        if(ConstData.Instance.requestDetailData[i].detail_id == 1)
                        {
                            if(DaimyoRequestList.availableRequests.IsContains(i)){
                                // The first listed row whose request id was not available before
                                // becomes newRequestId. For example, if only index 3 (request 5)
                                // was listed before and index 8 (request 16) now appears too,
                                // newRequestId becomes 16 and the loop ends after one event.
                                if(!rids.Contains(ConstData.Instance.requestDetailData[i].request_id))
                                {
                                    CationDaimyoController.newRequestId = ConstData.Instance.requestDetailData[i].request_id;
                                    string ext = string.Empty;
                                    int nStage = 0;
                                
                                    // Only request ids 1 and 16 get a suffix and a stage; any
                                    // other id sends the event with an empty string and stage 0.
                                    if (ConstData.Instance.requestDetailData[i].request_id == 1) {
                                        ext = "_irai_date";
                                        nStage = 11520;
                                    }
                                    else if (ConstData.Instance.requestDetailData[i].request_id == 16) {
                                        ext = "_irai_shimazu";
                                        nStage = 11522;
                                    }

                                    Galtavex.FoxEvent foxEvent = new Galtavex.FoxEvent(ext, nStage);
                                    Galtavex.Fox.trackEvent(foxEvent);
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }
        else if (process.m_nErrorCode != 204)
        {
            // Any failure code other than 204 goes to the error handling that returns to the
            // title.
            CationGameController.Instance.SceneReply_Error_GotoTitle(process.m_nErrorCode, true);
        }
        else
        {
            // Code 204 is treated as no available requests, and the list becomes an empty array
            // rather than null.
            DaimyoRequestList.availableRequests = new int[0];
        }
    }
}
