/*
 * Walks a list of data files, skips the ones already in the local cache and downloads the rest in
 * the background through a pool of CachedAssetBundle slots, all inside the Start coroutine.
 * UpdateCachedData collects finished slots and moves the indices of failed files to the front of
 * checkIndexList. Start then runs further passes over only those failed files, up to a fixed
 * number of passes. GetProgress reports progress while a run is active, and Cancel sets isFinish
 * so the loop stops at the next file. When ThreadedIO.isEnableLocalFile() is false, the
 * constructors only clear isFinish and Start only marks the run finished.
 */
using UnityEngine;
using System.Collections;
/// <summary>ダウンロード（別ファイル版）</summary>
public class BackDownloader
{
	/// <summary>
	/// Number of download slots that run at once; it is also the failure count above which the user
	/// is asked whether to retry.
	/// </summary>
	public const int nDownloadLines = 20;

	private DataFileNames files;

	private bool isProcessing;

	/// <summary>
	/// Number of cached files skipped before Start yields a frame, so a long run of cache hits is
	/// spread over several frames.
	/// </summary>
	private const int nExistInterval = 16;

	private string strCurr = string.Empty;

	private CachedAssetBundle[] cachedData;
	/// <summary>
	/// Indices into files.files that are still to check. Failed indices are written over its front
	/// entries during a pass; this is safe because only entries before the current index have
	/// started.
	/// </summary>
	private int[] checkIndexList;
	private int nCheckIndexList;

	/// <summary>
	/// Failures queued in the current pass. It is reset to 0 at the start of each pass and becomes
	/// the list length for the next pass.
	/// </summary>
	private int nErrorList;
	/// <summary>
	/// Non-timeout failures counted across all passes; it is cleared only when the user agrees to
	/// retry.
	/// </summary>
	private int nErrorCount;

	/// <summary>
	/// Files left to report in GetProgress: the entries after the current index plus the failures
	/// already queued for another pass.
	/// </summary>
	private int nRemain;

	/// <summary>
	/// Set by a failure whose error is Write, which makes the retry prompt show the low storage
	/// message instead of the connection message.
	/// </summary>
	private bool writeError;

	/// <summary>
	/// Parses the raw name list into a DataFileNames, then builds the slots and an index list
	/// 0..n-1, as the other constructor does.
	/// </summary>
	public BackDownloader(byte[] filenames)
	{
		isFinish	= false;

		if(ThreadedIO.isEnableLocalFile())
		{
			files	= new DataFileNames();
			files.Init(filenames);
			cachedData	= new CachedAssetBundle[nDownloadLines];
			for(var i = 0; i < nDownloadLines; i++){
				cachedData[i]	= new CachedAssetBundle();
			}

			// With an empty or missing file list, checkIndexList stays null and Start skips the
			// download loop.
			if(files.files != null && files.files.Length > 0){
				nCheckIndexList	= files.files.Length;
				checkIndexList	= new int[files.files.Length];
				for(var i = 0; i < nCheckIndexList; i++){
					checkIndexList[i]	= i;
				}
			}
		}
	}

	public BackDownloader(DataFileNames files)
	{
		isFinish	= false;

		if(ThreadedIO.isEnableLocalFile())
		{
			this.files		= files;
			cachedData		= new CachedAssetBundle[nDownloadLines];
			for(var i = 0; i < nDownloadLines; i++){
				cachedData[i]	= new CachedAssetBundle();
			}

			if(files.files != null && files.files.Length > 0){
				nCheckIndexList	= files.files.Length;
				checkIndexList	= new int[files.files.Length];
				for(var i = 0; i < nCheckIndexList; i++){
					checkIndexList[i]	= i;
				}
			}
		}
	}
	public bool isFinish { get; private set; }

