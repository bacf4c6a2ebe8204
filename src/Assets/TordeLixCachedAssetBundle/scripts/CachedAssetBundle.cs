/*
 * Loads an asset bundle by name, either through CachedData's cache (download the bytes, then build
 * the bundle from them) or, when that cache is disabled, through VALVOLOR. Read is an enumerator
 * that the caller steps frame by frame. It leaves progress between 0 and 1, and puts the result in
 * assetBundle or the message in error. Two static fields are shared by every instance: one caps
 * reads that are not download-only at two at a time, and the other lets only one
 * LoadFromMemoryAsync run at once. Names pass through GetHashedPath before any request.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class CachedAssetBundle
{
    /// <summary>
    /// Shared by all instances: counts the reads that are not download-only and currently hold one
    /// of the two slots.
    /// </summary>
    private static int nReadInsideExecNum = 0;

    /// <summary>
    /// Set while a LoadFromMemoryAsync is running, so other instances wait before building their
    /// own bundle.
    /// </summary>
    private static bool isCreateFromMemoryExec = false;

    private CachedData cachedData;

    public const string File_Datas      = "data/datas";                 // 各実データ．データ比較は別。
    public const string File_Scripts    = "data/scripts";               // 各スクリプト．データ比較は別。
    public const string File_TimeStamps = "timestamps";

    public AssetBundle assetBundle;
	public string error;

    public bool isUseCache = true;

    public object userData; // ユーザーが管理用に使う引数
	public float progress;

    public CachedAssetBundle()
    {
        cachedData = new CachedData();
    }
    public CachedAssetBundle(MonoBehaviour e)
    {
        cachedData = new CachedData(e);
    }


    public bool isSuccess
    {
        get { return this.error == null; }
    }

    public CachedData.Status status
    {
        get { return cachedData.status; }
    }

    public bool isProcessing
    {
        get { return ((this.status != CachedData.Status.None) && (this.status != CachedData.Status.ReadEnd)); }
    }

    /// <summary>
    /// Clears cachedData's state and progress; assetBundle and error keep their values until the
    /// next Read.
    /// </summary>
    public void Reset()
    {
        cachedData.Reset();
        progress = 0.0f;
    }

	// CachedAssetBundle版 バイナリの読み込みを行う
	//＊データが無い場合、更新がある場合はロードを行う
	public IEnumerator Read(string name, VALVOLOR.Priority priority = VALVOLOR.Priority.Normal, bool downloadOnly = false)
    {
		progress = 0.0f;

		string url = this.GetResourceURL(name);
		assetBundle = null;
		error = null;
		this.cachedData.isUseCache = this.isUseCache;
		if(CachedData.isEnableCache() == true)
		{
			// ダウンロード率, 作成率
			float fProgressDownloadRate = 0.9f;
			float fProgressCreateRate = 0.1f;
			if (downloadOnly == true)
			{
				fProgressDownloadRate = 1f;
				fProgressCreateRate = 0f;
			}
			else
			{
				// Download-only reads skip this wait and never touch the counter.
				while (nReadInsideExecNum >= 2)	//キャッシュ作成(web通信)の同時処理数は2つまで
				{
					yield return null;
				}
				nReadInsideExecNum++;
			}

			IEnumerator read = cachedData.__ReadInside(name, url, priority, downloadOnly);
			while (read.MoveNext())
			{
				progress = cachedData.progress * fProgressDownloadRate;
				yield return null;
			}
			progress = fProgressDownloadRate;

			if (cachedData.isSuccess == true)
			{
				if (downloadOnly == false)
				{
					int retryCount = 0;
					int retryMax = 10;
					// Up to ten attempts to build from the same bytes, with a frame between failed
					// attempts. If every attempt returns null, assetBundle stays null and error is
					// not set.
					while (retryCount < retryMax)
					{
						if (cachedData.bytes == null)
						{
							assetBundle = null;
							break;
						}

						// Waits for any other instance's memory load to finish, then takes the
						// flag before starting its own.
						while (isCreateFromMemoryExec == true)
						{
							yield return null;
						}

						isCreateFromMemoryExec = true;

						AssetBundleCreateRequest abcr = AssetBundle.LoadFromMemoryAsync(cachedData.bytes);
						while (abcr.isDone == false)
						{
							progress = fProgressDownloadRate + abcr.progress * fProgressCreateRate;
							yield return null;
						}

						progress = 1f;

						isCreateFromMemoryExec = false;

						// バイナリからアセットを作成
						assetBundle = abcr.assetBundle;
						if (assetBundle != null)
						{
							break;
						}
						yield return null;
						retryCount++;
					}
					// Drops the downloaded bytes once the build attempts are over, whatever their
					// outcome.
					cachedData.bytes = null;
				}
			}
			else
			{
				error = cachedData.error;
				Debug.LogWarning(string.Format("CachedAssetBundle '{0}' Error = {1}", name, cachedData.error));
			}

			if (downloadOnly == false)
			{
				nReadInsideExecNum--;
			}
		}
        else if (downloadOnly == false)
        {
            // Reached only when the cache is disabled and the read is not download-only; a
            // download-only read with the cache off fetches nothing and just ends at progress 1.
            url = CachedData.GetResourceURL(url);

			while (nReadInsideExecNum >= 2)
			{
				yield return null;
			}
			nReadInsideExecNum++;

			VALVOLOR www;

            if (isUseCache == true)
            {
                www = VALVOLOR.LoadFromCacheOrDownload( url , priority );
            }
            else
            {
                www = new VALVOLOR( url, priority );
            }
            www.SetNetFileName(name);

            IEnumerator wwwEnumerator = www.WaitEnd();
            while (wwwEnumerator.MoveNext())
            {
                progress = www.progress;
                yield return null;
            }

            progress = 1f;

			if (www.error != null)
			{
				error = www.error;
				Debug.LogWarning("CachedAssetBundle Error = " + www.error);
			}
			else
			{
                assetBundle = www.assetBundle;
			}

			if (www != null)
			{
				www.Dispose();
			}

			nReadInsideExecNum--;
		}

        // ダウンロードのみの場合は0.9ではなく、1。
        progress = 1f;
    }

    /// <summary>
    /// Result is the platform folder, '/', the hashed name, then '.unity3d'.
    /// </summary>
    private string GetResourceURL(string name)
    {
        // リソース名をハッシュ化したものに変える.
        name = GetHashedPath(name);

        // 環境に合わせてプラットフォーム文字列を取得して名前に付加.
        // 拡張子は付ける必要がある.
        return(CachedData.GetPlatformFolder(null)+"/"+name+".unity3d");
    }

    // リソース名をハッシュ化した文字列を作る.
    public static string GetHashedPath(string path)
    {
        // 拡張子を分ける.
        int nPoint = path.LastIndexOf('.');
        // Everything from the last '.' counts as the extension: 'a/b.png' hashes 'a/b' and
        // reattaches '.png'.
        string szExtension = null;
        if (nPoint >= 0)
        {
            szExtension = path.Substring( nPoint );
            path        = path.Substring( 0 , nPoint );
        }

        string[] aszSliter = path.Split( '/' );
        if (aszSliter == null )
        {
            return path;
        }
        for ( int i = 0 ; i < aszSliter.Length ; ++i )
        {
            // Each '/'-separated segment becomes seven characters, so a two-segment path gives two
            // seven-character segments joined by '/'.
            aszSliter[i] = HashID2String(HashedName2ID(aszSliter[i]));
        }

        // 全体のフォルダ/ファイル名のIDを元のアルファベット文字列に加え
        // それをID化して末尾につける.
        if (szExtension!=null)
        {
            // DataIDs.Name2ID of the whole extensionless path is appended to the last segment as
            // eight lowercase hex digits, with no separator, before the extension.
            return ( string.Join( "/" , aszSliter )
            +       DataIDs.Name2ID(path).ToString("x8")
            +       szExtension );
        }
        else
        {
            return ( string.Join( "/" , aszSliter )
            +       DataIDs.Name2ID(path).ToString("x8") );
        }
    }

    /// <summary>
    /// Cuts seven indices out of the bits of uID. n1 and n2 are four bits wide (0 to 15) and the
    /// rest are five bits wide (0 to 31), so every index falls inside the 32-character
    /// szEncodeString. The characters come out in the fixed order n4 n6 n2 n5 n7 n1 n3.
    /// </summary>
    public static string HashID2String( uint uID )
    {
        uint n1 = ((uID >> 28) & 0x8) | ((uID >> 18) & 0x7);    // 0
        uint n2 = ((uID >> 27) & 0x8) | ((uID >> 15) & 0x7);    // 1
        uint n3 = ((uID >> 25) & 0x18)| ((uID >> 12) & 0x7);    // 2
        uint n4 = ((uID >> 23) & 0x18)| ((uID >> 9 ) & 0x7);    // 3
        uint n5 = ((uID >> 21) & 0x18)| ((uID >> 6 ) & 0x7);    // 4
        uint n6 = ((uID >> 19) & 0x18)| ((uID >> 3 ) & 0x7);    // 5
        uint n7 = ((uID >> 17) & 0x18)| ((uID >> 0 ) & 0x7);    // 6

        return (szEncodeString[(int)n4].ToString()
        +       szEncodeString[(int)n6].ToString()
        +       szEncodeString[(int)n2].ToString()
        +       szEncodeString[(int)n5].ToString()
        +       szEncodeString[(int)n7].ToString()
        +       szEncodeString[(int)n1].ToString()
        +       szEncodeString[(int)n3].ToString());
    }

    private const string szEncodeString = "0qr76lmc3pb5dxvt2fghyeazjksw4u8n";

    /// <summary>
    /// Case-insensitive, because the name is uppercased first, and a backslash counts as a slash.
    /// Each character multiplies the running value by one constant and adds itself times another;
    /// uint arithmetic wraps modulo 2^32.
    /// </summary>
    private static uint HashedName2ID(string name)
    {
        string szCapital = name.ToUpper();
        uint ret      = 0x1948E7A5;
        for (int i = 0, n = szCapital.Length; i < n;i++)
        {
            char c = szCapital[i];
            ret *= 414941u;
            if(c=='\\')
            {
                c='/';
            }
            ret += (uint)c * 5529875u;
        }
        
        return ret;
    }
}
