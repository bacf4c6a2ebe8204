/// <summary>
/// Copies one unit's id, unique id, current hp and maximum hp from a received record, renaming uid
/// to uniqueId and max_hp to maxHp.
/// </summary>
public class WarUnitData : SavedBaseData{
	public class NetworkData : NetworkData_Base
	{
		public int id;
		public uint uid;
		public short hp;
		public short max_hp;
	}
	
	public int id;
	public uint uniqueId;
	public short hp;
	public short maxHp;
	
	public override SavedBaseData RecieveData( NetworkData_Base _data  ){
        NetworkData value = _data as NetworkData;
		
		id       = value.id;
		uniqueId = value.uid;
		hp       = value.hp;
		maxHp    = value.max_hp;
		
        return this;
    }

}
