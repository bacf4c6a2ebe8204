/*
 * Fills content with one banner per entry in ReportFactory.reports, after ReportMainController
 * exists and is Ready.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ReportList : MonoBehaviour
{
    public ReportBannerController masterBanner;
    public Transform content;

    // Use this for initialization
    void Start()
    {
        StartCoroutine(Init());
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Destroys every existing banner, then reruns Init to rebuild them.
    /// </summary>
    public void Refresh()
    {
        foreach (Transform c in content)
        {
            Destroy(c.gameObject);
        }
        StartCoroutine(Init());
    }

    public IEnumerator Init()
    {
        yield return new WaitWhile(() => ReportMainController.Instance == null || !ReportMainController.Ready);

        foreach (ReportData r in ReportFactory.reports)
        {
            // Each banner copies masterBanner; the scale reset undoes scaling from parenting.
            var rb = Instantiate(masterBanner);
            rb.reportData = r;
            rb.transform.SetParent(content);
            rb.transform.localScale = Vector3.one;
        }
    }
}
