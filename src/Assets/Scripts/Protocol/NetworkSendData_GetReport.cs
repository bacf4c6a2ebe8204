/// <summary>
/// 対戦履歴取得
/// </summary>
public class NetworkSendData_GetReport : NetworkSendData{
  public int all;

  /// <summary>
  /// Sends the flag as an int: getAll true gives all = 1, false gives 0.
  /// </summary>
  public NetworkSendData_GetReport(bool getAll) {
    all = getAll ? 1 : 0;
  }
  public override E_PROTOCOL GetProtocol() { return E_PROTOCOL.E_PROTOCOL_GETREPORT; }
}

public class NetworkRecieveData_GetReport : NetworkRecieveData{
  public ReportData.NetworkData[] rd;

  public NetworkRecieveData_GetReport() {
    rd = null;
  }

  /// <summary>
  /// Copies the base fields, then nulls rd so the report array starts unset.
  /// </summary>
  public NetworkRecieveData_GetReport( NetworkRecieveData recieveBase ) : base( recieveBase ) {
    rd      = null;
  }
}
