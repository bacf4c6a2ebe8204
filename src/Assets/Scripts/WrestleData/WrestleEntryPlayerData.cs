/// <summary>
/// Pairs a wrestle player with a helper card and a flag for the local player; both objects are
/// replaced by new instances on every receive, and any nonzero own byte sets isSelf.
/// </summary>
public class WrestleEntryPlayerData : SavedBaseData{
	public class NetworkData : NetworkData_Base
	{
		public WrestlePlayerData.NetworkData wrpd = null;
		public CardData.NetworkData hc = null;
		public byte own;
	}
	
	public WrestlePlayerData wrestlePlayer;
	public CardData helperCard;
	public bool isSelf;
	
	public override SavedBaseData RecieveData( NetworkData_Base _data  ){
		NetworkData value = _data as NetworkData;

        this.wrestlePlayer        = new WrestlePlayerData();
        this.wrestlePlayer.RecieveData( value.wrpd );
        this.helperCard  = new CardData();
        this.helperCard.RecieveData( value.hc );
		isSelf = value.own>0;
		
		return this;
	}
	
}
