/*
 * Publishes itself as Instance and, only while Ready is false, loads report data and then sets the
 * Ready flag that ReportList waits on.
 */
using UnityEngine;
using System.Collections;

public class ReportMainController : SceneMainBase
{
    /// <summary>
    /// Static, so it stays true on later visits and the data is not fetched again.
    /// </summary>
    public static bool Ready = false;
    public static ReportMainController Instance = null;
    public ReportList reportList;

    protected override void OnStart()
    {
        base.OnStart();

        Instance = this;

        // ネット通信、データ読み込みなど
        if (!Ready)
        {
            StartCoroutine(Init());
        }
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();
    }

    public IEnumerator Init()
    {
        yield return StartCoroutine(ReportData.GetReportData(true));
        Ready = true;
    }

    #region PushCallBack

    private void OnPushButton(string name)
    {
        if (name == "Back")
        {
            CationGameController.Instance.SceneReply_CationHome();
        }
    }

    #endregion

}
