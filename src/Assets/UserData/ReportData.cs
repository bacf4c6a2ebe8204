/*
 * Represents a report, holding an id, a player id, a creation string, a template number, flag bits
 * and five uint params. A report can be saved locally, received from the server or sent back. Two
 * static coroutines update the shared list ReportFactory.reports: GetReportData puts new reports
 * at the front and trims the tail toward 100 entries. EditReportData replaces or removes list
 * entries whose ids match the returned reports. Both yield until the network request ends and send
 * the error code to the title-return path on failure.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ReportData : SavedBaseData
{
	public uint id;
	public uint player_id;
	public string created;
	public byte template;
	public byte flag;
	public uint[] param;

    public ReportData() : base()
    {
        id = 0;
        player_id = 0;
        created = string.Empty;
        template = 0;
        flag = 0;
        param = new uint[5];
    }

    /// <summary>
    /// A report with id 0 counts as missing, which is the value the constructor sets.
    /// </summary>
    public override bool isValid()
    {
        return (id != 0);
    }

    /// <summary>
    /// The flag bits tested by these three methods are 1 for read, 2 for protect and 32 for public.
    /// </summary>
    public bool isProtect()
    {
        return ((flag & 2) > 0);
    }

    public bool isRead()
    {
        return ((flag & 1) > 0);
    }

    public bool isPublic()
    {
        return ((flag & 32) > 0);
    }

	/// <summary>
	/// The same method both reads and writes, so this field order defines the saved layout.
	/// </summary>
	protected override SavedBaseData RWInside(DataRW data, object param)
	{
        id = data.RW_MS(id);
        player_id = data.RW_MS(player_id);
        created = data.RW(created);
        template = data.RW_MS(template);
        flag = data.RW_MS(flag);
		data.RWArray(this.param);

        return this;
	}

	public override SavedBaseData RecieveData (SavedBaseData.NetworkData_Base _data)
    {
		NetworkData recieveData = (_data as NetworkData);

        id = recieveData.id;
        player_id = recieveData.pid;
        created = recieveData.dt;
        template = recieveData.tmp;
        flag = recieveData.flg;
        OtherExtension.CopyArray<uint>(param, recieveData.prm, 0);

        return this;
	}

	public override NetworkData_Base CreateSendData()
	{
        NetworkData data = new NetworkData();
        data.id = id;
        data.pid = player_id;
        data.dt = created;
        data.tmp = template;
        data.flg = flag;

        OtherExtension.CopyArray<uint>(data.prm, param, 0);

        return data;
	}

    /// <summary>
    /// The Mini forms carry only id and player id, and leave every other field untouched.
    /// </summary>
    public void RecieveData_Mini(NetworkData_Mini data)
    {
        id = data.id;
        player_id = data.pid;
    }

    public NetworkData_Mini CreateSendData_Mini()
    {
        NetworkData_Mini data = new NetworkData_Mini();
        data.id = id;
        data.pid = player_id;

        return data;
    }

	public class NetworkData : NetworkData_Base
    {
        public NetworkData() : base()
        {
            id = 0;
            pid = 0;
            dt = string.Empty;
            tmp = 0;
            flg = 0;
            prm = new uint[5];
        }

        public uint id;
        public uint pid;
        public string dt;
        public byte tmp;
        public byte flg;
        public uint[] prm;
    }

    public class NetworkData_Mini : NetworkData_Base
    {
        public uint id;
        public uint pid;
    }

    public static System.Collections.IEnumerator GetReportData(bool all){
		AsyncProcess ap = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_GetReport, NetworkRecieveData_GetReport>( new NetworkSendData_GetReport(all) ) );
		yield return ap.WaitEnd();
        if (!ap.isSuccess)
        {
            //If error, goto title
            CationGameController.Instance.SceneReply_Error_GotoTitle(ap.m_nErrorCode, true);
        }
        else
        {
            AsyncProcess_ResultData_Network<NetworkRecieveData_GetReport> rd = (ap.GetResult(0) as AsyncProcess_ResultData_Network<NetworkRecieveData_GetReport>);
            ReportData[] reportArray = new ReportData[rd.recieveData.rd.Length];
            reportArray.RecieveData(rd.recieveData.rd);
            // For example, 95 stored plus 10 new gives 105, so the last 5 stored reports are
            // removed and the list ends at 100. With 0 stored and 120 new, nothing can be removed
            // and the list holds 120.
            int count = ReportFactory.reports.Count + reportArray.Length;
            if (count > 100){
                int removeCount = Mathf.Min(count - 100, ReportFactory.reports.Count);
                ReportFactory.reports.RemoveRange(ReportFactory.reports.Count - removeCount, removeCount);
            }
            // Inserting at index 0 while walking backward keeps the server's order, so
            // reportArray[0] ends up first in the list.
            for (int i = reportArray.Length - 1; i >= 0; i--)
            {
                ReportFactory.reports.Insert(0, reportArray[i]);
            }
        }
    }
	
	public static System.Collections.IEnumerator EditReportData(EditReport act, List<uint> reportIds){
		AsyncProcess ap = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_EditReport, NetworkRecieveData_GetReport>( new NetworkSendData_EditReport(reportIds, act) ) );
		yield return ap.WaitEnd();
        if (!ap.isSuccess)
        {
            //If error, goto title
            CationGameController.Instance.SceneReply_Error_GotoTitle(ap.m_nErrorCode, true);
        }
        else
        {
			AsyncProcess_ResultData_Network<NetworkRecieveData_GetReport> rd = (ap.GetResult(0) as AsyncProcess_ResultData_Network<NetworkRecieveData_GetReport>);
			ReportData[] reportArray = new ReportData[rd.recieveData.rd.Length];
			reportArray.RecieveData(rd.recieveData.rd);
			// For each stored report, every returned report with the same id is applied. DELETE
			// removes the stored report unless the returned copy is protected. Every other action
			// replaces the stored report with the returned copy.
			for(int i = 0; i < ReportFactory.reports.Count; i++){
				ReportData rep_user = ReportFactory.reports[i];
				foreach(ReportData rep in reportArray){
					if(rep_user.id == rep.id){
						switch(act){
						case EditReport.DELETE:
							if(!rep.isProtect()){
								if(ReportFactory.reports.Remove(rep_user)){
									// Stepping i back after a removal makes the outer loop revisit
									// the index that the next report has moved into.
									i--;
								}
							}
							// continue here moves to the next returned report in the foreach, not
							// to the next stored report.
							continue;
						case EditReport.PROTECT:
						case EditReport.UNPROTECT:
						case EditReport.OPENPUBLIC:
						case EditReport.CLOSEPUBLIC:
						case EditReport.READ:
						case EditReport.UNREAD:
						default:
							ReportFactory.reports[i] = rep;
						break;
						}
					}
				}
			}
        }
    }

    /// <summary>
    /// Only template 20 carries a request detail id, stored in param[2]. Any other template gives
    /// 0.
    /// </summary>
    public uint getRequestDetailId(){
        uint requestDetailId = 0;
        if(template == 20){
            requestDetailId = param[2];
        }
        return requestDetailId;
    }
}
