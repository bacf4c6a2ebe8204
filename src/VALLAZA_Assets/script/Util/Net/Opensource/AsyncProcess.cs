/*
 * Runs its steps one after another in a coroutine, stops before the next step once Error records a
 * failure, and keeps each step's Setup result by index. A processing overlay covers the whole run
 * when fade or progress display is on and KTUIRoot exists. Steps can open yes/no or confirm
 * dialogs through YesNo and Confirm. These run as an AsyncProcess_Coroutine and call
 * TempHideProcess and RestoreTempHideProcess around the dialog.
 */
using UnityEngine;
using System.Collections;

// 非同期処理の結果
public enum AsyncProcess_Result
{
	Success,
	Failer,
}

// 非同期処理 (通信・ファイル読み書き) の実行と管理
//   var p = new AsyncProcess(new AsyncProcess_Network<TSend, TRecv>(send));
//   yield return p.WaitEnd();
//   if (p.isSuccess) { (p.GetResult(0) as AsyncProcess_ResultData_Network<TRecv>).recieveData ... } else { p.m_nErrorCode ... }
public class AsyncProcess : ProgressInterface
{
	// 通信中表示をフェード付きで出す (false でも m_isShowProgress なら即時表示)
	public bool m_isFade = true;
	// 通信中表示に進捗を出す
	public bool m_isShowProgress = false;
	// 通信失敗時、確認なしで再試行する回数
	public int m_nAutoRetry = 0;
	// 通信失敗の再試行確認・サーバーのメッセージをダイアログで出す
	public bool m_isAutoDispErrorMessage = true;

	// エラー (E_ERROR またはサーバーの errorCode)
	public int m_nErrorCode = 0;
	public string m_szErrorMessage = string.Empty;

	private AsyncProcess_BaseClass[] m_acProcess;
	private AsyncProcess_ResultData[] m_acResultData;
	private AsyncProcess_Result m_eResult = AsyncProcess_Result.Success;
	private Coroutine m_cCoroutine = null;
	private bool m_isDone = false;
	private bool m_isYesNoResult = false;
	private int m_nProcessIndex = 0;
	private float m_fProgress = 0.0f;

	public AsyncProcess(params AsyncProcess_BaseClass[] process)
	{
		m_acProcess = process;
		// A slot stays null until its step's Setup runs, so steps skipped after a failure have
		// null results.
		m_acResultData = new AsyncProcess_ResultData[process.Length];
	}

	public bool isDone { get { return m_isDone; } }

	/// <summary>
	/// False while running, even though m_eResult starts as Success.
	/// </summary>
	public bool isSuccess { get { return m_isDone && m_eResult == AsyncProcess_Result.Success; } }

	public AsyncProcess_Result result { get { return m_eResult; } }

	// 直前の YesNo の答え
	public bool yesnoResult { get { return m_isYesNoResult; } }

	public AsyncProcess_ResultData GetResult(int index = 0)
	{
		return (index >= 0 && index < m_acResultData.Length) ? m_acResultData[index] : null;
	}

	// 実行開始 (初回のみ) して終了待ちの Coroutine を返す
	public Coroutine WaitEnd(MonoBehaviour owner = null)
	{
		// Later calls return the same coroutine, so the steps run once, on the first owner or on
		// CationGameController.
		if (m_cCoroutine == null)
		{
			MonoBehaviour runner = (owner != null) ? owner : CationGameController.Instance;
			m_cCoroutine = runner.StartCoroutine(ProcessAll());
		}
		return m_cCoroutine;
	}

	// 失敗として終了させる
	public void Error(AsyncProcess_Result result)
	{
		m_eResult = result;
		// A failure without a code gets SYSTEM_ERROR (100); a code already set, as by the overload
		// below, is kept.
		if (result != AsyncProcess_Result.Success && m_nErrorCode == 0)
		{
			m_nErrorCode = (int)E_ERROR.SYSTEM_ERROR;
		}
	}

	public void Error(int errorCode, string message)
	{
		m_nErrorCode = errorCode;
		m_szErrorMessage = (message != null) ? message : string.Empty;
		Error(AsyncProcess_Result.Failer);
	}

