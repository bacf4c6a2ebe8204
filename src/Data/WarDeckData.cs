/*
 * Holds a war deck received from the server: the cards, a 1-based leader index ldr, fid and five
 * joint skill ids. RecieveData rebuilds cards from the payload, and the leader getters read the
 * card at ldr - 1.
 */
using System.Collections.Generic;

public class WarDeckData : SavedBaseData
{
    public new class NetworkData : SavedBaseData.NetworkData_Base
    {
        public byte ldr;

        public byte fid;

        public CardData.NetworkData[] cards;

        public int jsid1;

        public int jsid2;

        public int jsid3;

        public int jsid4;

        public int jsid5;
    }

    public byte ldr;

    public byte fid;

    public CardData[] cards;

    public int jsid1;

    public int jsid2;

    public int jsid3;

    public int jsid4;

    public int jsid5;

    public override SavedBaseData RecieveData(SavedBaseData.NetworkData_Base _data)
    {
        WarDeckData.NetworkData networkData = _data as WarDeckData.NetworkData;
        this.ldr = networkData.ldr;
        this.fid = networkData.fid;
        // cards is read without a null check, so the payload has to carry a cards array.
        this.cards = new CardData[networkData.cards.Length];
        this.cards.RecieveData(networkData.cards);
        this.jsid1 = networkData.jsid1;
        this.jsid2 = networkData.jsid2;
        this.jsid3 = networkData.jsid3;
        this.jsid4 = networkData.jsid4;
        this.jsid5 = networkData.jsid5;
        return this;
    }

    /// <summary>
    /// Returns the five ids in order from jsid1 to jsid5, including any that are zero.
    /// </summary>
    public int[] getJointSkills()
    {
        List<int> list = new List<int>();
        list.Add(this.jsid1);
        list.Add(this.jsid2);
        list.Add(this.jsid3);
        list.Add(this.jsid4);
        list.Add(this.jsid5);
        return list.ToArray();
    }

    public byte getLeaderJob()
    {
        // ldr is 1-based, so ldr 1 reads cards[0]; ldr 0 becomes index -1 in int arithmetic and
        // throws.
        return this.cards[this.ldr - 1].nJob;
    }

    public byte getLeaderMilType()
    {
        return this.cards[this.ldr - 1].nMilType;
    }
}
