/*
 * Holds the fields a network response is read into. The default constructor sets empty strings, -1
 * for errorCode, zeros and a null cm and param. The copy constructor carries over only the token,
 * error code, login flag and max rank, and resets everything else.
 */
using UnityEngine;

public class NetworkRecieveData
{
    #region data
    public string tokenID;
    public int errorCode;
    public bool login; //Publishを行った結果、ログインを行ったかどうかのフラグ

    // dat.jarの保存先
    public string d5_path;
    // dat-3.jarの保存先
    public string d53_path;
	// dat_nn.jarの保存先
	public string d_path_n;
	//dat.jarのcrc
    public string crc_d;
    //dat-3.jarのcrc
    public string crc_s;
	//dat-jp.jarのcrc
	public string crc_sl;

    public string mt_st;

    public string mt_ed;

    // エラーメッセージ
	public CustomMessage cm;

    // MsgColorの引数
    public string[] param;
    public int nv;
	// 現在最大ランク情報
	public int max_rank;
	
	#endregion data
    
    #region properties

	/// <summary>
	/// Write-only: assigning true clears ClientSettingData's changed flag only when it is currently
	/// set, and assigning false does nothing.
	/// </summary>
	public bool settingsSaved{
		set{
			if (ClientSettingData.Instance.isSettingChanged && value)
			{
				ClientSettingData.Instance.isSettingChanged = false;
			}
		}
	}

    #endregion properties
    
    #region constructor & destructor
    
    public NetworkRecieveData() 
    {
        tokenID = string.Empty;
        errorCode = -1;

        login = false;

        max_rank = 0;

        // データＤＬ
        d5_path = string.Empty;
        d53_path = string.Empty;
		d_path_n = string.Empty;
        crc_d = string.Empty;
        crc_s = string.Empty;
		crc_sl = string.Empty;
        // 強制アップデート時と共通ので
        // null だと判定見ずらいので
        cm = null;

        param = null;

        nv = 0;

        mt_st = string.Empty;
        mt_ed = string.Empty;
    }

    public NetworkRecieveData(NetworkRecieveData baseData)
    {
        tokenID = baseData.tokenID;
        errorCode = baseData.errorCode;
        login = baseData.login;

        max_rank = baseData.max_rank;

        // データＤＬ
        d5_path = string.Empty;
        d53_path = string.Empty;
		d_path_n = string.Empty;
        crc_d = string.Empty;
        crc_s = string.Empty;
		crc_sl = string.Empty;
        // 強制アップデート時と共通ので
        // null だと判定見ずらいので
        cm = null;

        param = null;

        nv = 0;

        mt_st = string.Empty;
        mt_ed = string.Empty;
    }

    #endregion constructor & destructor 

	#region Class
    /// <summary>
    /// Nested message payload held in cm; er, erc and msg get no defaults here.
    /// </summary>
    public class CustomMessage
    {
        //エラーか
        public bool er;
        //エラーのコード
        public int erc;
        //メッセージ
        public string msg;
    }

    #endregion Class

}
