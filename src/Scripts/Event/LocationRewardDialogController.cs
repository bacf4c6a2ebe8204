/*
 * Dialog that grants a location reward when the device is within 1000 meters of the reward's
 * coordinates. init stores the reward id, coordinates, name and a button, then GetLocation reads
 * the device position. If the device is close enough, CheckLocationReward asks the server. On
 * success the button is hidden and DisplayResults shows the single reward. If location is
 * disabled, no position arrives in time or the distance is over the allowance, the dialog stays
 * unchanged.
 */
using UnityEngine;
using System.Collections;
using TMPro;

public class LocationRewardDialogController : KTUIWindowBase {

    public ShrineDropListController dropList;
    public GameObject goPresentBtn;
    private DropListData[] dropListData;
    private DropListData dropData;
    private int locationRewardId;
    public int rewardId;
    public TMP_Text content;
    public TMP_Text rewardName;
    public GameObject objWindowParent;
    public LocalizationResponder titleResponder;

    private float result_lat;
    private float result_long;
    private string location_name = string.Empty;
    private const float allowance = 1000; //Meters
    GameObject button;

    override protected void OnStart() {
        base.OnStart();
        objWindowParent.Open(SE_ID.Default);
    }

    public void init(LocationRewardData locationReward, GameObject button)
    {
        this.locationRewardId = locationReward.nID;
        // Coordinates arrive as integers scaled by 10^7, so 123456789 becomes 12.3456789 degrees.
        this.result_lat = (float)((float)locationReward.nLatitude / 10000000);
        this.result_long = (float)((float)locationReward.nLongitude / 10000000);
        location_name = locationReward.locationName;
        this.button = button;
        StartCoroutine(GetLocation());
    }

    IEnumerator GetLocation()
    {
        // Without user permission the location service is never started, so no reward check
        // happens.
        if (!Input.location.isEnabledByUser)
        {
            yield break;
        }
        Input.location.Start();
        int maxWait = 20;
        // Initialization is polled once a second for at most 20 seconds.
        while (Input.location.status == LocationServiceStatus.Initializing && maxWait > 0)
        {
            yield return new WaitForSeconds(1);
            maxWait--;
        }
        // A status that is still initializing or has failed after the wait skips the check. The
        // service is stopped on every path past Start.
        if (Input.location.status == LocationServiceStatus.Running)
        {
            LocationInfo info = Input.location.lastData;
            if (CalculateDistance(info.latitude, result_lat, info.longitude, result_long) <= allowance)
            {
                yield return StartCoroutine(CheckLocationReward());
            }
        }
        Input.location.Stop();
    }

    IEnumerator CheckLocationReward()
    {
        AsyncProcess asyncProcess = new AsyncProcess(
                new AsyncProcess_Network<NetworkSendData_CheckLocationReward, NetworkReceiveData_CheckLocationReward>(
                    new NetworkSendData_CheckLocationReward(locationRewardId , true)
                )
            );
        yield return asyncProcess.WaitEnd();

        if (!asyncProcess.isSuccess)
        {
            // A failed request sends the player to the title with the error code.
            CationGameController.Instance.SceneReply_Error_GotoTitle(asyncProcess.m_nErrorCode);
        }
        else
        {
            AsyncProcess_ResultData_Network<NetworkReceiveData_CheckLocationReward> resultData = asyncProcess.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_CheckLocationReward>;
            RewardData data = new RewardData();
            data.RecieveData(resultData.recieveData.rd);
            if (data != null)
            {
                // On success the stored button is hidden and the reward becomes a one-entry drop
                // list for DisplayResults.
                button.SetActive(false);
                dropListData = new DropListData[1];
                dropData = new DropListData((int)data.rewardType, data.rewardId, data.rewardQty);
                dropListData[0] = dropData;
                DisplayResults();
            }
        }
    }

    override protected void OnExit() {
        gameObject.CloseDirect(objWindowParent);
    }

    public void OnPushButton(string name) {
        if (name == "Close") {
            Exit();
        }
        else if (name == "GoPresent")
        {
            CationGameController.Instance.SceneReply_Present();
        }
    }

    void DisplayResults() {

        // The localized success text is a format string that receives the location name.
        content.text = string.Format(LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_DIALOGBODY_LOCATION_INFO_SUCCESSFUL"), location_name);

        rewardName.gameObject.SetActive(true);
        dropList.gameObject.SetActive(true);
        goPresentBtn.SetActive(true);
        SoundManager.Instance.PlaySE(SE_ID.G_062);

        if (rewardName != null) {
            rewardName.text = LocalizationManager.instance.GetLocalizedValue(GameDefine.GetRewardNameLabel((RewardTypeEnum)dropData.dt, dropData.di));
        }

        dropList.Init(dropListData);
        for (int i = 0; i < dropList.dropList.Count; i++)
        {
            dropList.dropList[i].revealDropDetailQuick();
        }
    }

    /// <summary>
    /// Replaces the key that the title's LocalizationResponder uses.
    /// </summary>
    public void ChangeTitleLabel(string label)
    {
        titleResponder.key = label;
    }

    /// <summary>
    /// Haversine great-circle distance in meters on a sphere of radius 6371 km. A latitude
    /// difference of 0.01 degrees gives about 1112 m, which is already beyond the 1000 m allowance.
    /// </summary>
    private float CalculateDistance(float lat_1, float lat_2, float long_1, float long_2)
    {
        int R = 6371; // radius of earth in Km
        float lat_1_radius = 0.017453292f * lat_1; // degree to radius = degree * pi / 180
        float lat_2_radius = 0.017453292f * lat_2;
        float lat_d_radius = 0.017453292f * ( lat_2 - lat_1 );
        float long_d_radius = 0.017453292f * ( long_2 - long_1 );
        float a = Mathf.Pow(Mathf.Sin(lat_d_radius / 2), 2) + Mathf.Pow(Mathf.Sin(long_d_radius / 2), 2) * Mathf.Cos(lat_1_radius) * Mathf.Cos(lat_2_radius) ;
        float c = 2 * Mathf.Atan2(Mathf.Sqrt(a), Mathf.Sqrt(1 - a));
        float d = R * c * 1000; // distance in meters 
        DebugInfo.Log("lat_1 : " + lat_1 + " lat_2 : " + lat_2 + " long_1 : " + long_1 + " long_2 : " + long_2);
        DebugInfo.Log("Distance : " + d);
        return d;
    }
}
