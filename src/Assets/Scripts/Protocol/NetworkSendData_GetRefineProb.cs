public class NetworkSendData_GetRefineProb : NetworkSendData{
  public uint tg;		/* tg		tg			(4 byte)	対象カードの管理IDを指定 */
  public uint mt;		/* mt		mt			(4 byte)	素材カードの管理IDを指定 */
  public int sk;		/* sk		sk			(2 byte)	錬成で所得した取得したいスキルを指定 */
  public uint[] sc;	/* sc[5]	sc			(4 * 5 byte)	支援カードの管理IDを指定 */
  public int[] rt;		/* rt[5]	rt			(2 * 5 byte)	錬成トレーナーカードのレアリティを指定 
																									 * 錬成時は3,Lv5レベルタイムアタックなら4? */
	private E_PROTOCOL protocol;

	public NetworkSendData_GetRefineProb(
	  uint target,
	  uint material,
	  int  skillId,
	  uint[] supportCards,
    int[] trainerCards,
		bool isLevelUp
  )
  {
    tg = target;
    mt = material;
    sk = skillId;
    sc = supportCards;
    rt = trainerCards;
		protocol = isLevelUp ? E_PROTOCOL.E_PROTOCOL_GET_LV5REFINEPROB :  E_PROTOCOL.E_PROTOCOL_GETREFINEPROB;
  }

  public override E_PROTOCOL GetProtocol() { return protocol; }
}
