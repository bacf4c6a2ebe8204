/*
 * Opens a password-protected zip that sits after an 8-byte header in memory and hands out entries
 * by name as byte arrays. A failed construction leaves zipFile null, so every lookup then returns
 * null. GetData and Release share one lock, so threads can read until Release closes the archive.
 */
using System;
using System.IO;
using UnityEngine;
using ICSharpCode.SharpZipLib.Zip;

/// <summary>
/// マスターデータのアーカイブ (02.bin)
/// 先頭8バイトはCRCヘッダ（GameDataLoadMainで確認済み）、その後ろがパスワード付きzip
/// zipのエントリ名はテーブル名（"SEResource" など）、中身はDataRWのバイナリ
/// </summary>
public class ZipData
{
	// CRCヘッダのサイズ
	public const int HEADER_SIZE = 8;

	private ZipFile zipFile = null;

	// ConstData.ReloadAsync はスレッドから読むので排他する
	private readonly object lockObject = new object();

	public ZipData(byte[] data, string password)
	{
		if (data == null || data.Length <= HEADER_SIZE)
		{
			Debug.LogError("ZipData: no data");
			return;
		}

		try
		{
			// The stream wraps the caller's array from offset 8 without copying, so that array
			// must stay unchanged while the archive is open.
			zipFile = new ZipFile(new MemoryStream(data, HEADER_SIZE, data.Length - HEADER_SIZE, false));
			zipFile.Password = password;
		}
		catch (Exception e)
		{
			Debug.LogError("ZipData: " + e.Message);
			zipFile = null;
		}
	}

	/// <summary>
	/// テーブルのデータを取得（無ければnull）
	/// </summary>
	public byte[] GetData(string name)
	{
		lock (lockObject)
		{
			if (zipFile == null)
			{
				return null;
			}

			try
			{
				ZipEntry entry = zipFile.GetEntry(name);
				if (entry == null || !entry.IsFile)
				{
					return null;
				}

				using (Stream input = zipFile.GetInputStream(entry))
				using (MemoryStream output = new MemoryStream())
				{
					input.CopyTo(output);
					return output.ToArray();
				}
			}
			catch (Exception e)
			{
				Debug.LogError("ZipData: " + name + " " + e.Message);
				return null;
			}
		}
	}

	public void Release()
	{
		lock (lockObject)
		{
			if (zipFile != null)
			{
				zipFile.Close();
				zipFile = null;
			}
		}
	}
}
