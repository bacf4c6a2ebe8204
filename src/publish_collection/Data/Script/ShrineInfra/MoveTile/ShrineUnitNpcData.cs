using UnityEngine;

public class ShrineUnitNpcData : ShrineUnitData {

	public int shrineNpcId { get; set; }

	// NPCデータの中身
	private ConstCardData			__constCardData				{ get { return ConstData.Instance.cardData[__constNpcCardData.nCardId]; } }
	private ConstCardBaseData		__constCardBaseData			{ get { return ConstData.Instance.cardBaseData[__constCardData.nCardBaseId]; } }
	private ConstNpcCardData		__constNpcCardData			{ get { return ConstData.Instance.npcCardData[__constShrineNpcData.nNpcDataId]; } }
	private ConstShrineNpcData		__constShrineNpcData		{ get { return ConstData.Instance.shrineNpcData[shrineNpcId]; } }

	/// <summary>
	/// Gets the type of the unit.
	/// </summary>
	/// <value>The type of the unit.</value>
	public override ShrineBattle.ShrineUnitType unitType { get { return ShrineBattle.ShrineUnitType.NPC; } }
	/// <summary>
	/// Gets the name of the cat.
	/// </summary>
	/// <value>The name of the cat.</value>
	public override string catName { get {
			return LocalizationManager.instance.GetLocalizedValue( "MSG_BUSHO_CATNAME_" + __constCardData.id );
		} }
	/// <summary>
	/// Gets the type of the military.
	/// </summary>
	/// <value>The type of the military.</value>
	public override MilitaryType milType { get { return (MilitaryType)__constCardBaseData.nMilType; } }
	/// <summary>
	/// Gets the type of the job.
	/// </summary>
	/// <value>The type of the job.</value>
	public override byte nJobType { get { return __constCardBaseData.nJob; } }
	/// <summary>
	/// Gets the card base identifier.
	/// </summary>
	/// <value>The card base identifier.</value>
	public override int nCardBaseId { get { return __constCardData.nCardBaseId; } }
	/// <summary>
	/// Gets the card identifier.
	/// </summary>
	/// <value>The card identifier.</value>
	public override int nCardId { get { return __constCardData.id; } }
	/// <summary>
	/// Gets the unique identifier.
	/// </summary>
	/// <value>The unique identifier.</value>
	public override uint nUniqueId { get { return (uint)0; } }
	/// <summary>
	/// Gets the property.
	/// </summary>
	/// <value>The property.</value>
	public override byte nProperty { get { return __constCardData.nProperty; } }
	/// <summary>
	/// Gets the rank.
	/// </summary>
	/// <value>The rank.</value>
	public override byte nRank { get { return __constCardData.nRank; } }
	/// <summary>
	/// Gets the sex.
	/// </summary>
	/// <value>The sex.</value>
	public override byte nSex { get { return __constCardBaseData.nSex; } }
	/// <summary>
	/// Gets the cost of the card.
	/// </summary>
	/// <value>The cost of the card.</value>
	public override int nCardCost { get { return __constCardData.nCost; } }
	/// <summary>
	/// Gets the deed.
	/// </summary>
	/// <value>The deed.</value>
	public override int nDeed { get { return 0; } }
	/// <summary>
	/// Gets the limit break level.
	/// </summary>
	/// <value>The limit break level.</value>
	public override int nLimitBreakLevel { get { return 0; } }
	/// <summary>
	/// Gets the skill identifier array.
	/// </summary>
	/// <value>The skill identifier array.</value>
	public override int[] nSkillIdArray { get {
			int[]	skillIdArray = new int[] {
				__constNpcCardData.nSkillIndex1,
				__constNpcCardData.nSkillIndex2,
				__constNpcCardData.nSkillIndex3
			};
			return skillIdArray;
		} }

	/// <summary>
	/// Check is leader type
	/// </summary>
	/// <returns>true:leader type</returns>
	public bool isLeaderType( ) {
		return __constShrineNpcData.isLeaderType( );
	}


	/// <summary>
	/// Init the specified id, shrineNpcId, isFriendly and hp.
	/// </summary>
	/// <param name="id">Identifier.</param>
	/// <param name="shrineNpcId">Shrine npc identifier.</param>
	/// <param name="isFriendly">If set to <c>true</c> is friendly.</param>
	/// <param name="hp">Hp.</param>
	public void init( int id, int shrineNpcId, bool isFriendly, int hp ) {
		this.shrineNpcId	= shrineNpcId;
		this.id				= id;
		this.isFriendly		= isFriendly;
		this.nHp			= hp;
		this.nMaxHp			= hp;
	}

	/// <summary>
	/// Gets the parameter.
	/// </summary>
	/// <returns>The parameter.</returns>
	/// <param name="parameter">Parameter.</param>
	public override int getParameter( CardParameter parameter ) {
		switch( parameter ) {
		case CardParameter.ATK:
			return __constNpcCardData.nAtk;
		case CardParameter.DEF:
			return __constNpcCardData.nDef;
		case CardParameter.SPD:
			return __constNpcCardData.nSpd;
		case CardParameter.VIR:
			return __constNpcCardData.nVir;
		case CardParameter.STG:
			return __constNpcCardData.nStg;
		default:
			return 0;
		}
	}

	/// <summary>
	/// Get the card data.
	/// </summary>
	/// <returns>The card data.</returns>
	public override CardData getCardData( ) {
		return __constNpcCardData.getCardData( );
	}

	/// <summary>
	/// Gets the move algo.
	/// </summary>
	/// <returns>The move algo.</returns>
	public override int getMoveAlgo( ) {
		return __constShrineNpcData.nAlgo;
	}
	/// <summary>
	/// Gets the move algo parameter.
	/// </summary>
	/// <returns>The move algo parameter.</returns>
	/// <param name="index">Index.</param>
	public override int getMoveAlgoParam( int index ) {
		switch( index ) {
		case 1:
			return __constShrineNpcData.nAlgoParam1;
		case 2:
			return __constShrineNpcData.nAlgoParam2;
		default:
			return 0;
		}
	}
	/// <summary>
	/// Check has group.
	/// </summary>
	/// <returns>The group.</returns>
	public override bool hasGroup( ) {
		// グループIDが指定されていたら
		if ( getMoveAlgo( ) == 9 && getMoveAlgoParam( 1 ) > 0 ) {
			return true;
		}
		return false;
	}
	/// <summary>
	/// Gets the group identifier.
	/// </summary>
	/// <returns>The group identifier.</returns>
	public override int getGroupId( ) {
		if ( getMoveAlgo( ) == 9 ) {
			return getMoveAlgoParam( 1 );
		}
		return 0;
	}

	/// <summary>
	/// Read/Write the inside.
	/// </summary>
	/// <returns>The inside.</returns>
	/// <param name="data">Data.</param>
	/// <param name="param">Parameter.</param>
	protected override SavedBaseData RWInside(DataRW data, object param) {
		base.RWInside( data, param );

		// self data
		shrineNpcId = data.RW_MS( shrineNpcId );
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
		shrineNpcId = data.npc_id;

		return this;
	}
}
