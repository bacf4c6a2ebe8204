/// <summary>
/// 各種ランキングを取得する
/// </summary>
public class NetworkSendData_GetRankingData : NetworkSendData {
	public int pg;
	public byte rt;
	public int srt;

	public NetworkSendData_GetRankingData(int page, RankingType rankingType, int subType = 0)
	{
		pg  = page;
    rt  = (byte)rankingType;
    srt	= subType;
	}

	public override E_PROTOCOL GetProtocol() { return E_PROTOCOL.E_PROTOCOL_GET_RANKING_DATA;}
}

public class NetworkRecieveData_GetRankingData<GenericParamType> : NetworkRecieveData {
  public int pg;                /* pg	pg	    	(2 byte)	ページNo. 
	                               * 	未取得の場合は0
	                               */
  public int mpg;               /* mpg	mpg	  	(2 byte)	最大ページ数
	                               * 	取得中はpgまで。取得完Tてたら、全ページ数
	                               */
  public byte st;               /* st	st	    	(1 byte)	参加うんぬん
	                               * 	0の場合は参加していない。1の場合は参加し取得中。2の場合は参加し取得中
	                               */
  public int rnk;               /* rnk	rnk    	(2 byte)	自分の順位
	                               * 	未取得の場合は -1
	                               * 	取得中。100位圏外の場合は0
	                               */
	public int prv_rnk;						/* prv_rnk prv_rnk		(2 byte)	前回の順位	前回生成したランキングでの順位　1位以上
																						* 	0の場合は圏外
																						*/
	
	public int tl;							/* tl	tl	    	(4 byte)	トータル点数
																						* 	0の場合は点数なし
																						*/
  public RankData.NetworkData[] rdl;  /* rdl	rdl	    	(構造体可変長)	ランキングデータ
                                       * 	インデックスは1つ目が 0 から始まります。
                                       */
  public BannerData.NetworkData[] bnd;  /* bnd	bnd	    	(構造体可変長)	バナーデータ
                                       * 	インデックスは1つ目が 0 から始まります。
                                       */
	public string gnr;  				/* gnr	generic	    	(構造体可変長)	種類ごとに使用する汎用パラメータ
	
																		*/

	public NetworkRecieveData_GetRankingData()
	{
		
	}
	
	/// <summary>
	/// 欲しい型に変換する
	/// </summary>
	public GenericParamType generic{
		get {
			return LitJson.JsonMapper.ToObject<GenericParamType>( gnr );
		}
	}
}
