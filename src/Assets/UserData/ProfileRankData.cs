/*
 * Holds one ranking entry of a profile, filled from a server message: its type, the new and old
 * RankData, a banner name, a status and a minute count.
 */
using UnityEngine;

public class ProfileRankData : SavedBaseData
{
	public int type;		// 0:スコア、1:マスターレベル、2:ンー数、3:称号
	public RankData newRank;	// 新しいランキング
	public RankData oldRank;	// 古いランキング
	public string bannerName;
	public int status;
	public int lastUpdatedMinute;
	public ProfileRankData() : base()
	{
	}

	public override SavedBaseData RecieveData (SavedBaseData.NetworkData_Base _data)
	{
		NetworkData recieveData = ( _data as NetworkData );

		type = recieveData.type;
		newRank = new RankData();
		newRank.RecieveData(recieveData.n_rnk);
		// oldRank is always created. When o_rnk is absent it stays a default RankData, with rank 0
		// and null strings.
		oldRank = new RankData();
		if( recieveData.o_rnk != null )
		{
			oldRank.RecieveData(recieveData.o_rnk);
		}
		bannerName = recieveData.bnr;
		status = recieveData.st;
		lastUpdatedMinute = recieveData.lu;
		return this;
	}

	public class NetworkData : NetworkData_Base
	{
		public int type;
		public RankData.NetworkData n_rnk;
		public RankData.NetworkData o_rnk;
		public string bnr;
		public int st;
		public int lu;
	}
}
