using UnityEngine;

public class ShrineUnitPlayerCardData : ShrineUnitData {

	private CardData _cardData;

    public ShrineUnitPlayerCardData( ) {
        _cardData = new CardData( );
    }
	

	/// <summary>
	/// Gets the type of the unit.
	/// </summary>
	/// <value>The type of the unit.</value>
	public override ShrineBattle.ShrineUnitType unitType { get { return ShrineBattle.ShrineUnitType.PLAYER_CARD; } }	// プレイヤーのユニットタイプ.
	/// <summary>
	/// Gets the name of the cat.
	/// </summary>
	/// <value>The name of the cat.</value>
	public override string catName { get { return _cardData == null ? string.Empty : _cardData.catName; } }
	/// <summary>
	/// Gets the type of the military.
	/// </summary>
	/// <value>The type of the military.</value>
	public override MilitaryType milType { get { return _cardData == null ? (MilitaryType)0 : (MilitaryType)_cardData.nMilType; } }
	/// <summary>
	/// Gets the type of the job.
	/// </summary>
	/// <value>The type of the job.</value>
	public override byte nJobType { get { return _cardData == null ? (byte)0 : _cardData.nJob; } }
	/// <summary>
	/// Gets the card base identifier.
	/// </summary>
	/// <value>The card base identifier.</value>
	public override int nCardBaseId { get { return _cardData == null ? 0 : _cardData.nCardBaseId; } }
	/// <summary>
	/// Gets the card identifier.
	/// </summary>
	/// <value>The card identifier.</value>
	public override int nCardId { get { return _cardData == null ? 0 : _cardData.id; } }
	/// <summary>
	/// Gets the unique identifier.
	/// </summary>
	/// <value>The unique identifier.</value>
	public override uint nUniqueId { get { return (uint)(_cardData == null ? 0 : (int)_cardData.uniqueID); } }
	/// <summary>
	/// Gets the property.
	/// </summary>
	/// <value>The property.</value>
	public override byte nProperty { get { return _cardData == null ? (byte)0 : _cardData.nProperty; } }
	/// <summary>
	/// Gets the rank.
	/// </summary>
	/// <value>The rank.</value>
	public override byte nRank { get { return _cardData == null ? (byte)0 : _cardData.nRank; } }
	/// <summary>
	/// Gets the sex.
	/// </summary>
	/// <value>The sex.</value>
	public override byte nSex { get { return _cardData == null ? (byte)0 : _cardData.nSex; } }
	/// <summary>
	/// Gets the cost of the card.
	/// </summary>
	/// <value>The cost of the card.</value>
	public override int nCardCost { get { return _cardData == null ? 0 : _cardData.nCost; } }
	/// <summary>
	/// Gets the deed.
	/// </summary>
	/// <value>The deed.</value>
	public override int nDeed { get { return _cardData == null ? 0 : _cardData.nDeed; } }
	/// <summary>
	/// Gets the limit break level.
	/// </summary>
	/// <value>The limit break level.</value>
	public override int nLimitBreakLevel { get { return _cardData == null ? 0 : _cardData.nLimitBreakLevel; } }
	/// <summary>
	/// Gets the skill identifier array.
	/// </summary>
	/// <value>The skill identifier array.</value>
	public override int[] nSkillIdArray { get { return _cardData == null ? null : _cardData.nSkillIndex; } }


	/// <summary>
	/// カードデータをセットする
	/// </summary>
	/// <param name="id">Identifier.</param>
	/// <param name="cardData">Card data.</param>
	/// <param name="isFriendly">If set to <c>true</c> is friendly.</param>
	/// <param name="hp">Hp.</param>
	public void init( int id, CardData cardData, bool isFriendly, int hp ) {
		this._cardData		= cardData;
		this.id				= id;
		this.isFriendly		= isFriendly;
		this.nHp			= hp;
		this.nMaxHp			= cardData.nMaxHp;
	}

	/// <summary>
	/// Gets the parameter.
	/// </summary>
	/// <returns>The parameter.</returns>
	/// <param name="parameter">Parameter.</param>
	public override int getParameter( CardParameter parameter ) { return _cardData.nParameters[ (int)parameter ]; }

	/// <summary>
	/// Get the card data.
	/// </summary>
	/// <returns>The card data.</returns>
	public override CardData getCardData( ) { return _cardData; }

	/// <summary>
	/// Read/Write the inside.
	/// </summary>
	/// <returns>The inside.</returns>
	/// <param name="data">Data.</param>
	/// <param name="param">Parameter.</param>
	protected override SavedBaseData RWInside(DataRW data, object param) {
		base.RWInside( data, param );

		// self data
		_cardData.RW( data, param );
		return this;
	}
	/// <summary>
	/// return the data.
	/// </summary>
	/// <returns>The data.</returns>
	/// <param name="_data">Data.</param>
	public override SavedBaseData RecieveData(SavedBaseData.NetworkData_Base _data) {
		base.RecieveData( _data );

		ShrineUnitData.NetworkData	data = _data as ShrineUnitData.NetworkData;

		// self data
		_cardData = GameData.Instance.cardData.GetCardFromUniqueID( data.uid );

		return this;
	}
}
