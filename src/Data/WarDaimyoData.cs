/// <summary>
/// Turns one side's war summary payload into arrays. RecieveData packs the three numbered lane
/// counts and the three lane war points into three-element arrays, so index 0 holds lane 1, and
/// copies the totals and today's points directly.
/// </summary>
public class WarDaimyoData : SavedBaseData
{
	public new class NetworkData : SavedBaseData.NetworkData_Base
	{
		public byte side;

		public int cnt_1;

		public int cnt_2;

		public int cnt_3;

		public int cnt_t;

		public int twp;

		public int wp_1;

		public int wp_2;

		public int wp_3;

		public int dwp;
	}

	public byte side;

	public int[] lanePlayerCount;

	public int totalPlayerCount;

	public int totalWarPoint;

	public int[] laneWarPoint;

	public int todayWarPoint;

	public override SavedBaseData RecieveData(SavedBaseData.NetworkData_Base _data)
	{
		WarDaimyoData.NetworkData networkData = _data as WarDaimyoData.NetworkData;
		this.side = networkData.side;
		// New arrays are built on every call, so references kept from an earlier call still hold
		// the old values.
		this.lanePlayerCount = new int[]
		{
			networkData.cnt_1,
			networkData.cnt_2,
			networkData.cnt_3
		};
		this.totalPlayerCount = networkData.cnt_t;
		this.totalWarPoint = networkData.twp;
		this.laneWarPoint = new int[]
		{
			networkData.wp_1,
			networkData.wp_2,
			networkData.wp_3
		};
		this.todayWarPoint = networkData.dwp;
		return this;
	}
}
