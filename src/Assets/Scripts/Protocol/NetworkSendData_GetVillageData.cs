/// <summary>
/// Defines a plain avatar record of three ints, a request that sends the player uid given to its
/// constructor under the village-data protocol, and the response. Both response constructors reset
/// the arrays and records to null, the ints to zero and str_now to an empty string; the copy
/// constructor first copies the base record. The fields name and kbp are not assigned by either
/// constructor, so they start at the default null until the response fills them.
/// </summary>
public class VillageAvatar{
    public int id; // NOTE: 人か装束の番号。0-2なら人。番号-1で装束リストを参照
    public int tp; // NOTE: 人型((1,2,3))か装束(0)か
    public int nm; // NOTE: 回避レベル
}

public class NetworkSendData_GetVillageData : NetworkSendData{
  public string uid;    
    
  public NetworkSendData_GetVillageData(string playerUID) {
    uid = playerUID;
  }
  
  public override E_PROTOCOL GetProtocol() { return E_PROTOCOL.E_PROTOCOL_GETVILLAGEDATA; }
}

public class NetworkReceiveData_GetVillageData : NetworkRecieveData{
  public VillageAvatar[] va;   // NOTE: アバター情報
  public int[] bg;   // NOTE: 拠点画像のIDリスト
  public int bid;    // NOTE: 現在のメインビルドのID(画像リストBgのインデックスを指す)
  public int lv;     // NOTE: 拠点レベル
  public int[] bl;   // NOTE: 必要素材のリスト
  public VillageBuildingData.ReceiveData[] bd;   // NOTE: 建築物の詳細情報。拠点本体のみ特別扱い、こっちの情報時間制限なしのみを扱う
  public int[] bnu;    // NOTE: 配置しているユニークIDのリスト（まだ設置していない部分は０）
  public int cl;    
  public string str_now; // NOTE:溜まった素材日時相まで
  public short[] tlr; // 装飾品所持円リスト
  public int islv;
  public string name;
	public int[] kbp;
	public int prlv;
    
  public NetworkReceiveData_GetVillageData() {
    va = null;
    bg = null;
    bid = 0;
    lv = 0;
    bl = null;
    bd = null;
    bnu = null;
    cl = 0;
    str_now = string.Empty;
    tlr = null;
    islv = 0;
		prlv = 0;
  }

  public NetworkReceiveData_GetVillageData( NetworkRecieveData recieveBase ) : base( recieveBase ) {
    va      = null;
    bg      = null;
    bid     = 0;
    lv      = 0;
    bl      = null;
    bd      = null;
    bnu     = null;
    cl = 0;
    str_now = string.Empty;
    tlr = null;
    islv = 0;
		prlv = 0;
  }
}
