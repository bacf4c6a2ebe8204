/*
 * Holds the extra per-ranking values for this ranking and fills them from a received record.
 * RecieveData casts the incoming base record to the nested NetworkData, copies its numbers, turns
 * the byte flag into a bool and parses the two date strings, then returns the same instance.
 */
using System;

/// <summary>
/// 百鬼夜行勝利数(WAR戦績)ランキング汎用パラメータ
/// </summary>
public class WarGenericParam : SavedBaseData
{
  public int points;          // ポイント
  public int side;            // 陣営ID
  public int rank;            // 段位
  public bool isSevenGun;     // 7門Flag
  public int phase;           // 進行フェイズ
  public DateTime startDate;  // 開始日時
  public DateTime endDate;    // 終了日時
  public int daimyoLeft;      // 左大名家
  public int daimyoRight;     // 右大名家

  public WarGenericParam(){}

  public override SavedBaseData RecieveData( NetworkData_Base _data )
  {
    NetworkData nd = _data as NetworkData;
    points = nd.pt;
    side = nd.side;
    rank = nd.rnk;
    // Any nonzero byte counts as set, so 1 and 2 both give true and only 0 gives false.
    isSevenGun = nd.gun == 0 ? false : true;
    phase = nd.ph;
    // A null or empty string skips parsing, so the date keeps its earlier value, which is
    // DateTime.MinValue on a new instance; text in any other layout makes ParseExact throw
    // FormatException.
    if( !string.IsNullOrEmpty(nd.st ) ){
      startDate = DateTime.ParseExact( nd.st, "yyyy/MM/dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture );
    }
    if( !string.IsNullOrEmpty(nd.ed ) ){
      endDate = DateTime.ParseExact( nd.ed, "yyyy/MM/dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture );
    }
    daimyoLeft = nd.dm_lf;
    daimyoRight = nd.dm_rg;
    return this;
  }

  public class NetworkData : NetworkData_Base
  {
    public int pt;          // ポイント
    public int side;        // 陣営ID
    public int rnk;         // 段位
    public byte gun;        // 7門Flag
    public int ph;          // 進行フェイズ
    public string st;       // 開始日時
    public string ed;       // 終了日時
    public int dm_lf;       // 左大名家
    public int dm_rg;       // 右大名家

    public NetworkData()
    {
      pt = 0;
      side = 0;
      rnk = 0;
      gun = 0;
      ph = 0;
      st = string.Empty;
      ed = string.Empty;
      dm_lf = 0;
      dm_rg = 0;
    }
  }
}
