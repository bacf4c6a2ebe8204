/// <summary>
/// プレイヤーIdからお問い合わせ内容の詳細を取得する
/// </summary>
public class NetworkSendData_GetPlayerEnquiryDetails : NetworkSendData {
  // どのセッションからp_idを取得するか決められないが、
  // 管理のためpublish_sessionを付ける
  public string publish_session;
  public string player_id;
 
  /// <summary>
  /// Both values are read from NetConf at construction. Strings do not change once assigned, so
  /// reassigning NetConf afterwards does not alter a request already built.
  /// </summary>
  public NetworkSendData_GetPlayerEnquiryDetails() {
    publish_session = NetConf.PublishSession;
    player_id = NetConf.PlayerID;
  }

  /// <summary>
  /// Picks the enquiry-details protocol for this request.
  /// </summary>
  public override E_PROTOCOL GetProtocol() { return E_PROTOCOL.E_PROTOCOL_GET_PLAYER_ENQUIRY_DETAILS; }
}

/// <summary>
/// プレイヤーディスプレイId取得
/// </summary>
public class NetworkReceiveData_GetPlayerDisplayId : NetworkRecieveData{
  public string uid;
  public string name;

  /// <summary>
  /// Both constructors start uid and name as empty strings rather than null, so string methods can
  /// be called on them before they are filled.
  /// </summary>
  public NetworkReceiveData_GetPlayerDisplayId() {
    uid = string.Empty;
    name = string.Empty;
  }

  public NetworkReceiveData_GetPlayerDisplayId( NetworkRecieveData recieveBase ) : base( recieveBase ) {
    uid  = string.Empty;
    name = string.Empty;
  }
}
