/// <summary>
/// Fills the opponent fields from a received record, mapping nm to name and df to difficulty.
/// </summary>
public class WarOpponentData : SavedBaseData{
	public class NetworkData : NetworkData_Base
	{
		public string uid;
		public string nm;
		public WarDeckData.NetworkData wdd;
		public int df;
	}
		
	public string uid;
	public string name;
	public WarDeckData  deck;
	public int difficulty;
	
	
	
	public override SavedBaseData RecieveData( NetworkData_Base _data  ){
		NetworkData value = _data as NetworkData;
		
		this.uid = value.uid;
		this.name = value.nm;

		// The deck is replaced by a new object on every receive, not updated in place.
		this.deck = new WarDeckData();
		this.deck.RecieveData( value.wdd );
		this.difficulty = value.df;
		
		return this;
	}
}
