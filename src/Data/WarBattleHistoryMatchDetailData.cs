/// <summary>
/// Copies one match detail from the server payload: RecieveData takes the opponent name, npc_id,
/// ldr_cid and res field by field and returns this.
/// </summary>
public class WarBattleHistoryMatchDetailData : SavedBaseData
{
	public new class NetworkData : SavedBaseData.NetworkData_Base
	{
		public string ename;

		public int npc_id;

		public int ldr_cid;

		public byte res;
	}

	public string enemyName;

	public int npc_id;

	public int ldr_cid;

	public byte res;

	public override SavedBaseData RecieveData(SavedBaseData.NetworkData_Base _data)
	{
		WarBattleHistoryMatchDetailData.NetworkData networkData = _data as WarBattleHistoryMatchDetailData.NetworkData;
		this.enemyName = networkData.ename;
		this.npc_id = networkData.npc_id;
		this.ldr_cid = networkData.ldr_cid;
		this.res = networkData.res;
		return this;
	}
}
