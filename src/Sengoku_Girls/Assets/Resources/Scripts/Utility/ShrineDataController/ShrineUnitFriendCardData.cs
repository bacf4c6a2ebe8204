/*
 * Unit data for a cooperating friend card, whose card-specific members all read from one held
 * CardData. init sets the card from the caller. RecieveData lets the base fill the shared fields
 * and then takes the current helper card from HelperFactory. RWInside saves the base fields
 * followed by the card.
 */
using UnityEngine;

public class ShrineUnitFriendCardData : ShrineUnitData
{
    private CardData _cardData;

    public ShrineUnitFriendCardData()
    {
        // An empty CardData lets the getters be read before init or RecieveData replaces it.
        _cardData = new CardData();
    }

    public override ShrineBattle.ShrineUnitType unitType
    {
        get
        {
            return ShrineBattle.ShrineUnitType.COOP_CARD;
        }
    }

    public override string catName
    {
        get { return _cardData.catName; }
    }

    public override MilitaryType milType
	{
		get { return (MilitaryType)_cardData.nMilType; }
	}

    public override byte nJobType
	{
		get { return _cardData.nJob; }
	}

    public override int nCardBaseId
    {
        get { return _cardData.nCardBaseId; }
    }

    public override int nCardId
    {
        get { return _cardData.id; }
    }

    public override uint nUniqueId
    {
        get { return _cardData.uniqueID; }
    }

    public override byte nProperty
    {
        get { return _cardData.nProperty; }
    }

    public override byte nRank
    {
        get { return _cardData.nRank; }
    }

    public override byte nSex
    {
        get { return _cardData.nSex; }
    }

    public override int nCardCost
    {
        get { return _cardData.nCost; }
    }

    public override int nDeed
    {
        get { return _cardData.nDeed; }
    }

    public override int nLimitBreakLevel
    {
        get { return _cardData.nLimitBreakLevel; }
    }

    public override int[] nSkillIdArray
    {
        get { return _cardData.nSkillIndex; }
    }

    public void init(int id, CardData cardData,  bool isFriendly, int hp)
    {
        _cardData = cardData;
        this.id = id;
        this.isFriendly = isFriendly;
        nHp = hp;
		// Max HP always comes from the card, while current HP is the value passed in, so the unit
		// may start below its maximum.
		nMaxHp = cardData.nMaxHp;
    }

	public override int getParameter(CardParameter parameter)
	{
		// The card's parameter array is indexed by the enum's integer value.
		return _cardData.nParameters[(int)parameter];
	}

	public override CardData getCardData()
	{
		return _cardData;
	}

	protected override SavedBaseData RWInside(DataRW data, object param)
	{
		base.RWInside(data, param);
		// The card data follows the base fields in the saved layout.
		_cardData.RW(data, param);

		return this;
	}

	public override SavedBaseData RecieveData(NetworkData_Base _data)
	{
		base.RecieveData(_data);
		NetworkData data = _data as NetworkData;
		// The card is not built from the network data. Whatever helper card is active at this
		// moment replaces the one from init or the constructor.
		_cardData = HelperFactory.activeHelperCard;

		return this;
	}
}
