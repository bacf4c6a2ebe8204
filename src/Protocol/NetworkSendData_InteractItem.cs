/*
 * Sends an item interaction for one unit on one tile, together with the current list of unit
 * snapshots, and receives the updated units, a ShrineBattleData record and an int value pr. Both
 * response constructors null du and ds and zero pr.
 */
using System.Collections.Generic;

public class NetworkSendData_InteractItem : NetworkSendData {
  public List<ShrineUnitData.NetworkData_Mini> du_m; // NOTE: 編成ユニットHP等
  public int u_id; // アイテムインタラクトするインタラクトユニットID
  public int t_id; // アイテムをインタラクトするタイル状態ID

  /// <summary>
  /// The list is stored by reference, so edits to the caller's list before sending change this
  /// request as well.
  /// </summary>
  public NetworkSendData_InteractItem(List<ShrineUnitData.NetworkData_Mini> shrineUnitsMini, int interactUnitId, int tileId) {
    du_m = shrineUnitsMini;
    u_id = interactUnitId;
    t_id = tileId;
  }

  public override E_PROTOCOL GetProtocol() { return E_PROTOCOL.E_PROTOCOL_INTERACT_ITEM; }
}

public class NetworkRecieveData_InteractItem : NetworkRecieveData{
  public ShrineUnitData.NetworkData[] du; // NOTE: 編成ユニット
  public ShrineBattleData.NetworkData ds; // NOTE: Siegeに行ってるならSiegeのマップ(Mapの「ID：本番IDは20000番台、テストIDは10000番台」はMusterで設定されている)
  public int pr; // プログレス値上限を見て割合を出し、プログレスゲージ自体の表示非表示だけクライアントが判断しているがいいのか？　念のため送信しておくかな。

  public NetworkRecieveData_InteractItem() {
    du = null;
    ds = null;
    pr = 0;
  }

  public NetworkRecieveData_InteractItem(NetworkRecieveData recieveBase) : base(recieveBase) {
    du = null;
    ds = null;
    pr = 0;
  }
}
