using UnityEngine;
using System.Collections;

// AsyncProcess で実行する処理の基底 (通信: AsyncProcess_Network, ファイル: AsyncProcess_ReadData / AsyncProcess_WriteData)
public abstract class AsyncProcess_BaseClass
{
	// 実行中の管理元 (Error / YesNo / yesnoResult)
	protected AsyncProcess m_cManager = null;
	// 結果 (CreateResultData で作られ、AsyncProcess.GetResult で返る)
	protected AsyncProcess_ResultData m_cResultData = null;
	// true にして ProcessMethod を抜けるともう一度最初から実行する
	protected bool m_isRestart = false;

	public virtual AsyncProcess_ResultData CreateResultData() { return new AsyncProcess_ResultData(); }

	public abstract IEnumerator ProcessMethod();

	// AsyncProcess から呼ばれる: 結果を作って実行 (m_isRestart の間は繰り返す)
	public AsyncProcess_ResultData Setup(AsyncProcess manager)
	{
		m_cManager = manager;
		m_cResultData = CreateResultData();
		return m_cResultData;
	}

	public IEnumerator Execute()
	{
		do
		{
			m_isRestart = false;
			yield return ProcessMethod();
		} while (m_isRestart && m_cManager.result == AsyncProcess_Result.Success);
	}

	// リプレイの保存先 (ローカルファイルが使えれば persistentDataPath 下、無理なら LocalSave のキー)
	public static string GetReplayPath(ulong id)
	{
		if (ThreadedIO.isEnableLocalFile())
		{
			return Application.persistentDataPath + "/Replay/" + id.ToString("X16") + ".dat";
		}
		return "Replay_" + id.ToString("X16");
	}

	// 読み書きするデータの種類
	public class DataType
	{
		public enum Type
		{
			Replay,
		}

		public Type m_eType;

		public DataType(Type type)
		{
			m_eType = type;
		}

		// リプレイ: ID の下位32bit がローカル番号、上位32bit が一時番号 (ローカル保存分は 1)
		public class Replay : DataType
		{
			public ulong m_nIndex;

			public Replay(ulong id) : base(Type.Replay)
			{
				m_nIndex = id;
			}

			public static ulong LocalIndex2ID(ulong localIndex) { return (1UL << 32) | (localIndex & 0xffffffffUL); }
			public static ulong ID2LocalIndex(ulong id) { return id & 0xffffffffUL; }
			public static ulong ID2TempIndex(ulong id) { return id >> 32; }
		}
	}
}

// 処理結果の基底
public class AsyncProcess_ResultData
{
}
