/// <summary>
/// 秘伝書破棄
/// </summary>
public class NetworkSendData_GiveUpSkill : NetworkSendData{

  public uint target;        /* 破棄するターゲット番号 */
  public int sk;             /* 破棄する秘伝書ID */
  
  /// <summary>
  /// Stores the target number and skill id exactly as given; neither is range-checked here.
  /// </summary>
  public NetworkSendData_GiveUpSkill(uint nTarget, int skillId) {
    target = nTarget;
    sk = skillId;
  }

  public override E_PROTOCOL GetProtocol() { return E_PROTOCOL.E_PROTOCOL_GIVEUPSKILL; }
}

public class NetworkReceiveData_GiveUpSkill : NetworkRecieveData{
  public CardData.NetworkData cd;

  public NetworkReceiveData_GiveUpSkill() {
    cd = null;
  }

  /// <summary>
  /// Copies the base fields, then nulls cd, so the returned card record starts unset until the
  /// response fills it.
  /// </summary>
  public NetworkReceiveData_GiveUpSkill( NetworkRecieveData recieveBase ) : base( recieveBase ) {
    cd = null;
  }
}
