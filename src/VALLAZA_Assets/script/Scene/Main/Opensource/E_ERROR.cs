// サーバーの errorCode (NetworkRecieveData.errorCode / AsyncProcess.m_nErrorCode)。0 は成功
public enum E_ERROR : int {
    NONE = 0,

    // 通信側 (AsyncProcess_Network が付ける)
    NETWORK_ERROR = 1,          // 接続できない / タイムアウト
    RESPONSE_ERROR = 2,         // 応答が解読できない

    // 共通
    SYSTEM_ERROR = 100,
    DATA_NOT_FOUND = 101,
    INVALID_DATA = 102,
    BATTLE_REPLAY_DATA_NOT_FOUND = 110,

    // 主命一覧なし (GetAvailableRequests)
    REQUEST_NOT_AVAILABLE = 204,

    // フォロー
    OWNFOLLOWMAXED = 301,
    TARGETFOLLOWERMAXED = 302,

    // 合戦
    WAR_NOT_IN_SESSION = 1001,
    WAR_PLAYER_ALREADY_IN_SIDE = 1002,
    WAR_PLAYER_ALREADY_IN_LANE = 1003,

    // 相撲
    WRESTLE_UPDATING = 1101,
    WRESTLE_NO_MORE_REGISTRATION = 1102,
    WRESTLE_NOT_REGISTERED = 1103,
}
