/*
 * Reads data files either from a local cache or from the bundle server, one coroutine per
 * CachedData object, with status moving from None to ReadEnd. InitInstance must run first: it sets
 * the cache path and loads a packaged timestamp table and a saved network timestamp table, which
 * IsEnableLocalResource compares. A static list of name IDs stops two reads of the same name from
 * overlapping. Downloads are decrypted on a thread, written to the cache and passed through
 * RestoreData. UpdateTimeStampThread replaces the network table and deletes cache files whose time
 * changed.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System;
using System.Collections.Generic;

//	キャッシュの読み書きを並列処理化
public class CachedData
{
	//	ステータス
	public		enum	Status {
		None,
		WaitReading,
		ReadingCache,
		Downloading,
		ReadEnd,
	}

	/// <summary>
	/// Callers poll this value; Reset sets it back to None so the object can be reused.
	/// </summary>
	public		Status				status { get; private set; }
	public		byte[]				bytes;
	public		MonoBehaviour		executer;
	public		string				error;
	public		float				progress;

	public bool isUseCache = true;

	/// <summary>
	/// A failed read stores either the download error or Write, so success means the error string
	/// is null.
	/// </summary>
	public bool		isSuccess{ get{ return this.error == null; } }


	public CachedData()
	{
		executer		= null;
		status			= Status.None;
	}

	public CachedData(MonoBehaviour e)
	{
		executer		= e;
		status			= Status.None;
	}

	public DataTimeStamp	netTimeStamp { get { return CachedData.networkTimeStamp; } }

	//	アクセスを戻す：本体のRead()が終了しないとアクセスできない
	public void		Reset()
	{
		this.status			= Status.None;
		this.bytes			= null;
	}



	//	キャッシュ関連
	protected	static	DataTimeStamp			packageTimeStamp			= null;
	protected	static	DataTimeStamp			networkTimeStamp			= null;
	private	static	string					cacheBasePath				= "";
	/// <summary>
	/// Name IDs that have a read in progress; the list is shared by all instances.
	/// </summary>
	private	static	List<uint>				m_ReadingList				= new List<uint>();

	public static bool isEnableCache()
	{
		return ThreadedIO.isEnableLocalFile();
	}

	/// <summary>
	/// Each timestamp table is loaded only while its field is still null, so later calls keep the
	/// tables that are already loaded.
	/// </summary>
	public static void InitInstance()
	{
		if(CachedData.isEnableCache() == true){
			CachedData.cacheBasePath		= Application.persistentDataPath.ToDirectory();
		}
        if (CachedData.packageTimeStamp == null)
        {
            CachedData.packageTimeStamp = new DataTimeStamp();
            byte[] timestamps = null;
            // If the packaged table is missing, packageTimeStamp stays an empty DataTimeStamp.
            TextAsset bytesTS = Resources.Load(GetPackageTimeStampFile()) as TextAsset;
            if (bytesTS != null)
            {
                timestamps = bytesTS.bytes;
            }
            if (timestamps != null)
            {
                CachedData.packageTimeStamp.Init(timestamps);
            }
        }

        // Loads the saved timestamps file from the cache; a read failure is logged and leaves the
        // table empty.
        if (CachedData.networkTimeStamp == null && CachedData.isEnableCache() == true)
        {
            CachedData.networkTimeStamp = new DataTimeStamp();
            string szPath = CachedData.GetCachePath("timestamps");
            if (File.Exists(szPath))
            {
                try
                {
                    FileStream stream = File.Open(szPath, FileMode.Open);
                    byte[] data = new byte[(int)stream.Length];
                    stream.Read(data, 0, data.Length);
                    stream.Close();
                    CachedData.networkTimeStamp.Init(data);
                    Debug.Log("Local TimeStamps Loaded");
                }
                catch (System.Exception ex)
                {
                    Debug.LogError(string.Format("{0} Exception caught.", ex.ToString()));
                }
            }
        }
    }

    /// <summary>
    /// Without local cache, this clears Unity's own cache. In every case it starts a thread with no
    /// bytes; with local files enabled, that thread deletes all cache files and the saved
    /// timestamps.
    /// </summary>
    public static ThreadedProcess ClearCache()
    {
        if (CachedData.isEnableCache() == false)
        {
            Caching.ClearCache();
        }
        UpdateTimeStampThread updateTimeStampThread = new UpdateTimeStampThread();
        updateTimeStampThread.Start(System.Threading.ThreadPriority.Normal);
        return updateTimeStampThread;
    }

    public static ThreadedProcess UpdateTimeStamps(byte[] bytes)
    {
        UpdateTimeStampThread updateTimeStampThread = new UpdateTimeStampThread(bytes);
        updateTimeStampThread.Start(System.Threading.ThreadPriority.Normal);
        return updateTimeStampThread;
    }

    /// <summary>
    /// Builds the hashed name under the cache base path with a .dat extension. When the cache is
    /// off it returns null, and IsExistCache then gets false from File.Exists.
    /// </summary>
    public static string GetCachePath(string path)
    {
        if (CachedData.isEnableCache() == true)
        {
            path = CachedAssetBundle.GetHashedPath(path);
            if (ThreadedIO.isEnableLocalFile() == true)
            {
                return CachedData.cacheBasePath + path + ".dat";
            }
            else
            {
                return CachedData.cacheBasePath + path + ".unity3d";
            }
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Returns false only when the network time for the name is newer than the packaged time, and
    /// that test runs only if ProgressManager allows web overwrite or isForce is set. Without a
    /// network table it returns true. It reads packageTimeStamp first, so InitInstance must have
    /// run.
    /// </summary>
    public static bool IsEnableLocalResource(string name, bool isForce = false)
    {
        uint packageTime = CachedData.packageTimeStamp.GetTime(name);
        if (CachedData.networkTimeStamp == null)
        {
            return true;
        }
        if (ProgressManager.IsOverwriteWebData() || isForce == true)
        {
            uint netTime = CachedData.networkTimeStamp.GetTime(name);
            if (packageTime < netTime)
            {
                return false;
            }
        }
        return true;
    }

    public static bool IsExistCache(string name)
    {
        string path = CachedData.GetCachePath(name);
        return File.Exists(path);
    }

	/// <summary>
	/// The server path is the platform folder plus the hashed url, while the local cache path is
	/// still built from name.
	/// </summary>
	public IEnumerator Read(string name, string url, VALVOLOR.Priority priority = VALVOLOR.Priority.Normal, bool downloadOnly = false)
	{
		string	urlPath	= CachedData.GetPlatformFolder() + "/" + CachedAssetBundle.GetHashedPath(url);

        return this.__ReadInside(name, urlPath, priority, downloadOnly);
	}

	/// <summary>
	/// A null url falls back to name before the server base URL is put in front, which lets callers
	/// skip Read's hashing.
	/// </summary>
	public IEnumerator __ReadInside(string name, string url, VALVOLOR.Priority priority = VALVOLOR.Priority.Normal, bool downloadOnly = false)
	{
		this.progress	= 0;
		this.error		= null;
		this.status		= Status.WaitReading;

		uint	uNameID = DataIDs.Name2ID(name);
		// Waits while another object reads the same name ID, then claims that ID; both exits below
		// remove it again.
		while(m_ReadingList.Contains(uNameID) == true){
			yield return null;
		}
		m_ReadingList.Add(uNameID);

		this.bytes			= null;

		bool	isExistLocalFile = false;
		string	localPath = CachedData.GetCachePath(name);
		if(CachedData.isEnableCache() == true && isUseCache == true){
			// キャッシュをちゃんと見て、あった場合はそっち選択
			isExistLocalFile = System.IO.File.Exists(localPath);
		}
		if(isExistLocalFile == false || isUseCache == false){
			//	キャッシュ使えないのでサーバから取得してくるように記録
			float	progressReadRate = 1.0f;
			float	progressWriteRate = 0.0f;
			// When the result is also written to the cache, the download fills progress from 0 to
			// 0.5 and the write fills it from 0.5 to 1.
			if(ThreadedIO.isEnableLocalFile() == true && isUseCache == true){
				progressReadRate	= 0.5f;
				progressWriteRate	= 0.5f;
			}

			// 読み込むURLを作る
			this.status		= Status.Downloading;
			if(url == null){
				url			= name;
			}
			url	= GetResourceURL(url);

			// Makes up to three attempts, disposing each failed request. After the third failure,
			// error takes the request's error and the read ends with bytes still null.
			int		nRetry			= 0;
			VALVOLOR	www				= null;
			for(;;){
				if(www != null){
					www.Dispose();
				}
				www	= new VALVOLOR(url, priority);
				IEnumerator	itNetStream	= www.WaitEnd();
				while(itNetStream.MoveNext())
				{
					this.progress	= www.progress * progressReadRate;
					yield return null;
				}
				this.progress	= progressReadRate;

				var bSuccess = www.error == null && www.bytes != null;

				if(bSuccess == true){
					break;
				}

				nRetry ++;
				Debug.LogWarning(string.Format("CachedData download error '{0}' (Try:{1}) = {2}", name, nRetry, www.error));

				if(nRetry >= 3){
					this.error	= www.error;
					this.status	= Status.ReadEnd;
					m_ReadingList.Remove(uNameID);
					if(www != null){
						www.Dispose();
					}
					yield break;
				}
			}

			// Decryption runs on a background thread at below-normal priority, and the coroutine
			// polls it until it is done.
			ThreadedIO.Decrypter	decrypter	= new ThreadedIO.Decrypter(www.bytes);

			decrypter.Start(System.Threading.ThreadPriority.BelowNormal);

			while(decrypter.isDone == false){
				yield return null;
			}

			bytes	= decrypter.decryptedBytes;

			// ファイル保存
			if(ThreadedIO.isEnableLocalFile() == true && isUseCache == true){
				ThreadedIO.Writer io = ThreadedIO.Write(localPath, bytes);
				while(io.isDone == false){
					this.progress	= progressReadRate + io.progress * progressWriteRate;
					yield return null;
				}
				// A failed write makes isSuccess false, but bytes are still kept and restored for
				// the caller.
				if(io.isError == true){
					error	= "Write";
				}
			}
			this.progress	= 1.0f;

			RestoreData(bytes);		// 改変されたデータの復元

			if(www != null){
				www.Dispose();
			}
		}else if(CachedData.isEnableCache()){
			//キャッシュ使えるのでキャッシュから取得してくるように記録

			if(downloadOnly == false)
			{
				this.status	= Status.ReadingCache;

				ThreadedIO.Reader	io = ThreadedIO.Read(localPath);
				while(io.isDone == false){
					this.progress	= io.progress;
					yield return null;
				}
				this.progress	= 1.0f;
				bytes			= io.bytes;

				RestoreData(bytes);		// 改変されたデータの復元
			}
			else
			{
				// downloadOnly callers only need the file to be in the cache, so a cache hit
				// leaves bytes null without reading the file.
				bytes		= null;
			}
		}
		// The ID is released before status becomes ReadEnd, so a caller that sees ReadEnd can
		// start the same name again at once.
		m_ReadingList.Remove(uNameID);
		this.status		= Status.ReadEnd;
	}

    // 暗号化処理後にデータを改変されたassetbundleを強制復元する処理
    private void RestoreData(byte[] bytes)
	{
		// Buffers shorter than 112 bytes are left alone. The code below reads key bytes from
		// offsets 98 to 111 and changes the array in place.
		if(bytes == null || bytes.Length < 48+64)
		{
			return;
		}

        // When the first 8 bytes match a fixed marker, they are replaced with another fixed 8
        // bytes, bytes 8 to 11 are zeroed and a running key is XORed over 13-byte blocks.
        if (bytes[0] == 'N' && bytes[1] == 'o' && bytes[2] == 'b' &&
            bytes[3] == 'u' && bytes[4] == '2' && bytes[5] == '0' &&
            bytes[6] == '1' && bytes[7] == 'X')
        {
            bytes[0] = 85;
            bytes[1] = 110;
            bytes[2] = 105;
            bytes[3] = 116;
            bytes[4] = 121;
            bytes[5] = 87;
            bytes[6] = 101;
            bytes[7] = 98;
            // The block count is capped at 157. For example, a 242-byte buffer gives (242 - 112) /
            // 13 = 10 blocks, covering bytes 112 to 241.
            int l_count_0 = (bytes.Length - 112) / 13;
            if (l_count_0 > 157)
            {
                l_count_0 = 157;
            }

            // The starting key mixes byte 10 with byte 111, so byte 10 has to be read before bytes
            // 8 to 11 are zeroed.
            byte l_byte_0 = bytes[10];
            l_byte_0 ^= bytes[111];
            bytes[8] = 0;
            bytes[9] = 0;
            bytes[10] = 0;
            bytes[11] = 0;
            int l_count_1 = 112;

            // Between XORs the key is mixed with a header byte and a constant, and byte addition
            // wraps. Only offsets from 112 up are written, so the key bytes at 98 to 111 stay
            // unchanged through every block.
            for (int l_count_2 = 0; l_count_2 < l_count_0; l_count_2++)
            {
                bytes[l_count_1++] ^= l_byte_0;

                l_byte_0 ^= bytes[105];
                l_byte_0 += 35;
                bytes[l_count_1++] ^= l_byte_0;

                l_byte_0 ^= bytes[99];
                l_byte_0 += 74;
                bytes[l_count_1++] ^= l_byte_0;

                l_byte_0 ^= bytes[103];
                l_byte_0 += 5;
                bytes[l_count_1++] ^= l_byte_0;

                l_byte_0 ^= bytes[98];
                l_byte_0 += 52;
                bytes[l_count_1++] ^= l_byte_0;

                l_byte_0 ^= bytes[107];
                l_byte_0 += 158;
                bytes[l_count_1++] ^= l_byte_0;

                l_byte_0 ^= bytes[101];
                l_byte_0 += 111;
                bytes[l_count_1++] ^= l_byte_0;

                l_byte_0 ^= bytes[104];
                l_byte_0 += 161;
                bytes[l_count_1++] ^= l_byte_0;

                l_byte_0 ^= bytes[102];
                l_byte_0 += 203;
                bytes[l_count_1++] ^= l_byte_0;

                l_byte_0 ^= bytes[109];
                l_byte_0 += 85;
                bytes[l_count_1++] ^= l_byte_0;

                l_byte_0 ^= bytes[110];
                l_byte_0 += 27;
                bytes[l_count_1++] ^= l_byte_0;

                l_byte_0 ^= bytes[108];
                l_byte_0 += 15;
                bytes[l_count_1++] ^= l_byte_0;

                l_byte_0 ^= bytes[100];
                l_byte_0 += 242;
                bytes[l_count_1++] ^= l_byte_0;

                l_byte_0 ^= bytes[106];
                l_byte_0 += 220;
            }

        }
    }

    /// <summary>
    /// Joins the server base URL, the download path and the relative path with slashes.
    /// </summary>
    public static string GetResourceURL(string url)
    {
        return NetConf.Instance.BUNDLE_URL + "/" + NetConf.DownloadPath + "/" + url;
    }

    /// <summary>
    /// Yields both mobile platforms when none is given, and otherwise yields only the given one.
    /// </summary>
    private static IEnumerable GetPlatformList(RuntimePlatform? platform)
    {
        if (platform == null)
        {
            yield return RuntimePlatform.Android;
            yield return RuntimePlatform.IPhonePlayer;
        }
        else
        {
            yield return platform;
        }
    }

    public static string GetPackageTimeStampFile(RuntimePlatform? platform = null)
    {
        return "timestamps_" + GetPlatformFolder(platform);
    }

    /// <summary>
    /// Any platform other than the three listed, including one given explicitly, maps to android.
    /// </summary>
    public static string GetPlatformFolder(RuntimePlatform? platform = null)
    {
        if (platform == null)
        {
            // 現在動作している端末のプラットフォーム
            platform = Application.platform;
        }

        switch (platform)
        {
            case RuntimePlatform.Android:
                return "android";
            case RuntimePlatform.IPhonePlayer:
                return "iphone";
            case RuntimePlatform.WebGLPlayer:
                return "webgl";
        }
        return "android";
    }

	
    public static string GetTimeStampBytesFileName(RuntimePlatform? platform = null)
    {
        if (platform == null)
        {
            platform = Application.platform;
        }
        return GetPlatformFolder(platform) + "_TimeStampsDst";
    }

    #region Threadクラス
    /// <summary>
    /// Without bytes it clears the whole cache. With bytes it saves the new table only when its
    /// listTime differs from the current one, and deletes the cache files whose time changed. All
    /// of this work runs under a static lock.
    /// </summary>
    public class UpdateTimeStampThread : ThreadedProcess
    {

        private bool isClear;
        private byte[] bytes;

        public UpdateTimeStampThread()
        {
            isClear = true;
            bytes = null;
        }

        public UpdateTimeStampThread(byte[] b)
        {
            bytes = b;
        }

        protected override void ThreadFunc()
        {
            DataTimeStamp newStamp = null;
            {
                newStamp = new DataTimeStamp();
                if (bytes != null)
                {
                    newStamp.Init(bytes);
                }
            }

            if (ThreadedIO.isEnableLocalFile() == true)
            {
                lock (lockObj)
                {
                    bool isSave = false;
                    if (isClear == true)
                    {
                        // リセット指定なら問答無用で全クリア
                        isSave = true;
                    }
                    else if (CachedData.networkTimeStamp == null)
                    {
                        isSave = true;
                    }
                    else
                    {
                        Debug.Log(string.Format("Cached Timestamp: {0}\nNew Timestamp: {1}",
                            DataTimeStamp.Unit2DateTime(CachedData.networkTimeStamp.listTime).ToString(),
                            DataTimeStamp.Unit2DateTime(newStamp.listTime).ToString()));
                        // Tables with equal listTime count as unchanged, so nothing is deleted or
                        // written.
                        if (CachedData.networkTimeStamp.listTime != newStamp.listTime)
                        {
                            isSave = true;
                        }
                    }

                    if (isSave == true)
                    {
                        // In clear mode, null is passed, which deletes every file; otherwise only
                        // the files whose entries changed are deleted.
                        ClearCacheInside(CachedData.cacheBasePath, isClear == true ? null : newStamp);
                        if (bytes != null)
                        {
                            FileStream stream = File.Create(CachedData.GetCachePath("timestamps"));
                            stream.Write(bytes, 0, bytes.Length);
                            stream.Close();
                        }
                        else
                        {
                            File.Delete(CachedData.GetCachePath("timestamps"));
                        }
                        // Replacing the field makes IsEnableLocalResource and later updates use
                        // the new table.
                        CachedData.networkTimeStamp = newStamp;
                        Debug.Log("UpdateTimeStamp Finish");
                    }
                    else
                    {
                        Debug.Log("No Update TimeStamp");
                    }
                }
            }
            else
            {
                // Without local files, the new table is only kept in memory.
                CachedData.networkTimeStamp = newStamp;
            }
        }

        /// <summary>
        /// Walks path recursively and skips any folder whose lowercased path contains /tmprep or
        /// /lcrep. A missing directory returns quietly, and other listing errors are logged.
        /// </summary>
        private void ClearCacheInside(string path, DataTimeStamp newStamp)
        {
            if (ThreadedIO.isEnableLocalFile() == true)
            {
                string[] filenames = null;
                string[] folders = null;
                try
                {
                    filenames = Directory.GetFiles(path, "*");
                    folders = Directory.GetDirectories(path, "*");
                }
                catch (DirectoryNotFoundException)
                {
                    return;
                }
                catch (Exception e)
                {
                    Debug.LogError(string.Format("{0} Exception caught.", e.ToString()));
                    return;
                }

                if (filenames != null)
                {
                    for (int i = 0; i < filenames.Length; i++)
                    {
                        bool isDelete;

                        if (newStamp != null)
                        {
                            // 削除のチェック
                            isDelete = false;
                            // The last 8 characters of the name, without its extension, are parsed
                            // as a hex ID; for example, 0000001f gives 31. A name that does not
                            // parse leaves the ID at 0.
                            string dstV06 = StringExtension.ChangeFileExt(filenames[i], string.Empty);
                            string hToStr = dstV06.Substring(dstV06.Length - 8); //ハッシュ値の取り方
                            var hToUint = (uint)0;
                            try
                            {
                                hToUint = uint.Parse(hToStr, System.Globalization.NumberStyles.HexNumber);
                            }
                            catch (Exception)
                            {
                            }
                            // ここからはキャッシュファイルを更新すべきか否か
                            uint oldTime = CachedData.networkTimeStamp.GetTime(hToUint);
                            uint newTime = newStamp.GetTime(hToUint);
                            // A file is deleted only when the new table has a nonzero time for it
                            // that differs from the old time, so entries with time 0 keep their
                            // file.
                            if (newTime != (uint)0 && newTime != oldTime)
                            {
                                isDelete = true;
                            }
                        }
                        else
                        {
                            isDelete = true;
                        }

                        if (isDelete == true)
                        {
                            File.Delete(filenames[i]);
                        }
                    }
                }
                if (folders != null)
                {
                    for (int i = 0; i < folders.Length; i++)
                    {
                        var str_folder = folders[i].ToLower();
                        if (str_folder.Contains("/tmprep") || str_folder.Contains("/lcrep"))
                        {
                            continue;
                        }
                        ClearCacheInside(folders[i], newStamp);
                    }
                }
            }
        }

        /// <summary>
        /// The field is static, so every update thread waits on the same lock.
        /// </summary>
        private static object lockObj = new object();
    }
    #endregion Threadクラス
}
