/*
 * Static state shared by replay playback: it downloads a replay, caches the last download, expands
 * it into cbrd and saves it into up to MAX_LOCAL_REPLAY local slots. Download serves a repeat
 * request for the same reportID and dateString from the cache, and otherwise runs a DownloadReplay
 * request through AsyncProcess; result.data stays null on failure or an empty rp. InitReplayData
 * has to run before Add, because Add saves the string kept by InitReplayData. The playback arrays
 * such as dummies, faces, healths and dots are indexed by unit number minus one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// 戦闘リプレイの取得と、再生中のユニット（CationBattleReplayController, ShrineBattle の一騎打ち, DumController, FaceController が参照）
/// </summary>
public static class CationBattleReplayFactory
{
	// ローカルに保存しておくリプレイの数
	public const int MAX_LOCAL_REPLAY = 10;

	// リプレイの見出し（どの戦闘報告のリプレイか）
	public class Header : SavedBaseData
	{
		public uint uID;				// ローカル保存番号 (1～, 0: 未保存)
		public uint reportID;			// ReportData.id
		public string dateString;		// ReportData.created ('/' は '-')
		public ReportData reportData;

		public Header() : base()
		{
			uID = 0;
			reportID = 0;
			dateString = string.Empty;
			reportData = new ReportData();
		}

		/// <summary>
		/// Fields absent from the data keep their current values: rid 0, an empty dt or a null rep
		/// changes nothing; every '/' in dt becomes '-'.
		/// </summary>
		public override SavedBaseData RecieveData(SavedBaseData.NetworkData_Base _data)
		{
			NetworkData recieveData = (_data as NetworkData);
			if (recieveData == null)
			{
				return this;
			}

			if (recieveData.rid != 0)
			{
				reportID = recieveData.rid;
			}
			if (!string.IsNullOrEmpty(recieveData.dt))
			{
				dateString = recieveData.dt.Replace('/', '-');
			}
			if (recieveData.rep != null)
			{
				reportData.RecieveData(recieveData.rep);
			}
			return this;
		}

		public class NetworkData : NetworkData_Base
		{
			public uint rid;
			public string dt;
			public ReportData.NetworkData rep;
		}
	}

	public class DownloadResult
	{
		public byte[] data;		// リプレイ本体 (UTF8のJSON)
	}

	// 最後に戦闘した（見る）リプレイ
	public static Header latestHeader;
	// その戦闘のドロップ
	public static DropListData[] dl;
	// 再生中のデータ
	public static CationBattleReplayData cbrd;

	// 再生中のユニット（添字はユニット番号 - 1）
	public static DumController[] dummies;
	public static FaceController[] faces;
	public static int[] healths;
	public static int[] dots;
	// 一騎打ちの顔
	public static FaceController sbPFace;
	public static FaceController sbEFace;

	// ローカルに保存したリプレイ
	public static List<Header> localHeaders = new List<Header>();

	// 直前に取得・展開したリプレイ
	private static uint cachedReportID;
	private static string cachedDateString;
	private static byte[] cachedData;
	private static string replayString;

	/// <summary>
	/// サーバーからリプレイを取得（同じリプレイなら前回の取得分を使う）
	/// </summary>
	public static IEnumerator Download(uint reportID, string dateString, DownloadResult result)
	{
		// Cleared first, so every early exit below leaves null for the caller to test.
		result.data = null;
		// A cache hit hands back the same array instance that was stored, not a copy.
		if (cachedData != null && cachedReportID == reportID && cachedDateString == dateString)
		{
			result.data = cachedData;
			yield break;
		}

		AsyncProcess process = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_DownloadReplay, NetworkRecieveData_DownloadReplay>(new NetworkSendData_DownloadReplay(reportID, dateString)));
		yield return process.WaitEnd();

		if (!process.isSuccess)
		{
			yield break;
		}

		var recieve = (process.GetResult(0) as AsyncProcess_ResultData_Network<NetworkRecieveData_DownloadReplay>).recieveData;
		if (string.IsNullOrEmpty(recieve.rp))
		{
			yield break;
		}

		// The header is refreshed only when latestHeader describes the same report.
		if (recieve.hd != null && latestHeader != null && latestHeader.reportID == reportID)
		{
			latestHeader.RecieveData(recieve.hd);
		}

		result.data = Encoding.UTF8.GetBytes(recieve.rp);
		// The cache is updated only after a successful download, so a failed request keeps the
		// previous entry.
		cachedReportID = reportID;
		cachedDateString = dateString;
		cachedData = result.data;
	}

	/// <summary>
	/// リプレイを展開して cbrd にする
	/// </summary>
	public static void InitReplayData(string str)
	{
		// The raw string is kept even when Create returns null; Add then refuses because cbrd is
		// null.
		replayString = str;
		cbrd = CationBattleReplayData.Create(str);
	}

	/// <summary>
	/// 展開中のリプレイをローカルに保存（一杯なら一番古いものと入れ替える）
	/// </summary>
	public static bool Add(Header header, out uint nDataIndex)
	{
		nDataIndex = 0;
		if (header == null || cbrd == null || string.IsNullOrEmpty(replayString))
		{
			return false;
		}

		// 同じ報告なら上書き
		Header old = localHeaders.Find(h => h.reportID == header.reportID && h.dateString == header.dateString);
		if (old != null)
		{
			nDataIndex = old.uID;
			localHeaders.Remove(old);
		}
		else if (localHeaders.Count >= MAX_LOCAL_REPLAY)
		{
			nDataIndex = localHeaders[0].uID;
			localHeaders.RemoveAt(0);
		}
		else
		{
			// Takes the lowest unused number from 1 to 10; with uIDs {1, 2, 4} in use the new slot
			// is 3.
			for (uint i = 1; i <= MAX_LOCAL_REPLAY && nDataIndex == 0; i++)
			{
				if (!localHeaders.Exists(h => h.uID == i))
				{
					nDataIndex = i;
				}
			}
		}

		byte[] bytes = Encoding.UTF8.GetBytes(replayString);
		// LocalIndex2ID sets bit 32, so slot 3 becomes 0x0000000100000003 and the file name is
		// "0000000100000003.dat" under Replay.
		string path = AsyncProcess_BaseClass.GetReplayPath(AsyncProcess_BaseClass.DataType.Replay.LocalIndex2ID(nDataIndex));
		if (ThreadedIO.isEnableLocalFile())
		{
			ThreadedIO.Write(path, bytes);
		}
		else
		{
			// If the local save fails, the method returns false before the header is added or
			// given a uID.
			if (!LocalSave.SetString(path, StringExtension.EncodeToString(bytes, false)))
			{
				return false;
			}
			LocalSave.Save();
		}

		// The header gets its slot number only once the data has been written.
		header.uID = nDataIndex;
		localHeaders.Add(header);
		return true;
	}
}
