/// <summary>
/// Reads and writes trainerCount through DataRW; RWArray gets the existing array and cannot replace
/// it, so the array's length is fixed where it is allocated.
/// </summary>
public class TrainerData : SavedBaseData
{
	public class NetworkData : SavedBaseData.NetworkData_Base
	{
		private int[] td;

		public NetworkData()
		{
		}
	}

	public int[] trainerCount;

	protected override SavedBaseData RWInside(DataRW data, object param)
	{
		data.RWArray(this.trainerCount);
		return this;
	}

	public override SavedBaseData RecieveData(SavedBaseData.NetworkData_Base _data)
	{
		TrainerData.NetworkData networkData = _data as TrainerData.NetworkData;
		return this;
	}
}
