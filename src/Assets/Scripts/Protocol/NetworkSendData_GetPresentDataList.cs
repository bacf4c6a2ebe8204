/// <summary>
/// プレゼントデータ取得
/// </summary>
public class NetworkSendData_GetPresentDataList : NetworkSendData {
  public int pg;      /*  pg  : ページ該当データ  */
  public int flt;
  public byte rvs;    /*    rvs    : リバースソート？    */

  /// <summary>
  /// Maps the bool to a byte: reverse true gives rvs 1, false gives 0. Page and filter are stored
  /// unchanged.
  /// </summary>
  public NetworkSendData_GetPresentDataList(int page, int filter, bool reverse) {
    pg = page;
    flt = filter;
    rvs  = (byte)(reverse ? 1 : 0);
  }

  public override E_PROTOCOL GetProtocol() { return E_PROTOCOL.E_PROTOCOL_GET_PRESENT_DATA_LIST;}
}


public class NetworkRecieveData_GetPresentDataList : NetworkRecieveData {
  public PresentData.NetworkData[] prsl;    /*    prsl[]    : プレゼント一覧    */
  public int pg;      /*  pg  : ページ番号  */
  public int ttpg;    /*  ttpg  : ページ数  */

  /// <summary>
  /// Sets nothing, so prsl starts null and pg and ttpg start at zero until the response fills them.
  /// </summary>
  public NetworkRecieveData_GetPresentDataList() 
  {
	  
  }
  
}

/// <summary>
/// プロフ取得
/// </summary>
public class NetworkSendData_GetProfile : NetworkSendData{
  public string uid;
  /// <summary>
  /// Stores the given uid unchanged as the profile to request.
  /// </summary>
  public NetworkSendData_GetProfile(string _uid) 
  { 
  	uid = _uid; 
  }
  public override E_PROTOCOL GetProtocol() { return E_PROTOCOL.E_PROTOCOL_GET_PROFILE_DATA; }
}
