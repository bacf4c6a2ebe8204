/// <summary>
/// Sends a deck id and that deck converted by CreateSendData under the wrestle register protocol.
/// </summary>
public class NetworkSendData_WrestleRegister : NetworkSendData
{
    public int did;
    public DeckData.NetworkData dd;

    public NetworkSendData_WrestleRegister(int deckID, DeckData deckData)
    {
        this.did = deckID;
		// The as cast leaves dd null if CreateSendData returns another type.
		this.dd = deckData.CreateSendData() as DeckData.NetworkData;
	}
	public override E_PROTOCOL GetProtocol()
	{
		return E_PROTOCOL.E_PROTOCOL_WRESTLE_REGISTER;
	}
}
