/*
 * Loads one saved replay as bytes into the ReadData result. It reads a local file on a worker when
 * the platform allows, and otherwise decodes a string kept in LocalSave. A failed read asks the
 * player to retry, which sets m_isRestart to run the process again, or raises a Failer error.
 * Debug mode can add a delay and random failures. The result stays null when nothing usable was
 * read.
 */
using System.Collections;

public class AsyncProcess_ReadData : AsyncProcess_BaseClass
{
  protected AsyncProcess_BaseClass.DataType m_cType;

  public AsyncProcess_ReadData(AsyncProcess_BaseClass.DataType type)
  {
    m_cType = type;
  }

  public override AsyncProcess_ResultData CreateResultData() { return new AsyncProcess_ResultData_ReadData(); }

  public override IEnumerator ProcessMethod()
  {
    (m_cResultData as AsyncProcess_ResultData_ReadData).data = null;
    string dataString = null;
    byte[] dataBinary = null;
    string dataName = null;
    bool isSavedData = false;
    bool isNoError = false;

    switch (m_cType.m_eType)
    {
      case AsyncProcess_BaseClass.DataType.Type.Replay:
        // リプレイデータ読み込み
        AsyncProcess_BaseClass.DataType.Replay replayData = (m_cType as AsyncProcess_BaseClass.DataType.Replay);
        // If either index derived from the replay ID is 0, an absent or unreadable replay is not
        // an error: no prompt appears and the result just stays null.
        if (AsyncProcess_BaseClass.DataType.Replay.ID2LocalIndex(replayData.m_nIndex) == 0 || AsyncProcess_BaseClass.DataType.Replay.ID2TempIndex(replayData.m_nIndex) == 0)
        {
          isNoError = true;
        }
        // The local file is read on a worker thread and polled once per frame. Otherwise the data
        // comes from LocalSave as a string.
        if (ThreadedIO.isEnableLocalFile())
        {
          var io = ThreadedIO.Read(AsyncProcess_BaseClass.GetReplayPath(replayData.m_nIndex));
          while (!io.isDone)
          {
            yield return null;
          }
          dataBinary = io.bytes;
        }
        else
        {
          dataString = LocalSave.GetString(AsyncProcess_BaseClass.GetReplayPath(replayData.m_nIndex));
        }
        dataName = "リプレイデータ".Localize();
        isSavedData = true;
        break;
      default:
        m_cManager.Error(AsyncProcess_Result.Failer);
        yield break;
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

    // デバッグで読み込みエラー
    bool isWriteFailer = false;
    // In debug mode, a random value below the configured rate simulates a read failure.
    if (CationGameController.Instance.debugMode && GameMath.randF() < CationGameController.Instance.debugWriteFailerRate)
    {
      isWriteFailer = true;
    }

    var result = m_cResultData as AsyncProcess_ResultData_ReadData;
    if (!isNoError)
    {
      // The read counts as failed when no bytes arrived and the string is null or empty. Yes sets
      // m_isRestart so the process runs again; No reports Failer.
      if (isWriteFailer || (dataBinary == null && (dataString == null || dataString == string.Empty)))
      {
        string message;
        if (dataName != null)
        {
          message = string.Format(LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_LOAD_FAILED_WITH_PARAMETER_RETRY"), dataName);
        }
        else
        {
          message = LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_LOAD_FAILED_RETRY");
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
        yield break;
      }
    }

    // Local bytes are used as they are. A stored string is decoded to binary.
    if (dataBinary != null)
    {
      result.data = dataBinary;
    }
    else if (dataString != null)
    {
      result.data = StringExtension.DecordToBinary(dataString);
    }

    // This is reached only when a string was present but decoding gave null. Yes leaves the result
    // null, and no deletion happens here; No reports Failer.
    if (result.data == null && !isNoError)
    {
      if (isSavedData)
      {
        // データ削除確認
        string message;
        if (dataName != null)
        {
          message = string.Format(LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_DELETE_DATA_YN"), dataName);
        }
        else
        {
          message = LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_DATA_CORRUPTED");
        }
        yield return m_cManager.YesNo(message, true);
        if (m_cManager.yesnoResult)
        {
          result.data = null;
        }
        else
        {
          m_cManager.Error(AsyncProcess_Result.Failer);
        }
      }
      else
      {
        result.data = null;
      }
    }
  }
}
