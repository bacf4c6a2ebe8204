/// <summary>
/// 小判専用コマンド一覧取得
/// </summary>
public class NetworkSendData_GetKobanCommand : NetworkSendData{
  public int[] cid;
  /// <summary>
  /// Stores the caller's array reference, not a copy, so later edits to that array change what this
  /// request holds.
  /// </summary>
  public NetworkSendData_GetKobanCommand(int[] commandId) {
    cid = commandId;
  }
  public override E_PROTOCOL GetProtocol() { return E_PROTOCOL.E_PROTOCOL_GETKOBANCOMMAND; }
}

public class NetworkReceiveData_GetKobanCommand : NetworkRecieveData{
  public KobanCommandData.NetworkData[] cd; // NOTE: コマンドリスト
  public NetworkReceiveData_GetKobanCommand() {
    cd = null;
  }

  /// <summary>
  /// Copies the base fields, then nulls cd, so the command list starts empty of data until filled.
  /// </summary>
  public NetworkReceiveData_GetKobanCommand( NetworkRecieveData recieveBase ) : base( recieveBase ) {
    cd = null;
  }
}
