/*
 * Saves a replay's bytes under its replay path. It writes a local file on a worker when available,
 * and otherwise stores an encoded string in LocalSave and saves it. A failed write asks whether to
 * retry, which sets m_isRestart, or reports a Failer error. Debug mode can add a delay and random
 * failures.
 */
using System.Collections;

public class AsyncProcess_WriteData : AsyncProcess_BaseClass
{
  protected AsyncProcess_BaseClass.DataType m_cType;
  protected byte[] m_abyData;

  public AsyncProcess_WriteData(AsyncProcess_BaseClass.DataType type, byte[] data)
  {
    m_cType = type;
    m_abyData = data;
  }

  public override IEnumerator ProcessMethod()
  {
    string dataName = null;
    string dataPath = null;
    switch (m_cType.m_eType)
    {
      case AsyncProcess_BaseClass.DataType.Type.Replay:
        // リプレイデータ書き込み
        AsyncProcess_BaseClass.DataType.Replay replayData = (m_cType as AsyncProcess_BaseClass.DataType.Replay);
        if (replayData != null)
        {
          dataPath = AsyncProcess_BaseClass.GetReplayPath(replayData.m_nIndex);
          dataName = string.Empty;
        }
        break;
      default:
        m_cManager.Error(AsyncProcess_Result.Failer);
        yield break;
    }

    bool isWriteFailer = false;
    bool isConfirm = true;
    // Nothing is written when the data is null or no path was set, and that does not count as a
    // failure.
    if (m_abyData != null && dataPath != null)
    {
      if (ThreadedIO.isEnableLocalFile())
      {
        ThreadedIO.Writer io = ThreadedIO.Write(dataPath, m_abyData);
        while (!io.isDone)
        {
          yield return null;
        }
      }
      else
      {
        // The result of SetString decides failure. LocalSave.Save runs even when it failed.
        if (!LocalSave.SetString(dataPath, StringExtension.EncodeToString(m_abyData, false)))
        {
          isWriteFailer = true;
        }
        LocalSave.Save();
      }
    }

    // デバッグ待ち
    if (CationGameController.Instance.debugMode)
    {
      AsyncProcess_Coroutine c = new AsyncProcess_Coroutine(GameFuncs.WaitForSeconds(CationGameController.Instance.debugWriteDataTime));
      while (c.Process())
      {
        yield return null;
      }
    }

    // デバッグで書き込みエラー
    if (CationGameController.Instance.debugMode && GameMath.randF() < CationGameController.Instance.debugWriteFailerRate)
    {
      // In debug mode, a failure is forced at the configured rate.
      isWriteFailer = true;
    }

    // isConfirm is always true here, so the prompt is shown. For replays dataName is empty rather
    // than null, so the message with a parameter is used, with an empty name.
    if (isWriteFailer)
    {
      if (isConfirm)
      {
        string message;
        if (dataName != null)
        {
          message = string.Format(LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_SAVE_FAILED_WITH_PARAMETER_RETRY"), dataName);
        }
        else
        {
          message = LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_SAVE_FAILED_RETRY");
        }
        {
          AsyncProcess_Coroutine c = m_cManager.YesNo(message, true);
          if (c != null)
          {
            while (c.Process())
            {
              yield return null;
            }
          }
        }
        if (m_cManager.yesnoResult)
        {
          m_isRestart = true;
        }
        else
        {
          m_cManager.Error(AsyncProcess_Result.Failer);
        }
      }
      else
      {
        m_cManager.Error(AsyncProcess_Result.Failer);
      }
      yield break;
    }
  }
}
