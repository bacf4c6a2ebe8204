using UnityEngine;

public abstract class NetworkSendData {

    public string tokenID;
    public string sessionID;
    public int connectionID;
    public int c_version;
    public int pl;			// プラットフォームID publishing_platform_id
    public byte deviceType;

    public string clientSettings;
    public byte locale;

    private static string _tokenID = string.Empty;
    private static string _sessionID = string.Empty;
    private static int _connectionID = 0;
    private static byte _deviceType = NetConf.deviceType;

    public abstract E_PROTOCOL GetProtocol();

    public NetworkSendData()
    {
        SetAuthInfo();
        if (ClientSettingData.isSaveToDB && ClientSettingData.Instance.isSettingChanged)
        {
            byte[] rData = ClientSettingData.Instance.GetSaveData();
            clientSettings = rData.EncodeToString();
        }
        else
        {
            clientSettings = string.Empty;
        }
		locale = (ClientSettingData.Instance.language >= 0 && ClientSettingData.Instance.language < 2) ? (byte)ClientSettingData.Instance.language : (byte)0;
    }
    public static void SetSessionID(string id)
    {
        _sessionID = id;
    }
    public static void SetToken(string token)
    {
        if (token != string.Empty)
        {
            _tokenID = token;
        }
    }
    public static void ResetSession()
    {
        _sessionID = string.Empty;
    }

    public static string GetPSNAccountHash()
    {
        return string.Empty;
    }

   public static string GetPSNID()
    {
        return string.Empty;
    }

   public static int GetPlatform()
   {
#if UNITY_IOS
       return 1;
#elif UNITY_ANDROID
       return 2;
#elif UNITY_PS4
		return 3;
#else
       return 0;
#endif
   }

    // 公開コード
    public static int GetPublishCode()
    {
#if UNITY_IOS
        return BuildInfo.PLATFORM__IOS;

#elif UNITY_ANDROID
        return 13;

#elif UNITY_PS4
        return BuildInfo.PLATFORM__PS4;
#else
        return 0;
#endif
    }

    public void SetAuthInfo()
    {
        sessionID = _sessionID;
        tokenID = _tokenID;
        deviceType = _deviceType;
        var rnd = (int)(UnityEngine.Random.value * 1e6f);
        while (rnd == _connectionID)
        {
            rnd = (int)(UnityEngine.Random.value * 1e6f);
        }
        _connectionID = rnd;

        connectionID = _connectionID;
        c_version = NetConf.Instance.VERSION;	// バージョン番号
        pl = GetPublishCode();
    }

    public virtual void OnPSNSignin()
    {
    }
}
