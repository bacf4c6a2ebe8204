/*
 * Builds the shrine battle result request from a live Battle and carries back the result. The
 * request's Battle constructor picks the acting and target unit ids by which side is active. It
 * shares the Battle's unit and skill arrays and snapshots the active side's ShrineBattle units
 * into du_m. The response holds start and end HP arrays for both sides, a report, drops, units and
 * sid.
 */
using System.Collections.Generic;

public class NetworkSendData_GetShrineBattleResultData : NetworkSendData{
  public int init_id;  // 行動ユニットID (プレイヤー側なら本人ユニットIDを設定)
  public int tgt_id;   // 対象ユニットID (プレイヤー側なら敵ユニットIDを設定)
  public int bf;
  public int weather;
  public int bt;
  public int[] pu_id;    // 自分側URP
  public int[] eu_id; // 敵側URP
  public byte fmt;
  public int[] pu_js; // 使用した覚醒時秘伝忍法の秘伝忍法番号
  public int[] pu_jsc; // 使用した覚醒時秘伝忍法のCTR値
  public List<ShrineUnitData.NetworkData_Mini> du_m; // 編成されているユニットのHP

  /// <summary>
  /// The default request sends zero ids and five-slot zero arrays, and leaves du_m null.
  /// </summary>
  public NetworkSendData_GetShrineBattleResultData() {
    init_id = 0;
    tgt_id = 0;
    bf = 0;
    weather = 0;
    bt = 0;
    pu_id   = new int[5]{ 0, 0, 0, 0, 0 };
    eu_id   = new int[5]{ 0, 0, 0, 0, 0 };
    fmt = 0;
    pu_js = new int[5] { 0, 0, 0, 0, 0 };
    pu_jsc = new int[5] { 0, 0, 0, 0, 0 };
	  du_m = null;
  }

  public NetworkSendData_GetShrineBattleResultData(Battle battle)
  {
    // When the player is active, the player's unit is init_id and the enemy's is tgt_id; otherwise
    // the two are swapped, so init_id always names the acting unit.
    if (battle.activeIsPlayer)
    {
      init_id = battle.playerUnit.shrineUnitData.id;
      tgt_id = battle.enemyUnit.shrineUnitData.id;
    }
    else
    {
      init_id = battle.enemyUnit.shrineUnitData.id;
      tgt_id = battle.playerUnit.shrineUnitData.id;
    }
    bf = battle.bf;
    weather = battle.wt;
    bt = battle.bt;
    // URPは行動側が先に入るようにする
    pu_id = battle.pu_id;
    eu_id = battle.eu_id;
    fmt = battle.fmt;
    pu_js = battle.pu_js;
    pu_jsc = battle.pu_jsc;
    // バトルデータにはプレイヤーとAIで被らないようユニットIDを再計算して送信しているが、
    // HPを更新するときはユニットIDからインデックスを逆算して更新する破目になるので、
    // 編成ユニットデータにはIDを再計算していない、ShrineBattleUnit自体在るリストのデータを参照するようにした
    du_m = new List<ShrineUnitData.NetworkData_Mini>();
    // du_m holds only the active side's units: player units when the player acts, enemy units
    // otherwise. A new list is built on each construction, in ShrineBattle list order.
    if (battle.activeIsPlayer)
    {
      foreach (var unit in ShrineBattle.Instance.listPlayerShrineUnits)
      {
        du_m.Add(new ShrineUnitData.NetworkData_Mini(unit.shrineUnitData));
      }
    }
    else
    {
      foreach (var unit in ShrineBattle.Instance.listEnemyShrineUnits)
      {
        du_m.Add(new ShrineUnitData.NetworkData_Mini(unit.shrineUnitData));
      }
    }
  }

  public override E_PROTOCOL GetProtocol() { return E_PROTOCOL.E_PROTOCOL_GETSHRINEBATTLERESULTDATA; }
}

public class NetworkRecieveData_GetShrineBattleResultData : NetworkRecieveData{
  public GameData.NetworkData gd;  // 小判, etc
  public int[] pu_st_hp;               // 自分側HP開始時
  public int[] eu_st_hp;            // 敵側HP開始時
  public int[] pu_ed_hp;               // 自分側HP終了時
  public int[] eu_ed_hp;            // 敵側HP終了時
  public ReportData.NetworkData rep;
  public DropListData[] dl; // NOTE: 忍堂Npcが獲得する素材+panda
  public ShrineUnitData.NetworkData[] du; // NOTE: 編成ユニット
  public int[] sid; // NOTE: 選ばれたMap(3つ)(これだけ必要かは不明)

  /// <summary>
  /// Both constructors start the four HP arrays as five zeros, so they can be indexed before the
  /// response fills them; dl is not assigned and stays at the default null.
  /// </summary>
  public NetworkRecieveData_GetShrineBattleResultData() {
    gd = null;
    pu_st_hp = new int[5] { 0, 0, 0, 0, 0 };
    eu_st_hp = new int[5] { 0, 0, 0, 0, 0 };
    pu_ed_hp = new int[5] { 0, 0, 0, 0, 0 };
    eu_ed_hp = new int[5] { 0, 0, 0, 0, 0 };
    rep = null;
    du = null;
    sid = null;
  }

  public NetworkRecieveData_GetShrineBattleResultData( NetworkRecieveData recieveBase ) : base( recieveBase ) {
    gd = null;
    pu_st_hp = new int[5] { 0, 0, 0, 0, 0 };
    eu_st_hp = new int[5] { 0, 0, 0, 0, 0 };
    pu_ed_hp = new int[5] { 0, 0, 0, 0, 0 };
    eu_ed_hp = new int[5] { 0, 0, 0, 0, 0 };
    rep = null;
    du = null;
    sid = null;
  }
}
