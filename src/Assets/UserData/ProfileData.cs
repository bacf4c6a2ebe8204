/*
 * Builds a player profile from a server message through a constructor that takes
 * ProfileData.NetworkData, rather than through a RecieveData override. It turns the byte flags
 * into bools and the helper card into a CardData. It also looks up the tt number in ConstData to
 * get a TitleLevelData, and turns the ranking entries into ProfileRankData objects.
 */
using UnityEngine;

public class ProfileData : SavedBaseData
{
	public string uid {get;private set;}
	public string name;
	public int level {get;private set;}
	public string selfIntro;
	public byte profileSettings {get;private set;}
	public byte battleReportSettings {get;private set;}
	public int numLoginDays {get;private set;}
	public bool isFollowing;
	public bool isFollower;
	public bool canFollow;
	public bool shouldRevealTitleLevels { get; private set; }
	public CardData helperCard;
	public TitleLevelData displayTitle;
	public ProfileRankData[] profileRankData;

	public ProfileData() : base()
	{
	}

	public ProfileData(NetworkData data)
	{
		uid = data.uid;
		name = data.name;
		level = data.lvl;
		selfIntro = data.cmt;
		profileSettings = data.p_stg;
		battleReportSettings = data.r_stg;
		numLoginDays = data.aclg;
		// Any non-zero byte counts as true, so 1 and 255 both mean yes.
		isFollowing = (data.isf == 0)? false : true;
		isFollower = (data.isfr == 0)? false : true;
		canFollow = (data.cnf == 0)? false : true;
		shouldRevealTitleLevels = (data.rvttl == 0)? false : true;
		helperCard = new CardData();
		helperCard.RecieveData(data.hc);
		// tt is used as the key into ConstData.Instance.titleLevelData. A null entry there leaves
		// displayTitle null.
		ConstTitleLevelData ctt = ConstData.Instance.titleLevelData[data.tt];
		displayTitle = ctt != null? new TitleLevelData(ctt) : null;
		// prd must not be null, because its Length sizes the array before the array helper fills
		// it.
		profileRankData = new ProfileRankData[data.prd.Length];
		profileRankData.RecieveData( data.prd );

	}

	public class NetworkData : NetworkRecieveData
	{
		public string uid;
		public string cmt;
		public string name;
		public int lvl;
		public int tt;		// 称号No
		public byte p_stg;
		public byte r_stg;
		public int aclg;		// ログイン日数
		public byte isf;		// フォローしている
		public byte isfr;		// フォローされている
		public byte cnf;		// フォローできるか否か
		public byte rvttl;	// 称号の開放フラグを見せるかどうか
		public CardData.NetworkData hc;		// 補助カード
		public ProfileRankData.NetworkData[] prd;		// ランキング
	}

}