	/// <summary>
	/// Waits while another Start on this object is running, then runs passes until no failures
	/// remain. nRetryNum starts at 5 and drops after each pass, and the loop breaks once it goes
	/// below 0, so at most six passes run.
	/// </summary>
	public IEnumerator Start()
	{
		if(ThreadedIO.isEnableLocalFile())
		{
			isFinish	= false;
			nRemain		= nCheckIndexList;

			while(isProcessing == true){
				yield return null;
			}
			isProcessing	= true;

			if(files != null && files.files != null && checkIndexList != null){
				int nInterval = nExistInterval;
				int nRetryNum = 5;
				while(nCheckIndexList > 0){
					nErrorList = 0;
					for(int i = 0; i < nCheckIndexList; i ++){
						if(isFinish == true){
							break;
						}
						if(CachedData.IsExistCache(files.files[checkIndexList[i]].name) == true){
							// Yields one frame for every nExistInterval cache hits.
							if(--nInterval <= 0){
								nInterval = nExistInterval;
								yield return null;
							}
							strCurr = "(skip) " + files.files[checkIndexList[i]].name;
						}else{
							strCurr = "(dl) " + files.files[checkIndexList[i]].name;
							var nUseIndex = -1;
							// Loops until a free slot exists, collecting finished slots each
							// frame. After more than nDownloadLines failures, or after a write
							// error, a blocking yes/no dialog asks whether to retry.
							while(nUseIndex < 0){
								UpdateCachedData();
								if(nErrorCount > nDownloadLines || writeError == true){
									var yesNo = new KTUIYesNo.Blocked();
									var errMessage = LocalizationManager.instance.GetLocalizedValue(writeError == true ? "MSG_ERROR_LOW_STORAGE_SPACE" : "MSG_ERROR_RETRY_CONNECTION");
									yield return CationGameController.Instance.StartCoroutine(yesNo.YesNo(errMessage, null, KTUIYesNo.ButtonID.Yes, true));
									if(yesNo.isYes == true){
										nErrorCount = 0;		// リセット
										writeError = false;		// リセット
									}else{
										// Declining ends the run, restores the system sleep
										// timeout and returns to the title scene.
										isProcessing	= false;
										isFinish		= true;
										Screen.sleepTimeout = SleepTimeout.SystemSetting;
										CationGameController.Instance.SceneReply_GotoTitle();
										yield break;
									}
								}
								for(var a = 0; a < nDownloadLines; a ++){
									if(cachedData[a].status == CachedData.Status.None){
										nUseIndex = a;
										break;
									}
								}
								if(nUseIndex < 0) {
									yield return null;
								}
							}
							cachedData[nUseIndex].userData	= checkIndexList[i];
							// The read is started but not awaited; UpdateCachedData later finds
							// its result and maps it back to the file through userData.
							CationGameController.Instance.StartCoroutine(cachedData[nUseIndex].Read(files.files[checkIndexList[i]].name, priority:VALVOLOR.Priority.Low, downloadOnly : true));
						}
						// Example: with 10 entries, at i = 3 and with 1 failure queued, this gives
						// 10 - 1 - 3 + 1 = 7.
						nRemain = nCheckIndexList - 1 - i + nErrorList;
					}
					if(isFinish == true){
						break;
					}

					// Waits for every slot that is still reading, collecting the finished ones so
					// that their failures are queued before the next pass.
					while(UpdateCachedData() == true){
						yield return null;
					}
					nRetryNum --;
					if(nRetryNum < 0){
						break;
					}
					if(nErrorList > 0){
						// After a pass with failures, waits about one second before retrying
						// unless the run was cancelled.
						for(var fTempTime = 1.0f; fTempTime > 0 && isFinish == false; fTempTime -= Time.deltaTime){
							yield return null;
						}
					}
					// The next pass covers only the failed indices.
					nCheckIndexList	= nErrorList;
				}
            }
			isProcessing	= false;
		}

		isFinish	= true;
	}

	/// <summary>
	/// Frees every slot in the ReadEnd state, queuing the indices of failed reads and counting
	/// their errors, and returns true while any slot is still processing.
	/// </summary>
	private bool UpdateCachedData()
	{
		var bUpdateing = false;
		for(var i = 0; i < nDownloadLines; i ++){
			if(cachedData[i].status == CachedData.Status.ReadEnd){
				if(cachedData[i].isSuccess == false){
					checkIndexList[nErrorList++]	= (int)cachedData[i].userData;
					// タイムアウトはエラー回数に数えない
					if (cachedData[i].error != "Timeout") {
						nErrorCount++;
					}
					if(cachedData[i].error == "Write"){
						// Write処理で発生したエラーの場合はWriteErrorフラグを追加でON
						writeError = true;
					}
				}
				cachedData[i].Reset();
			}else if(cachedData[i].isProcessing == true){
				bUpdateing = true;
			}
		}
		return bUpdateing;
	}

	public void Cancel()
	{
		isFinish = true;
	}

	/// <summary>
	/// Once the run is finished, or when there is no file list, it reports zeros and an empty name.
	/// </summary>
	public void GetProgress(out int _nTotal, out int _nRemain, out string _strCurr)
	{
		if (files != null && files.files != null && !isFinish)
		{
			_nTotal = files.files.Length;
			_nRemain = nRemain;
			_strCurr = strCurr;
		}
		else
		{
			_nTotal = 0;
			_nRemain = 0;
			_strCurr = string.Empty;
		}
	}
}
