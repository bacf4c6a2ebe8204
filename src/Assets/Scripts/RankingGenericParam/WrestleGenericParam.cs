/*
 * Holds the extra per-ranking values for this ranking, filled from the nested NetworkData record.
 * RecieveData copies the grade, the reached point value and the head count, and parses the start
 * and end strings with a fixed invariant-culture layout. It returns the same instance.
 */
using System;

/// <summary>
/// 右筆頭戦到達ランキング汎用パラメータ
/// </summary>
public class WrestleGenericParam : SavedBaseData
{
  public int grade;                //* 右筆頭戦ランク
  public int maxBattlePoint;            //* 到達ポイント
  public DateTime startDate;           //* 開始日時
  public DateTime endDate;             //* 終了日時
  public int totalCount;               //* 総人数

  public WrestleGenericParam(){}

  public override SavedBaseData RecieveData( NetworkData_Base _data )
  {
    NetworkData nd = _data as NetworkData;
    grade = nd.grade;
    maxBattlePoint = nd.mbp;
    // Null or empty text leaves the date unchanged; text not matching the layout throws
    // FormatException.
    if( !string.IsNullOrEmpty(nd.st ) ){
      startDate = DateTime.ParseExact( nd.st, "yyyy/MM/dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture );
    }
    if( !string.IsNullOrEmpty(nd.ed ) ){
      endDate = DateTime.ParseExact( nd.ed, "yyyy/MM/dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture );
    }
    totalCount = nd.cnt;
    return this;
  }


  public class NetworkData : NetworkData_Base
  {
    public int grade;                //* 右筆頭戦ランク
    public int mbp;            //* 最大获得BP
    public string st;           //* 開始日
    public string ed;             //* 終了日
    public int cnt;               //* 総人数

    /// <summary>
    /// Empty date strings by default make RecieveData skip both date parses.
    /// </summary>
    public NetworkData(){
      grade = 0;
      mbp = 0;
      st = string.Empty;
      ed = string.Empty;
      cnt = 0;
    }
  }

}
