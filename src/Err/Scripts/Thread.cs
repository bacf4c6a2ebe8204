/*
 * ThreadedProcess runs an abstract ThreadFunc on a new thread, logs any exception and sets isDone
 * in a finally block, so callers can poll through the WaitEnd coroutine or BlockWait. ThreadedIO's
 * Writer, Reader and Decrypter subclasses each do their work inside the shared static lockObject,
 * so no two of them run at the same time. Write and Read start the thread at BelowNormal priority
 * and return the object so the caller can poll it. Decrypter has no such helper, so the caller
 * starts it itself.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;	// File
using System;		// Exception

//	スレッドを使った処理
public abstract class ThreadedProcess
{
	private System.Threading.Thread m_cThread;
	/// <summary>
	/// The worker thread writes this flag and other threads poll it, and volatile keeps those polls
	/// from reading a cached value. Start resets it.
	/// </summary>
	public volatile bool isDone = false;

	protected abstract void ThreadFunc();

	public void Start(System.Threading.ThreadPriority priority = System.Threading.ThreadPriority.Normal)
	{
		this.isDone			= false;
		// A new Thread is built on each Start, so an instance can be run again once isDone is
		// true.
		this.m_cThread 		= new System.Threading.Thread(__ThreadFunc);
		this.m_cThread.Priority	= priority;
		this.m_cThread.Start();
	}

	private void __ThreadFunc()
	{
		try
		{
			this.ThreadFunc();
		}
		catch (Exception ex)
		{
			Debug.LogException(ex);
		}
		finally
		{
			// Because isDone is set in finally, waiters still finish when ThreadFunc throws; the
			// exception is only logged.
			this.isDone			= true;
		}
	}

	public Coroutine WaitEnd()
	{
		// The coroutine is hosted on CationGameController.Instance, so that instance must exist.
		// It yields one frame at a time until isDone.
		return CationGameController.Instance.StartCoroutine(this.WaitEndCoroutine());
	}

	private IEnumerator WaitEndCoroutine()
	{
		while(isDone == false){
			yield return null;
		}
	}

	public void BlockWait()
	{
		while(isDone == false){
			// Polls every 10 ms while blocking the calling thread; on Unity's main thread, frames
			// stall until the work ends.
			System.Threading.Thread.Sleep(10);
		}
	}
}

//	IO系処理
public class ThreadedIO
{
	/// <summary>
	/// Shared by all three workers, so file reads, file writes and decryption never overlap across
	/// threads.
	/// </summary>
	private static object lockObject = new object();

	//	ファイルライト
	public class Writer : ThreadedProcess
	{
		public byte[]	bytes;
		/// <summary>
		/// Rises toward 1 as chunks are written. For example, 40960 bytes go out in chunks of
		/// 16384, 16384 and 8192 bytes, giving 0.4, 0.8 and 1.0.
		/// </summary>
		public float	progress;
		/// <summary>
		/// Set only when an IOException is caught during the write.
		/// </summary>
		public bool		isError;
		private string	m_szPath;

        public Writer(string path, byte[] b)
        {
            this.m_szPath	= path;
            this.bytes		= b;
        }

        protected override void ThreadFunc()
        {
            if (ThreadedIO.isEnableLocalFile() == true)
            {
                // #19473 ダウンロード時のエラー処理
                lock (ThreadedIO.lockObject)
                {
                    try
                    {
                        // パスが無ければ作成する
                        string folder, filename;
                        StringExtension.SepalatePath(this.m_szPath, out folder, out filename);

                        if (System.IO.Directory.Exists(folder) == false)
                        {
                            // 立て続けにエラーが起きると、スレッド辺りの処理速度が速すぎてエラーとなるため
                            System.IO.Directory.CreateDirectory(folder);
                            System.Threading.Thread.Sleep(1);
                        }

                        // File.Create truncates an existing file at the path.
                        FileStream stream = File.Create(this.m_szPath);
                        System.Threading.Thread.Sleep(1);
                        int nPos = 0;
                        const int nBuffer = 16 * 1024;
                        // With an empty array the loop is skipped, an empty file is left and
                        // progress stays 0.
                        while (nPos < this.bytes.Length)
                        {
                            int nLength = this.bytes.Length - nPos;
                            if (nLength > nBuffer)
                            {
                                nLength = nBuffer;
                            }
                            stream.Write(this.bytes, nPos, nLength);
                            nPos += nLength;
                            this.progress = (float)nPos / this.bytes.Length;
                            System.Threading.Thread.Sleep(1);
                        }
                        stream.Close();
                    }
                    catch (System.IO.IOException ex)
                    {
                        Debug.LogError(string.Format("{0} Exception caught.", ex.ToString()));
                        isError = true;
                        // 書き込みエラーの場合は空ファイルが作成されるため
                        System.IO.File.Delete(this.m_szPath);
                    }
                }
            }
            else
            {
                // On platforms without local files nothing is written and isError stays false;
                // only a warning is logged.
                Debug.LogWarning("Write Failer = WebPlayer is not supported '" + this.m_szPath + "'");
            }
        }
    }

    //	ファイルリード
    public class Reader : ThreadedProcess
	{
		public byte[]	bytes;
		public float	progress;
		private string	m_szPath;

        public Reader(string path)
        {
            this.m_szPath = path;
        }

        protected override void ThreadFunc()
		{
			// Reader is gated by CachedData.isEnableCache, not by isEnableLocalFile.
			if(CachedData.isEnableCache() == true){
                // #15211 ファイル読み書きでThreadを使っているのにlock処理がないため途中読み込みでデータ破損を起こす問題に対応
                lock (ThreadedIO.lockObject)
                {
                    try
                    {
                        // FileMode.Open throws when the file does not exist, and the catch below
                        // swallows that.
                        FileStream stream = File.Open(this.m_szPath, FileMode.Open);

                        this.bytes = new byte[(int)stream.Length];
                        int nPos = 0;
                        const int nBuffer = 16 * 1024;
                        while (nPos < this.bytes.Length)
                        {
                            int nLength = this.bytes.Length - nPos;
                            if (nLength > nBuffer)
                            {
                                nLength = nBuffer;
                            }
                            stream.Read(this.bytes, nPos, nLength);
                            nPos += nLength;
                            this.progress = (float)nPos / this.bytes.Length;
                            System.Threading.Thread.Sleep(1);
                        }
                        stream.Close();
                    }
                    catch (System.Exception)
                    {
                        // #19473 ダウンロード時のエラー処理
                        // ダウンロード処理でエラーが起きて、中途半端なデータが作られると
                        // ゲームを再開してもこの処理でElementNotFoundのエラーが発生するため
                        // 並列処理のエラーではないのでここでは対応できないはず
                    }
                }
            }
            else
            {
                Debug.LogWarning("Read Failer = WebPlayer is not supported '" + this.m_szPath + "'");
            }
        }
    }

    //	ファイルデコード
    public class Decrypter : ThreadedProcess
    {
        public byte[] encryptedBytes;
        public byte[] decryptedBytes;

        public Decrypter(byte[] encryptedBytes)
        {
            this.encryptedBytes = encryptedBytes;
        }

        protected override void ThreadFunc()
        {
            lock (ThreadedIO.lockObject)
            {
                // When the download path contains "Open", the input array is passed through
                // unchanged as the same reference; otherwise it is decrypted by
                // Crypto.decryptBytes.
                if(NetConf.DownloadPath.Contains("Open") == true){
                    this.decryptedBytes = this.encryptedBytes;
                }else{
                    this.decryptedBytes = Crypto.decryptBytes(this.encryptedBytes);
                }
            }
        }
    }

    public static bool isEnableLocalFile()
    {
        // Only PSP2 and WebGL report no local file support; every other platform returns true.
        switch (Application.platform)
        {
            case RuntimePlatform.PSP2:
            case RuntimePlatform.WebGLPlayer:
                return false;
            default:
                return true;
        }
    }

    public static Writer Write(string path, byte[] data)
    {
        Writer writer = new Writer(path, data);
        writer.Start(System.Threading.ThreadPriority.BelowNormal);
        return writer;
    }

    public static Reader Read(string path)
    {
        Reader reader = new Reader(path);
        reader.Start(System.Threading.ThreadPriority.BelowNormal);
        return reader;
    }
}
