/*
 * Holds counts of nine item kinds and converts them both ways with the server format. RecieveData
 * copies each short from its short-named NetworkData field, and CreateSendData builds a new
 * NetworkData from the current counts. Both mappings use the same field pairs, so a round trip
 * returns the same values.
 */
using UnityEngine;

public class PlayerItemData : SavedBaseData
{
	public short nKichi;
	public short nFuku;
	public short nScoutFeed;
	public short nSkillRefineTicket;
	public short nSkillTeachTicket;
	public short nLimitBreakTicket;
	public short nFoodRecoverSmall;
	public short nFoodRecoverMedium;
	public short nFoodRecoverLarge;
    public PlayerItemData() : base()
    {
        nKichi = 0;
        nFuku = 0;
        nScoutFeed = 0;
        nSkillRefineTicket = 0;
        nSkillTeachTicket = 0;
        nLimitBreakTicket = 0;
        nFoodRecoverSmall = 0;
        nFoodRecoverMedium = 0;
        nFoodRecoverLarge = 0;        
    }     

	/// <summary>
	/// Fields map in pairs: kc to nKichi, fc to nFuku, sf to nScoutFeed, and so on down to frl to
	/// nFoodRecoverLarge. A new item kind needs a matching line here, in CreateSendData and in both
	/// constructors.
	/// </summary>
	public override SavedBaseData RecieveData (NetworkData_Base _data)
	{
		NetworkData recieveData = ( _data as NetworkData );
		nKichi = recieveData.kc;
		nFuku = recieveData.fc;
		nScoutFeed = recieveData.sf;
		nSkillRefineTicket = recieveData.srt;
		nSkillTeachTicket = recieveData.stt;
		nLimitBreakTicket = recieveData.lbt;
		nFoodRecoverSmall = recieveData.frs;
		nFoodRecoverMedium = recieveData.frm;
		nFoodRecoverLarge = recieveData.frl;

		return this;
	}

    /// <summary>
    /// The object initializer runs after the zeroing NetworkData constructor, so each value set
    /// here overrides its zero.
    /// </summary>
    public override NetworkData_Base CreateSendData()
    {
        return new NetworkData()
        {
            kc = nKichi,
            fc = nFuku,
            sf = nScoutFeed,
            srt = nSkillRefineTicket,
            stt = nSkillTeachTicket,
            lbt = nLimitBreakTicket,
            frs = nFoodRecoverSmall,
            frm = nFoodRecoverMedium,
            frl = nFoodRecoverLarge
        };
    }

	public class NetworkData : NetworkData_Base
	{
        public NetworkData() : base()
        {
            kc = 0;
            fc = 0;
            sf = 0;
            srt = 0;
            stt = 0;
            lbt = 0;
            frs = 0;
            frm = 0;
            frl = 0;
        }


        public short kc;
        public short fc;
        public short sf;
        public short srt;
        public short stt;
        public short lbt;
        public short frs;
        public short frm;
        public short frl;
    }
}
