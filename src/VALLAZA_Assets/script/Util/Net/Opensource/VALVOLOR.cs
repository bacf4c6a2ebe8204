/*
 * Wraps Unity's WWW requests in a coroutine that limits how many run at once for each priority,
 * using static counters shared by every instance. A caller builds an instance (cache mode through
 * LoadFromCacheOrDownload), sets the cache file name if needed, yields WaitEnd, then reads the
 * result properties and calls Dispose. The cache path serializes downloads of the same URL through
 * a shared list and retries on errors or stalls. The standard path sends a GET, or a POST when a
 * form is given, and keeps the server's cookie in the shared request headers for later requests.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class VALVOLOR {
    // アクセスカウンター==Serverへのアクセス数===

    private static int[] m_nAccessCounter = new int[(int) Priority.Num];
    
    /// <summary>
    /// Counts requests per priority that have entered WaitEnd and not yet finished, including ones
    /// already running, because it is only decremented at the very end of WaitEnd.
    /// </summary>
    private static int[] m_nAccessWaitCounter = new int[(int) Priority.Num];
    
    // 優先度最大値
    
    private static int[] m_nAccessMax = new int[(int) Priority.Num];
    
    // 初期化
    
    private static bool m_isInitOnce = false;


    // 優先度
    
    public enum Priority : int {
        
        Low = 0,
        
        Normal = 1,
        
        High = 2,
        
        Num = 3
        
    }
    
    // URL
    
    private string m_szURL = null;
    
    private Priority m_ePriority = Priority.Normal;

    /// <summary>
    /// Shared by all instances: downloadingURLs holds cached URLs in flight so a second load of the
    /// same URL waits, and errorURLs holds URLs that used up their retries so later loads of them
    /// get no retries.
    /// </summary>
    private static	List<string> downloadingURLs = new List<string>();
	private static	List<string> errorURLs = new List<string>();



    // Worldワイドでアセットキャッシュの管理
    
    private WWW m_cWWW = null;
    
    private WWWForm m_cWWWForm = null;
    
    // CacheからDLかのフラグ
    
    private bool m_isLoadFromCacheOrDownload = false;
    
    // time out flag
    
    private bool m_isTimeout = false;
    
    // Set up file name
    
    private string m_szNetFimeName = null;
    
    ///
    /// 構築
    ///
    
    public VALVOLOR(Priority priority = Priority.Normal) {
        
        // Only the first instance ever built sets the static limits; later calls leave the shared
        // counters untouched.
        Format();
        m_ePriority = priority;
        
    }
    
    ///
    /// 構築
    ///@param[in]  url     URL
    ///
    
    public VALVOLOR(string url, Priority priority = Priority.Normal) {
        
        Format();
        
        m_szURL = url;
        m_ePriority = priority;
        
    }
    
    ///
    /// 構築
    ///@param[in]  url     URL
    ///@param[in]  form    WWWForm
    ///
    
    public VALVOLOR(string url, WWWForm form, Priority priority = Priority.Normal) {
        
        Format();
        
        m_szURL = url;
        m_cWWWForm = form;
        m_ePriority = priority;
        
    }

    /// アセットバンドル
    
    public AssetBundle assetBundle {
        
        get {
            return m_cWWW.assetBundle; 
        }
        
    }
    
    /// オーディオクリップ
    
    public AudioClip audioClip {
        
        get {
            return m_cWWW.GetAudioClip();
        }
        
	}

	/// データ

	public byte[] bytes
	{
		get
		{
			try
			{
				// Exceptions from reading the response are logged and turned into a null result.
				return m_cWWW.bytes;
			}
			catch (System.Exception e)
			{
				Debug.LogError("VALVOLOR.bytes Exception:" + e.ToString());
				return null;
			}
		}
	}
    
    /// エラー
    
    public string error {
        
        get {
            // After a stall timeout this reports "Timeout" even when the underlying request has no
            // error of its own.
            return (m_isTimeout == true)? "Timeout" : m_cWWW.error;
        }

    }
    
    /// 終了
    
    public bool isDone {

        get {
            // Stays false until WaitEnd has created the request, and a timeout counts as finished.
            return (m_cWWW != null)? ((m_isTimeout == true)? true : m_cWWW.isDone) : false;
        }
        
    }
    
    /// 進捗
    
    public float progress {
                
        get {
            
            return (m_cWWW != null)? m_cWWW.progress : 0.0f;
            
        }
        
        
    }
    
    /// 容量
    
    public int size {
                
        get {
            
            return m_cWWW.bytesDownloaded;
            
        }
        
    }
    
    /// テキスト
    
    public string text {
                
        get {
            
            return m_cWWW.text;
            
        }
        
    }
    
    /// テクスチャ2D
    
    public Texture2D texture {
        
        get {
            return m_cWWW.texture;
        }
        
    }
    
    /// テクスチャ2D
    
    public Texture2D textureNonReadable {
        
        get {
            return m_cWWW.textureNonReadable;
        }
        
    }
    
    /// アップロード進捗
    
    public float uploadProgress {
                
        get {
            
            return m_cWWW.uploadProgress;
            
        }
        
        
    }
    
    /// URL
    
    public string url {
        
        get {
            return m_szURL; 
        }
        
    }
    
    // キャッシュ経由でDL
    
    public static VALVOLOR LoadFromCacheOrDownload(string url, Priority priority = Priority.Normal) {
        
        // Same as the URL constructor, but the flag sends WaitEnd down the cached, retrying path.
        return(new VALVOLOR(url, priority) { m_isLoadFromCacheOrDownload = true });
        
    }
    
    // フォーマット

    private void Format() {


		if (!m_isInitOnce) {

			m_nAccessCounter.Fill(0);

			m_nAccessWaitCounter.Fill(0);

			m_nAccessMax.Fill(1);
            // With these limits, up to 20 Low requests may run together, but only 2 Normal and 2
            // High.
            m_nAccessMax[(int)Priority.Low] = 20; // サーバへの同時アクセスを回避する為20に増やす。
            m_nAccessMax[(int)Priority.Normal] = 2;
			m_nAccessMax[(int)Priority.High] = 2;
            m_isInitOnce = true;
        }
        
    }
    
    // 読み込み待ち
    
    public IEnumerator WaitEnd() {
        
        m_isTimeout = false;
        
        // 優先度に応じて並列ロード制限数が変わる（高優先度＞＞＞低優先度）

        m_nAccessWaitCounter[(int) m_ePriority]++;

			// A request waits while its own priority is full or while any higher priority has a
			// pending or running request. For example, a Low request keeps yielding while one High
			// request is in flight, even if fewer than 20 Low requests are active.
			bool isWait;

			do {

				isWait = false;
				
				if( m_nAccessCounter[(int) m_ePriority]>=m_nAccessMax[(int) m_ePriority] ) {
					
					isWait = true;

				} else {
				
					// 自分より高い優先度のアクセスを待機しているか
				
					for (int i=(int) (m_ePriority) + 1; i<(int)Priority.Num; ++i) {

						if (m_nAccessWaitCounter[i] > 0) {

							isWait = true;
							break;

						}
                    
					}

				}
                
				if (isWait == true) {
					
					yield return null;
					
				}
                
			} while (isWait == true);

        
        // アクセスカウンター更新
        
        m_nAccessCounter[(int) m_ePriority]++;
        
        // キャッシュ経由の読み込み
        
        if (m_isLoadFromCacheOrDownload == true) {

			// The timestamp recorded for this file name is passed as the cache version, so a
			// changed timestamp makes Unity fetch a new copy; it stays 0 when no timestamp table
			// is present.
			CachedData cacheTimeVersion = new CachedData ();

			uint fileID = DataIDs.Name2ID (m_szNetFimeName);
			int fileTimeStamp = 0;

			if (cacheTimeVersion != null && cacheTimeVersion.netTimeStamp != null) {
				fileTimeStamp = (int)cacheTimeVersion.netTimeStamp.GetTime (fileID);

			}

			// Every failed attempt decrements this counter, so a fresh URL gets 31 attempts, one
			// second apart, before it is added to errorURLs. A URL already in that list gets a
			// single attempt plus a one-second pause.
			int nRetry = 30; // 30 + count = 約60秒リトライ ゲーム中はフリーズになるので、無限ではない方がゲームの操作は快適になる
			bool bErrorContains = false;

			if( errorURLs.Contains( m_szURL ) ) {
				nRetry=0;
				bErrorContains=true;
			}

            while( true ) { 
				
				// Polls once per second until no other instance is downloading the same URL.
				while( downloadingURLs.Contains( m_szURL ) ) {

					yield return CationGameController.Instance.StartCoroutine(GameFuncs.WaitForSeconds(1));
				}


				downloadingURLs.Add( m_szURL );

				// メモリ解放
				if (m_cWWW != null)
					m_cWWW.Dispose();

				// キャッシング準備が終わるまで待機
				while (Caching.ready == false)
				{
					yield return null;
				}

				// WWW生成
				m_cWWW = WWW.LoadFromCacheOrDownload(m_szURL, fileTimeStamp);
				
				// 終了待ち
				
				float fTimeStart = Time.time;
				
				float progressPrev = 0.0f;
				
				while (m_cWWW.isDone == false) {
					
					// The clock restarts whenever progress moves forward, so the 30 seconds
					// measure a stall, not the total download time.
					if ((progressPrev + 0.0001f) < m_cWWW.progress) {
						progressPrev = m_cWWW.progress;
						fTimeStart = Time.time;
					}
					
					// タイムアウト
					
					if (Time.time > (fTimeStart + 30.0f)) {


						m_isTimeout = true;
						break;
					}
					
					yield return null;

				}
				
				// The URL is released before the error checks, so waiting instances can continue
				// even when this one stops retrying.
				downloadingURLs.Remove( m_szURL );

				// dlエラーチェック
				if (m_cWWW.error != null) {

					nRetry--;
					
					if( nRetry<0 ) {
						if( bErrorContains ) {
							yield return CationGameController.Instance.StartCoroutine(GameFuncs.WaitForSeconds(1));
						} else {
							errorURLs.Add( m_szURL );
						}
						break;
					
					}

				} else {

					// タイムアウトで再起動

					if (m_isTimeout == true) {

						// A stall with no error is retried after the one-second pause. If retries
						// run out, m_isTimeout stays true, so error returns "Timeout".
						nRetry--;
						if (nRetry < 0) {
							break;
						}

						m_isTimeout = false;

					} else {
						break;
					}

				}

				yield return CationGameController.Instance.StartCoroutine(GameFuncs.WaitForSeconds(1));

            } // retry
			
        // 標準通信
            
        } else {
            
            // URLから
            
            if (m_szURL != null) {
                
                // メモリ解放
                
                if (m_cWWW != null)
                    m_cWWW.Dispose();

				Dictionary<string, string> _headers;

				// A POST copies the stored cookie into the form's own headers, while a GET sends
				// the shared request headers as they are.
				if (m_cWWWForm != null) {
					_headers = m_cWWWForm.headers;
					if (NetConf.Instance.requestHeaders.ContainsKey ("Cookie")) {
						_headers ["Cookie"] = NetConf.Instance.requestHeaders ["Cookie"];
					}
				} else {
					_headers = NetConf.Instance.requestHeaders;
				}

				// WWW生成（POST or GET）
				if(m_cWWWForm!=null)
					m_cWWW = new WWW(m_szURL,m_cWWWForm.data, _headers);
				else
					m_cWWW = new WWW(m_szURL,null, NetConf.Instance.requestHeaders);

                // 終了待ち

                float fTimeStart = Time.time;

				float progressPrev = 0.0f;
                
                while (m_cWWW.isDone == false) {
                    
					if ((progressPrev + 0.0001f) < m_cWWW.progress) {
						progressPrev = m_cWWW.progress;
                        fTimeStart = Time.time;
                    }
                    
                    // タイムアウト
                    
					if (Time.time > fTimeStart + 15f) {
						m_isTimeout = true;
                        break;
                    }
                    
                    yield return null;
                    
                }
				try
				{
					// エラーログ出力
					if (m_cWWW.error != null)
					{
						Debug.LogWarning("WWW:Error:" + m_cWWW.error + "\nURL:" + m_szURL + "\nDetail=" + m_cWWW.responseHeaders);

					}

					// Keeps only the text before the first semicolon, so "sid=abc; Path=/" is
					// stored as "sid=abc" and sent as the Cookie header on later requests. A
					// NullReferenceException inside this block is caught and ignored.
					if (m_cWWW.responseHeaders.ContainsKey("SET-COOKIE"))
					{
						string[] cookies = (m_cWWW.responseHeaders["SET-COOKIE"]).Split(';');
						
						NetConf.Instance.requestHeaders["Cookie"] = cookies[0];
					}
				}
				catch (System.NullReferenceException)
				{
					
				}
            }
            
        }

        // アクセスカウンター更新

        m_nAccessWaitCounter[(int) m_ePriority]--;
        
        // Releasing both counters frees a slot at this priority and lets lower-priority waiters
        // move on once no higher-priority request remains.
        m_nAccessCounter[(int) m_ePriority]--;
        
    }
    
    // ネットキャッシュファイルネームの設定
    
    public void SetNetFileName(string name) {
	    
        // For cached loads, this name must be set before WaitEnd, because it selects the timestamp
        // used as the cache version.
        m_szNetFimeName = name;
        
    }
    
    // メモリ解放
    
    public void Dispose() {
      
        // Setting the field back to null makes isDone report false and progress report 0 until
        // WaitEnd runs again.
        if (m_cWWW != null) {
            m_cWWW.Dispose();
            m_cWWW = null;
        }
        
    }
    
}
