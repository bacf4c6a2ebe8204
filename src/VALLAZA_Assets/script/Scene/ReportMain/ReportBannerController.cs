/*
 * Drives one row of the report list. Assigning reportData redraws its texts and icons, and named
 * button presses start coroutines. These either edit the report through ReportData.EditReportData
 * or open the BattleReplay scene additively. After an edit, the whole list is rebuilt through
 * ReportMainController.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ReportBannerController : KTUIListButton {

    /// <summary>
    /// Static, so one pending edit on any banner blocks presses on every banner until Edit
    /// finishes.
    /// </summary>
    private static bool Editing = false;
    private ReportData _reportData;
    public ReportData reportData
    {
        get
        {
            return _reportData;
        }
        set
        {
            _reportData = value;
            // The refresh runs on every assignment, so the UI references must be wired before
            // reportData is set.
            OnChangeItemData();
        }
    }

    public GameObject battleReplay;
    public TMPro.TMP_Text reportText;
    public TMPro.TMP_Text reportDate;
    public Image publicImg;
    public GameObject lockImg;
    public GameObject unlockImg;
    public KTUIButton deleteImg;
    protected override void OnStart()
    {
        base.OnStart();
    }

    private void OnChangeItemData()
    {
        reportText.text = "id is " + reportData.id + " & tmp is " + reportData.template;
        reportDate.text = reportData.created;
        battleReplay.SetActive(reportData.template == 20);

        publicImg.color = publicImg.color.SetAlpha(reportData.isPublic() ? 1 : 0.5f);
        lockImg.SetActive(reportData.isProtect());
        unlockImg.SetActive(!reportData.isProtect());
        deleteImg.disable = reportData.isProtect();
        
    }

    /// <summary>
    /// Buttons are matched by name; while Editing is set, every press is ignored, replay included.
    /// </summary>
    private void OnPushButton(string name)
    {
        if (Editing)
            return;

        if(name == "BattlePlay")
        {
            StartCoroutine(ReplayBattle());
            
        }

        if(name == "Protect")
        {
            if(reportData.isProtect())
            {
                StartCoroutine(Edit(EditReport.UNPROTECT));
            }
            else
            {
                StartCoroutine(Edit(EditReport.PROTECT));
            }
        }

        if (name == "Public")
        {
            if (reportData.isPublic())
            {
                StartCoroutine(Edit(EditReport.CLOSEPUBLIC));
            }
            else
            {
                StartCoroutine(Edit(EditReport.OPENPUBLIC));
            }
        }

        if (name == "Delete")
        {
            StartCoroutine(Edit(EditReport.DELETE));
        }
    }

    IEnumerator Edit(EditReport act)
    {
        Editing = true;
        System.Collections.Generic.List<uint> rids = new System.Collections.Generic.List<uint>();
        rids.Add(reportData.id);
        // Editing is cleared and the list refreshed only after the edit coroutine finishes; the
        // refresh destroys this banner along with the others.
        yield return StartCoroutine(ReportData.EditReportData(act, rids));
        Editing = false;
        ReportMainController.Instance.reportList.Refresh();
    }

    IEnumerator ReplayBattle()
    {
        // Replay reads its data from the shared latestHeader, which is created here if absent and
        // overwritten on each replay.
        if (CationBattleReplayFactory.latestHeader == null)
            CationBattleReplayFactory.latestHeader = new CationBattleReplayFactory.Header();
        CationBattleReplayFactory.latestHeader.reportID = reportData.id;
        CationBattleReplayFactory.latestHeader.reportData = reportData;
        CationBattleReplayFactory.latestHeader.dateString = reportData.created;
        CationBattleReplayController.replayingBattle = true;
        SceneManager.LoadScene("BattleReplay", LoadSceneMode.Additive);
        yield return null;
        SceneManager.SetActiveScene(SceneManager.GetSceneByName("BattleReplay"));
        // Waits until the replay side clears replayingBattle, then unloads the replay scene and
        // makes ReportMain the active scene again.
        while (CationBattleReplayController.replayingBattle)
            yield return null;
        SceneManager.UnloadSceneAsync("BattleReplay");
        SceneManager.SetActiveScene(SceneManager.GetSceneByName("ReportMain"));
    }
}
