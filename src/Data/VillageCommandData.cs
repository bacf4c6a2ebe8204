public partial class VillageCommandData : SavedBaseData
{
	public class ReceiveData : SavedBaseData.NetworkData_Base
	{
		public int cid;

		public int cm;

		public int tl;

		public ReceiveData()
		{
			this.cid = 0;
			this.cm = 0;
			this.tl = 0;
		}
	}

	public class SendData : SavedBaseData.NetworkData_Base
	{
		public int cm;

		public int uid;

		public int bt;

		public int p1;

		public int p2;

		public int aid;

		public SendData()
		{
			this.cm = 0;
			this.uid = 0;
			this.bt = 0;
			this.p2 = 0;
			this.p2 = 0;
			this.aid = 0;
		}
	}

	public int nCommandID;

	public int nCommandType;

	public int nTimeLeft;

	public int nBuildingUniqueID;

	public int nBuildingType;

	public int nParam1;

	public int nParam2;

	public int nAvatarSetID;

	public VillageCommandData()
	{
		this.nCommandID = 0;
		this.nCommandType = 0;
		this.nTimeLeft = 0;
		this.nBuildingUniqueID = 0;
		this.nBuildingType = 0;
		this.nParam1 = 0;
		this.nParam2 = 0;
		this.nAvatarSetID = 0;
	}

	/// <summary>
	/// Only cid, cm and tl come from the server, so the building, parameter and avatar fields keep
	/// their earlier values. The as cast yields null for any other payload type.
	/// </summary>
	public override SavedBaseData RecieveData(SavedBaseData.NetworkData_Base _data)
	{
		VillageCommandData.ReceiveData receiveData = _data as VillageCommandData.ReceiveData;
		this.nCommandID = receiveData.cid;
		this.nCommandType = receiveData.cm;
		this.nTimeLeft = receiveData.tl;
		return this;
	}

	/// <summary>
	/// The outgoing payload carries the command type, the target building, the parameters and the
	/// avatar set, but not nCommandID or nTimeLeft.
	/// </summary>
	public override SavedBaseData.NetworkData_Base CreateSendData()
	{
		return new VillageCommandData.SendData
		{
			cm = this.nCommandType,
			uid = this.nBuildingUniqueID,
			bt = this.nBuildingType,
			p1 = this.nParam1,
			p2 = this.nParam2,
			aid = this.nAvatarSetID
		};
	}

	/// <summary>
	/// Every field is a value type, so the copy shares no state with this instance.
	/// </summary>
	public VillageCommandData Clone()
	{
		return new VillageCommandData
		{
			nCommandID = this.nCommandID,
			nCommandType = this.nCommandType,
			nTimeLeft = this.nTimeLeft,
			nBuildingUniqueID = this.nBuildingUniqueID,
			nBuildingType = this.nBuildingType,
			nParam1 = this.nParam1,
			nParam2 = this.nParam2,
			nAvatarSetID = this.nAvatarSetID
		};
	}
}
