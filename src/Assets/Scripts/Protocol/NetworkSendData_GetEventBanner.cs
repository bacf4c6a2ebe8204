/*
 * Defines the event-banner request and response, plus the banner entry type the response array
 * holds. The request has no payload. Each entry carries its own enums, and its end time is kept as
 * text until GetEndTime parses it.
 */
using System;

public class NetworkSendData_GetEventBanner : NetworkSendData{
  public NetworkSendData_GetEventBanner() {}
  public override E_PROTOCOL GetProtocol() { return E_PROTOCOL.E_PROTOCOL_GET_EVENT_BANNER; }
}

public class EventBannerEventData {
  public int nID;
  public int nEventKind;
  public int nEventID;
  public int nAddInfoParam;
  /// <summary>
  /// Starts at -1 rather than 0, so an entry whose image id was never set reads -1.
  /// </summary>
  public int nBannerImageID = -1;
  public int nEndDateFlag;
  public string tmEnd = string.Empty;
 
  /// <summary>
  /// Returns false without touching dateTime when tmEnd is empty, which is its initial value.
  /// Otherwise it writes the parsed time into dateTime and returns true.
  /// </summary>
  public bool GetEndTime(ref System.DateTime dateTime ) {
    if( tmEnd.Length > 0 ){
      dateTime = GameFuncs.DateTimeParse( tmEnd );
      return true;
    }else{
      return false;
    }
  }

  public enum eEndTimeKind{
    eEndTimeKind_NONE      = 0,	// 使用しない
    eEndTimeKind_ALL,      	    // 固定日時
    eEndTimeKind_TIME_NONE, 	  // 指定なし
  };

  /// <summary>
  /// Each member is a single bit, so members can be or-ed together. The value 1 &lt;&lt; 3 is not
  /// assigned.
  /// </summary>
  public enum eEventAddInfoSearchKind{
    eEventAddInfoSearchKindINVALID   = 0,

    // 探索イベント用
    eEventAddInfoSearchKindRARE_KIND3  = 1 << 0,
    eEventAddInfoSearchKindRARE_KIND4  = 1 << 1,
    eEventAddInfoSearchKindRARE_KIND3A4 = 1 << 2,
  
    eEventAddInfoSearchKindPOWER_KIND15  = 1 << 4,
    eEventAddInfoSearchKindPOWER_KIND20  = 1 << 5,
    eEventAddInfoSearchKindPOWER_KIND30  = 1 << 6,
  };

  public enum eEventKind {
    eEventKind_NONE = 0,	
    eEventKind_DUNGEON = 1,	    // ダンジョンイベント
    eEventKind_SEARCH = 2,	    // 探索イベント
    eEventKind_WEB = 3,         // Web画面を開くイベント
    eEventKind_SHOP = 4,        // ショップ（課金・無課金）

    /// <summary>
    /// Takes the value 5, one past the last kind, and serves as a count.
    /// </summary>
    NUM_EVENTKIND,
  };
}

public class NetworkReceiveData_GetEventBanner : NetworkRecieveData{
  public EventBannerEventData[] eb;

  public NetworkReceiveData_GetEventBanner() {
    eb = null;
  }

  public NetworkReceiveData_GetEventBanner( NetworkRecieveData recieveBase ) : base( recieveBase ) {
    eb      = null;
  }
}
