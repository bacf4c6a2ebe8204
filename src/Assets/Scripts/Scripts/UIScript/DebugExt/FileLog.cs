/*
 * Keeps the interface and save layout of a file logger while doing no logging. The write methods
 * are empty and marked Conditional on ENABLE_FILE_LOG, so calls to them are dropped unless that
 * symbol is defined; isValid is always false. RW reads or writes a fixed placeholder record so
 * saves keep their shape. Separate helpers zip a string into Base64 and back and format the
 * current time.
 */
using System.Diagnostics;
using System.IO;

/// <summary>
/// ファイルログ
/// </summary>
public class FileLog
{
	/// <summary>
	/// ファイルが開かれているか
	/// </summary>
	public bool isValid { get { return false; } }

	// ------------------------------
	// << セーブファイル版 >>

	/// <summary>
	/// 生成
	/// </summary>
	public static FileLog Create(
		string szFileName,
		string szMemoryLog = null,
		bool isInitLog = true
	)
	{
		// Arguments are ignored; the instance holds no state.
		FileLog fileLog = new FileLog();
		return fileLog;
	}

    public string szMemoryLog { get { return null; } }

	/// <summary>
	/// 変数の読み書きを行う
	/// </summary>
	public static FileLog RW(FileLog fileLog, DataRW data, bool isAutoOpen = true)
	{
		if (data.isRead)
		{
			fileLog = new FileLog();
			fileLog.RWInside(data);

			// isValid is false, so after consuming the record a read always returns null.
			if (!fileLog.isValid)
			{
				fileLog = null;
			}
		}
		else
		{
			// On write a temporary instance is used when none exists, so the same fields are
			// written either way.
			if (fileLog == null)
			{
				var l = new FileLog();
				l.RWInside(data);
			}
			else
			{
				fileLog.RWInside(data);
			}
		}

		return fileLog;
	}

	/// <summary>
	/// ログ文字列を圧縮する
	/// </summary>
	public static string GetCompressedLog(string log)
	{
		if (log == null || log == string.Empty)
			return string.Empty;

		var stream = new MemoryStream();
		// Level 9 is maximum compression; the text goes into a single entry named log.
		var s = new ICSharpCode.SharpZipLib.Zip.ZipOutputStream(stream);
		s.SetLevel(9);
		var en = new ICSharpCode.SharpZipLib.Zip.ZipEntry("log");
		s.PutNextEntry(en);
		var bw = new BinaryWriter(s);
		// BinaryWriter prefixes the string with its length, which ReadString needs to read it
		// back.
		bw.Write(log);
		s.CloseEntry();
		s.Finish();

		// GetBuffer can be longer than the data, so only Length bytes are encoded.
		return System.Convert.ToBase64String(stream.GetBuffer(), 0, (int)stream.Length);
	}

	/// <summary>
	/// ログ文字列を解凍する
	/// </summary>
	public static string GetDecompressedLog(string code)
	{
		if (code != null && code != string.Empty)
		{
			var buf = System.Convert.FromBase64String(code);
			var stream = new MemoryStream(buf);
			var s = new ICSharpCode.SharpZipLib.Zip.ZipInputStream(stream);
			ICSharpCode.SharpZipLib.Zip.ZipEntry en = s.GetNextEntry();

			// Anything but a first entry named log yields an empty string; malformed Base64 throws
			// from FromBase64String.
			if (en != null && en.Name == "log")
			{
				var br = new BinaryReader(s);
				return br.ReadString();
			}
		}

		return string.Empty;
	}

    /// <summary>
	/// 閉じる
	/// </summary>
	[Conditional("ENABLE_FILE_LOG")]
	public void Close()
	{
	}

	/// <summary>
	/// Reads and writes must step through the same fields in the same order, and the last field
	/// exists only when the flag is true.
	/// </summary>
	private void RWInside(DataRW data)
	{
		data.RW(string.Empty);	// 古いデータ(空文字列をいれとく)
		data.RW_MSU(0);	// 古いデータ
		var isFileSave = data.RW(false);
		if (isFileSave)
			data.RW(string.Empty); // 識別子
	}

	/// <summary>
	/// ログを書く
	/// </summary>
	[Conditional("ENABLE_FILE_LOG")]
	public void Write(string format, params object[] param)
	{
	}

	/// <summary>
	/// ログを書く
	/// </summary>
	[Conditional("ENABLE_FILE_LOG")]
	public void WriteDirect(string log)
	{
	}

	/// <summary>
	/// ログを書く / 改行しない
	/// </summary>
	[Conditional("ENABLE_FILE_LOG")]
	public void WriteC(string format, params object[] param)
	{
	}

	/// <summary>
	/// バッファのログをフラッシュする
	/// </summary>
	[Conditional("ENABLE_FILE_LOG")]
	public void WriteFlush()
	{
	}

	/// <summary>
	/// 改行する
	/// </summary>
	[Conditional("ENABLE_FILE_LOG")]
	public void LineSpace(int nLine = 1)
	{
	}

	/// <summary>
	/// 現在の時間をログ用に文字列で返す
	/// </summary>
	public static string GetTimeStr(string format = null)
	{
		System.DateTime dateTime = System.DateTime.Now;
		// The default gives 12 digits, two each for year, month, day, hour, minute and second, in
		// local time.
		if (format != null) return dateTime.ToString(format);
		else return dateTime.ToString("yyMMddHHmmss");
	}
}
