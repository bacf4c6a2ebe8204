/// <summary>
/// Receive record with two int fields. Each constructor zeroes both, and one first copies the given
/// base record.
/// </summary>
public class NetworkReceiveData_GetRefineProb : NetworkRecieveData{

  public int rp;  /* 成功確率		rp		(4 byte)	通常が0-1000 */
  public int krp; /* 獲得スキルの成功確率 */

  public NetworkReceiveData_GetRefineProb()
  {
    rp  = 0;
    krp = 0;
  }

  public NetworkReceiveData_GetRefineProb( NetworkRecieveData recieveBase ) : base( recieveBase )
  {
    rp  = 0;
    krp = 0;
  }

}
