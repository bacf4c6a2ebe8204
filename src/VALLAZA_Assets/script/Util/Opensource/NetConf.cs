/*
 * Process-wide network configuration and client identity, reached through a lazily created
 * singleton. Init must run once first: it loads a key=value config from Resources, then restores
 * the publish session, player and session IDs from PlayerPrefs and resets the download state. The
 * Save methods persist IDs to PlayerPrefs and track download paths and CRCs in memory, raising
 * m_isUpdateDownloadPath when a known value changes. Versions are packed into one int as
 * major*1,000,000 + minor*1,000 + patch.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;
using System.Globalization;

public class NetConf {
    private static NetConf __Instance = null;
    /// <summary>
    /// Every static getter goes through here, so reading any of them creates the instance; it does
    /// not call Init.
    /// </summary>
    public static NetConf Instance {
        get{
            CreateInstance();
            return __Instance;
        }
     }

    public NetConf()
    {
    }

    public static void CreateInstance()
    {
        if (__Instance == null) {
            __Instance = new NetConf();
        }
    }
    
    // Http header, dictionary
    public Dictionary<string, string> requestHeaders = new Dictionary<string, string>();
    static Dictionary<string, int> aeh = null;
    // 初期化済みフラグ
    private bool m_bInit = false;

    // データ
    protected string m_strURL;
    protected string m_strURLHttps;
    protected string m_strDataURL;
    protected string m_strBundleURL;
    protected int m_nVersion;
    protected string m_strInfoURL;
    protected string m_strWebviewURL;

    protected int m_nNewestVersion;	// 最新バージョンチェック用 最新のバージョンを取得する

    /// <summary>
    /// Last value handed out by connectionID; Init sets it to 0.
    /// </summary>
    protected int _connectionID; //For Ingame

    private string m_strAccountID;
    private string m_strUserID;
    private string m_strPublishSession;
    private string m_strPlayerID;
    private string m_strSessionID;
    private string m_szDownloadPath;
    private string m_szDataPath;
    private string m_szUsingDataPath;
    private uint m_uDataCRC_Data;
    private uint m_uDataCRC_Script;
    private bool m_isUpdateDownloadPath;
    private int m_nAgreeVer;
    private bool m_isAutoOpenLisence;
    private bool m_isCreateUser;
    private int m_nUserAgreeVer;	// User側の約款agree_VERSION
    // データの各バージョン
    public const int AgreeVer_Unknown = 10000;

    // getters
    public string URL { get { return m_strURL; } }
    public string SSL_URL { get { return m_strURLHttps; } }
    public string DATA_URL { get { return m_strDataURL; } }
    public string BUNDLE_URL { get { return m_strBundleURL; } }
    public int VERSION { get { return m_nVersion; } }
    public string INFO_URL { get { return m_strInfoURL; } }
    public string WEBVIEW_URL { get { return m_strWebviewURL; } }
    public static string AccountID { get { return Instance.m_strAccountID; } }
    public static string UserID { get { return Instance.m_strUserID; } }
    public static string PublishSession { get { return Instance.m_strPublishSession; } }
    public static string PlayerID { get { return Instance.m_strPlayerID; } }
    public static string SessionID { get { return Instance.m_strSessionID; } }
    public static string DownloadPath { get { return Instance.m_szDownloadPath; } }
    public static string DataPath { get { return Instance.m_szDataPath; } }
    public static string UsingDataPath { get { return Instance.m_szUsingDataPath; } }
    public static uint DataCRC_Data { get { return Instance.m_uDataCRC_Data; } }
    public static uint DataCRC_Script { get { return Instance.m_uDataCRC_Script; } }
    public static bool IsUpdateDownloadPath { get { return Instance.m_isUpdateDownloadPath; } }
    public static int AgreeVer { get { return Instance.m_nAgreeVer; } }
    public static int UserAgreeVer { get { return Instance.m_nUserAgreeVer; } }
    public static bool IsAutoOpenLisence { get { return Instance.m_isAutoOpenLisence; } }
    public static bool IsCreateUser { get { return Instance.m_isCreateUser ;} }
    // 最新のバージョンをチェック
    public static int NewestVersion { get { return Instance.m_nNewestVersion; } }
    /// <summary>
    /// Each read draws a random value from 0 to 1,000,000 that differs from the previous one, then
    /// stores and returns it, so two reads in a row never match. It uses __Instance directly, so
    /// the instance must already exist.
    /// </summary>
    public static int connectionID {
        get 
        {
            var rnd = (int)(UnityEngine.Random.value * 1e6f);
            while (rnd == __Instance._connectionID)
            {
                rnd = (int)(UnityEngine.Random.value * 1e6f);
            }
            __Instance._connectionID = rnd;
            return __Instance._connectionID;
        }
    }
    public static byte deviceType {
        get
        {
            return (byte)2;
        }
    }


    private static string GetLocalString(string key) {

        return PlayerPrefs.GetString(key);

    }

    /// <summary>
    /// Saves PlayerPrefs immediately, so each value reaches disk right away rather than at
    /// application exit.
    /// </summary>
    private static void SetLocalString(string key, string value) {


        PlayerPrefs.SetString(key, value);

        PlayerPrefs.Save();

    }

    // 初期化
    public void Init() {
        // Runs once; later calls return at once, so the config cannot be reloaded through it.
        if (m_bInit) return;


        TextAsset conf = GetConfig();
        // Falls back to the ReleaseServer asset when the chosen one is missing; if that is missing
        // too, the URLs and version stay unset.
        if (conf == null) {
            conf = GetConfigNoCustom();
        }

        if (conf) {
            ReadConfig(conf);
        }

        
        _connectionID = 0;
        // GetPublishSession creates and stores a GUID on first run, while a missing player or
        // session ID reads as an empty string.
        m_strPublishSession = GetPublishSession();
        m_strPlayerID = GetLocalString("PLAYER_ID");
        m_strSessionID = GetLocalString("SESSION_ID");
        m_szDownloadPath = string.Empty;
        m_szDataPath = string.Empty;
        m_szUsingDataPath = string.Empty;
        m_uDataCRC_Data = 0;
        m_uDataCRC_Script = 0;
        m_isUpdateDownloadPath = false;
        // Starts at the AgreeVer_Unknown sentinel until SetAgreeVer is called.
        m_nAgreeVer = AgreeVer_Unknown;
        m_isCreateUser = false;
        m_bInit = true;
        m_isAutoOpenLisence = false;
    }

    /// <summary>
    /// Each line is split at '=' and only the first two pieces are used, so a value containing '='
    /// is cut there, and lines without '=' are skipped. URL and SSL_URL set the same fields, so the
    /// later line wins.
    /// </summary>
    protected void ReadConfig(TextAsset rAsset) {
        StringReader reader = new StringReader(rAsset.text);
        string sLine = string.Empty;
        while ((sLine = reader.ReadLine()) != null) {
            string[] slot = sLine.Split("="[0]);
            if (slot.Length < 2) continue;
            string key = slot[0];
            string val = slot[1];
            // Keys beginning with // mark comment lines.
            if (key.Substring(0, 2) == "//") continue;
            switch (key) {
                case "URL":
                case "SSL_URL":
                    SetURL(val);
                    break;
                case "DATA_URL":
                    SetDataURL(val);
                    break;
                case "BUNDLE_URL":
                    SetBundleURL(val);
                    break;
                case "INFO_URL":
                    SetInfoURL(val);
                    break;
                case "WEBVIEW_URL":
                    SetWebViewURL(val);
                    break;
                case "VERSION":
                    // VERSION must be major.minor.patch; for example, 1.2.3 becomes 1*1,000,000 +
                    // 2*1,000 + 3 = 1,002,003 and logs as 1.002.003. A wrong part count or a
                    // non-numeric part logs an error and leaves m_nVersion unchanged.
                    string[] splitVersion = val.Split('.');
                    if (splitVersion.Length != 3)
                    {
                        Debug.LogError("Invalid Version : " + val);
                        break;
                    }
                    int convertVersion = 0;
                    try
                    {
                        convertVersion = int.Parse(splitVersion[0]) * 1000 * 1000 + int.Parse(splitVersion[1]) * 1000 + int.Parse(splitVersion[2]);
                    }
                    catch (Exception)
                    {
                        Debug.LogError("Invalid Version : " + val);
                        break;
                    }
                    m_nVersion = convertVersion;
                    Debug.Log(String.Format("ClientVersion : {0}.{1:D3}.{2:D3}",
                        m_nVersion / 1000000,
                        (m_nVersion / 1000) % 1000,
                        (m_nVersion) % 1000));
                    break;
                default:
                    // Unknown keys are logged and ignored.
                    Debug.LogError("No Valid Config : " + key);
                    break;
            }
        }
    }

    private TextAsset GetConfigNoCustom() {

        bool isNoCustom = true;

        return GetConfig(isNoCustom);
    }

    // コンフィグを取得
    private TextAsset GetConfig(bool isNoCustom=false) {
        // Loads Conf/ReleaseServer on WebGL, iOS, Android, PSP2 or when asked, otherwise
        // Conf/Custom; the result is null when the asset is absent or not text, which Init checks.
        string rep = "Conf/";
        if( Application.platform == RuntimePlatform.WebGLPlayer
			|| Application.platform == RuntimePlatform.IPhonePlayer
			|| Application.platform == RuntimePlatform.Android
			|| Application.platform == RuntimePlatform.PSP2
			|| isNoCustom) {
            rep += "ReleaseServer";
        }
        else {
            rep += "Custom";
        }
        TextAsset conf = Resources.Load(rep) as TextAsset;
        return conf;
    }


    // returns accound id
    public string GetAccountID() {
        // Returns the stored account GUID, creating and persisting one when PlayerPrefs holds
        // none.
        string accound_id = GetLocalString("ACCOUNT_ID");
        if (accound_id == string.Empty) {

            // guid
            accound_id = Guid.NewGuid().ToString();

            // save
            SetLocalString("ACCOUNT_ID", accound_id);

        }

        return accound_id;
    }

    // returns new accound id
    public string Debug_RenewAccountID() {

        // Replaces the stored account GUID with a fresh one and also caches it in m_strAccountID.
        m_strAccountID = Guid.NewGuid().ToString();

        SetLocalString("ACCOUNT_ID", m_strAccountID);

        return m_strAccountID;

    }

    // return session id
    public string GetPublishSession() {
        // Same create-on-first-use pattern as GetAccountID, for the PUBLISH_SESSION key.
        string publish_session = GetLocalString("PUBLISH_SESSION");
        if (publish_session == string.Empty) {

            // guid
            publish_session = Guid.NewGuid().ToString();

            // save
            SetLocalString("PUBLISH_SESSION", publish_session);

        }

        return publish_session;
    }


    // returns new session id
    public string RenewPublishSession() {

        // Unlike GetPublishSession, this always makes a new GUID, overwriting both the cache and
        // PlayerPrefs.
        m_strPublishSession = Guid.NewGuid().ToString();

        SetLocalString("PUBLISH_SESSION", m_strPublishSession);

        return m_strPublishSession;
    }

    // save player_id
    public void SavePlayerID(string player_id) {

        // Only a changed ID is written; a change to anything other than "0" also sets
        // m_isCreateUser, which stays set until ResetCreateUserFlag.
        if (player_id != PlayerID) {

            if (player_id != "0") {
                m_isCreateUser = true;
            }

            SetLocalString("PLAYER_ID", player_id);

            m_strPlayerID = player_id;
        }

    }

    // save user id
    public void SaveUserID(string user_id, bool isAdEvent=true) {

        if (user_id != UserID) {

            // As in SavePlayerID, except that isAdEvent false lets the ID change without setting
            // m_isCreateUser.
            if (user_id != "0" && isAdEvent) {
                m_isCreateUser = true;
            }

            SetLocalString("USER_ID", user_id);

            m_strUserID = user_id;
        }
    }

    // save inquiry_user_id
    public void SaveInquiryUserID(string inquiry_user_id) {

    }

    // save session_id
    public void SaveSessionID(string session_id) {
        // Skips the PlayerPrefs write when the ID is unchanged.
        if (session_id != SessionID) {
            SetLocalString("SESSION_ID", session_id);
            m_strSessionID = session_id;
        }
    }

    public void ReciveCationData(NetworkReceiveData_CationLogin data)
    {
        // Forwards the login session ID to NetworkSendData; m_strSessionID is not updated here.
        NetworkSendData.SetSessionID(data.session_id);
    }

    public void SaveNewestVersion(int nNewestVersion) {
        m_nNewestVersion = nNewestVersion;
    }


    // save download path
    public void SaveDownloadPath(string path) {
        // Empty paths are ignored, and the update flag is raised only when a non-empty path is
        // replaced, so the first path received never raises it.
        if (path != string.Empty && path != DownloadPath) {
            if (m_szDownloadPath != string.Empty) {
                m_isUpdateDownloadPath = true;
            }
            m_szDownloadPath = path;
        }
    }

    // save data path
    public void SaveDataPath(string path) {
        // Same rule as SaveDownloadPath; both share the one update flag.
        if (path != string.Empty && path != DataPath) {
            if (m_szDataPath != string.Empty) {
                m_isUpdateDownloadPath = true;
            }
            m_szDataPath = path;
        }
    }

    // save Data CRC("d5" + "d53")
    public void SaveDataCRC_Data(string crc) {
        // The CRC is hex text, so "1A2B" parses to 6699; text that is not hex or exceeds eight
        // digits is dropped. A stored 0 counts as unknown, so the first CRC never raises the
        // update flag, but any later, different CRC does.
        if (crc != string.Empty) {
            uint ui_crc = 0;
            try {
                ui_crc = uint.Parse(crc, NumberStyles.HexNumber);
            }
            catch (SystemException) {
                return;
            }
            if (ui_crc != DataCRC_Data && m_uDataCRC_Data != 0) {
                m_isUpdateDownloadPath = true;
            }
            m_uDataCRC_Data = ui_crc;
        }
    }

    // save Data CRC("ds")
    public void SaveDataCRC_Script(string crc) {
        // Same parsing and 0-as-unknown rule as SaveDataCRC_Data, for the script CRC.
        if (crc != string.Empty) {
            uint ui_crc = 0;
            try {
                ui_crc = uint.Parse(crc, NumberStyles.HexNumber);
            }
            catch (SystemException) {
                return;
            }
            if (ui_crc != DataCRC_Script && m_uDataCRC_Script != 0) {
                m_isUpdateDownloadPath = true;
            }
            m_uDataCRC_Script = ui_crc;
        }
    }

    // reset UpdateDownloadPath flag
    public void ResetUpdateDownloadPathFlag() {
        // Besides Init, this is the only place the update flag is cleared.
        m_isUpdateDownloadPath = false;
    }

    // set current data path
    public void SetUsingDataPath() {
        // Copies the latest saved data path into the in-use path; SaveDataPath alone leaves
        // UsingDataPath unchanged.
        m_szUsingDataPath = m_szDataPath;
    }

    // set EULA agree version
    public void SetAgreeVer(int nVer) {
        m_nAgreeVer = nVer;
    }

    public void SetAutoLisenceOpen(bool isOpen) {
        m_isAutoOpenLisence = isOpen;
    }

    // set flag of not create user
    public void ResetCreateUserFlag() {
        m_isCreateUser = false;
    }

    // set user's EULA agree version
    public void SetUserAgreeVer(int nVer) {
        m_nUserAgreeVer = nVer;
    }


    public void SetURL(string strValue)
    {
        // One value serves both URL and SSL_URL.
        m_strURLHttps = strValue;
        m_strURL = m_strURLHttps;
    }

    public void SetDataURL(string strValue)
    {
        m_strDataURL = strValue;
    }

    public void SetBundleURL(string strValue)
    {
        m_strBundleURL = strValue;
    }

    public void SetInfoURL(string strValue)
    {
        m_strInfoURL = strValue;
    }

    public void SetWebViewURL(string strValue)
    {
        m_strWebviewURL = strValue;
    }

    public static string ToVersionString(int nVersion)
    {
        // Reverses the VERSION packing: 1002003 formats as 1.002.003.
        return String.Format("{0}.{1:D3}.{2:D3}",
                    nVersion / 1000000,
                    (nVersion / 1000) % 1000,
                    (nVersion) % 1000);
    }

}