	// はい/いいえ確認 (答えは yesnoResult)。表示先が無ければ null
	public AsyncProcess_Coroutine YesNo(string message, bool isError)
	{
		// Reset first so an absent KTUIRoot or an unread answer reads as No.
		m_isYesNoResult = false;
		if (KTUIRoot.Instance == null)
		{
			return null;
		}
		return new AsyncProcess_Coroutine(YesNoMethod(message, isError));
	}

	// 確認ダイアログ (閉じるのみ)。表示先が無ければ null
	public AsyncProcess_Coroutine Confirm(string message, bool isError)
	{
		if (KTUIRoot.Instance == null)
		{
			return null;
		}
		return new AsyncProcess_Coroutine(ConfirmMethod(message, isError));
	}

	// 通信の進捗 (0-1) を処理側から設定
	public void SetProgress(float progress)
	{
		m_fProgress = Mathf.Clamp01(progress);
	}

	public float GetProgress()
	{
		if (m_isDone || m_acProcess.Length == 0)
		{
			return 1.0f;
		}
		// Three steps with the second at 0.5 progress: (1 + 0.5) / 3 = 0.5.
		return (m_nProcessIndex + m_fProgress) / m_acProcess.Length;
	}

	public bool IsFinish()
	{
		return m_isDone;
	}

	private IEnumerator ProcessAll()
	{
		// The same flag decides the hide at the end, so show and hide stay paired.
		bool isShow = (m_isFade || m_isShowProgress) && KTUIRoot.Instance != null;
		ProgressInterface progress = m_isShowProgress ? this : null;
		if (isShow)
		{
			KTUIRoot.ShowProcessing(m_isFade ? KTUIRoot.ProcessingFadeType.Fade : KTUIRoot.ProcessingFadeType.KeyFade, progress);
		}

		// The result is checked before each step, so a step that calls Error prevents all later
		// steps from running.
		for (m_nProcessIndex = 0; m_nProcessIndex < m_acProcess.Length && m_eResult == AsyncProcess_Result.Success; m_nProcessIndex++)
		{
			m_fProgress = 0.0f;
			AsyncProcess_BaseClass process = m_acProcess[m_nProcessIndex];
			// The result slot is filled by Setup before Execute runs, and m_fProgress was reset
			// for this step just above.
			m_acResultData[m_nProcessIndex] = process.Setup(this);
			yield return process.Execute();
		}

		m_isDone = true;
		if (isShow)
		{
			KTUIRoot.HideProcessing(progress);
		}
	}

	private IEnumerator YesNoMethod(string message, bool isError)
	{
		KTUIRoot.TempHideProcess();
		KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();
		yield return yesNo.YesNo(message, null, KTUIYesNo.ButtonID.Yes, isError);
		m_isYesNoResult = yesNo.isYes;
		KTUIRoot.RestoreTempHideProcess();
	}

	private IEnumerator ConfirmMethod(string message, bool isError)
	{
		KTUIRoot.TempHideProcess();
		KTUIConfirm.Blocked confirm = new KTUIConfirm.Blocked();
		confirm.isErrorSE = isError;
		yield return confirm.Confirm(message);
		KTUIRoot.RestoreTempHideProcess();
	}
}

// AsyncProcess の処理中に別のコルーチン (ダイアログ・待ち) を回す
//   while (c.Process()) yield return null;   または   yield return c;
public class AsyncProcess_Coroutine : IEnumerator
{
	private bool m_isEnd = false;

	public AsyncProcess_Coroutine(IEnumerator routine)
	{
		// Starts at once on CationGameController.Instance, whatever owner WaitEnd used.
		CationGameController.Instance.StartCoroutine(Run(routine));
	}

	private IEnumerator Run(IEnumerator routine)
	{
		yield return routine;
		m_isEnd = true;
	}

	// 実行中なら true
	public bool Process()
	{
		return !m_isEnd;
	}

	object IEnumerator.Current { get { return null; } }

	/// <summary>
	/// Returns true until the routine ends, so yielding this object waits frame by frame.
	/// </summary>
	bool IEnumerator.MoveNext() { return Process(); }

	void IEnumerator.Reset() { }
}
