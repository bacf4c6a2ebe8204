/*
 * Pairs a field-less request for ongoing lotteries with a response holding a LotteryData list.
 */
using System.Collections.Generic;

public class NetworkSendData_GetOngoingLottery : NetworkSendData{
  public NetworkSendData_GetOngoingLottery() {}
  public override E_PROTOCOL GetProtocol() { return E_PROTOCOL.E_PROTOCOL_GET_ONGOING_LOTTERY; }
}

public class NetworkReceiveData_GetOngoingLottery : NetworkRecieveData{
  public List<LotteryData.NetworkData> ll;

  public NetworkReceiveData_GetOngoingLottery() {
    // Unlike most sibling responses, the list starts empty rather than null, so reading Count
    // before it is filled gives 0.
    ll = new List<LotteryData.NetworkData>();
  }

  public NetworkReceiveData_GetOngoingLottery( NetworkRecieveData recieveBase ) : base( recieveBase ) {
    ll      = new List<LotteryData.NetworkData>();
  }
}
