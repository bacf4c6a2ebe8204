// AsyncProcess_ReadData の結果: 読み込んだデータ (無ければ null)
public class AsyncProcess_ResultData_ReadData : AsyncProcess_ResultData
{
  public byte[] data = null;
}
