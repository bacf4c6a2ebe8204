/// <summary>
/// 小判専用コマンド情報取得
/// </summary>
public class NetworkSendData_GetShopKobanCommandData : NetworkSendData{

  public string type;

  /// <summary>
  /// Stores the given type string as is; a null argument is kept as null.
  /// </summary>
  public NetworkSendData_GetShopKobanCommandData(string type) {
    this.type = type;
  }

  public override E_PROTOCOL GetProtocol() { return E_PROTOCOL.E_PROTOCOL_KOBAN_COMMAND_DATA; }
}

public class NetworkReceiveData_GetShopKobanCommandData : NetworkRecieveData{
  public int blt;
  public ShopData.NetworkData[] dtl;      /* dtl[]    : 小判専用コマンド情報    */
  
	public NetworkReceiveData_GetShopKobanCommandData() {
    dtl = null;
  }

  /// <summary>
  /// Both constructors null dtl, while blt is never assigned and keeps the default zero.
  /// </summary>
  public NetworkReceiveData_GetShopKobanCommandData( NetworkRecieveData recieveBase ) : base( recieveBase ) {
    dtl = null;
  }
}
