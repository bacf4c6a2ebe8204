/// <summary>
/// Base state for a unit placed on shrine tiles: HP, side, move and action flags, boss id, leader
/// flag, and current and original tile. Subclasses supply the card-specific values through the
/// abstract members. State arrives from the server through RecieveData, can be packed into the
/// smaller NetworkData_Mini, and is saved through RWInside.
/// </summary>
public abstract class ShrineUnitData : SavedBaseData
{
    public abstract ShrineBattle.ShrineUnitType unitType { get; }
    public abstract uint nUniqueId { get; }
    public ShrineUnitData()
    {
        id = 0;
        nHp = 0;
        nMaxHp = 0;
        isFriendly = true;
        isMoveFinished = false;
        isActionFinished = false;
        bossId = 0;
        isLeader = false;
        tileId = 0;
        oTileId = 0;
    }

	public class NetworkData : NetworkData_Base
	{
		public byte id;

		public uint uid;

		public int npc_id;

		public byte ut;

		public short hp;

		public short max_hp;

		public byte iaf;

		public short bid;

		public byte ldr;

		public short tid;

		public short otid;
	}

	public class NetworkData_Mini : NetworkData_Base
	{
        /// <summary>
        /// Packs only the id, the action-finished flag and the two tiles. The casts narrow, so an
        /// id over 255 or a tile over 32767 wraps instead of failing.
        /// </summary>
        public NetworkData_Mini(ShrineUnitData data)
        {
            id = (byte)data.id;
            iaf = (byte)(data.isActionFinished ? 1 : 0);
            tid = (short)data.tileId;
            otid = (short)data.oTileId;
        }

		public byte id;

		public byte iaf;

		public short tid;

		public short otid;
	}

	/// <summary>
	/// By default a unit uses movement algorithm 0 and belongs to no group; subclasses can override
	/// these.
	/// </summary>
	public virtual int getMoveAlgo()
	{
		return 0;
	}

	public virtual int getMoveAlgoParam(int index)
	{
		return 0;
	}

	public virtual bool hasGroup()
	{
		return false;
	}

	public virtual int getGroupId()
	{
		return 0;
	}

    public int id { get; set; }
    public int nHp { get; set; }
    public int nMaxHp { get; set; }

    /// <summary>
    /// True only between moving and acting, that is, once the unit has moved but before its action
    /// is finished.
    /// </summary>
    public bool isActive
    {
        get
        {
            return isMoveFinished && !isActionFinished;
        }
    }

    public bool isFriendly { get; set; }
    public bool isMoveFinished { get; set; }
    public bool isActionFinished { get; set; }
    public bool isDead
    {
        get
        {
            return nHp <= 0;
        }
    }

    public int attackRange
    {
        get
        {
            // Guns get range 2; every other military type gets range 1.
            return milType == MilitaryType.GUN ? 2 : 1;
        }
    }

    public int bossId { get; set; }
    public bool isLeader { get; set; }
    public int tileId { get; set; }
    public int oTileId { get; set; }
	public abstract string catName { get; }
	public abstract MilitaryType milType { get; }
	public abstract byte nJobType { get; }
	public abstract int nCardBaseId { get; }
	public abstract int nCardId { get; }
	public abstract byte nProperty { get; }
    public abstract byte nRank { get; }
    public abstract byte nSex { get; }
	public abstract int nCardCost { get; }
	public abstract int nDeed { get; }
	public abstract int nLimitBreakLevel { get; }
	public abstract int[] nSkillIdArray { get; }
	public abstract int getParameter(CardParameter parameter);
	public abstract CardData getCardData();

	/// <summary>
	/// Each field passes through data.RW_MS and is assigned back, in this order. Subclasses call
	/// this first and then add their own fields, so this order fixes the saved layout.
	/// </summary>
	protected override SavedBaseData RWInside(DataRW data, object param)
	{
		id = data.RW_MS(id);
		nHp = data.RW_MS(nHp);
		nMaxHp = data.RW_MS(nMaxHp);
		isFriendly = data.RW_MS(isFriendly);
		isMoveFinished = data.RW_MS(isMoveFinished);
		isActionFinished = data.RW_MS(isActionFinished);
		bossId = data.RW_MS(bossId);
		isLeader = data.RW_MS(isLeader);
		tileId = data.RW_MS(tileId);
		oTileId = data.RW_MS(oTileId);

		return this;
	}

	public override SavedBaseData RecieveData(NetworkData_Base _data)
	{
		// An argument that is not a NetworkData becomes null here, and the next line then throws.
		NetworkData data = _data as NetworkData;
		id = data.id;
		nHp = data.hp;
		nMaxHp = data.max_hp;
		// The side comes from the id: ids up to 6 are friendly and 7 and up are not.
		isFriendly = id <= 6;
		// Both flags come from iaf, so isActive is false right after receiving either way. iaf 1
		// sets both flags true, and iaf 0 sets both false.
		isMoveFinished = data.iaf > 0;
		isActionFinished = data.iaf > 0;
		bossId = data.bid;
		isLeader = data.ldr > 0;
		tileId = data.tid;
		oTileId = data.otid;

		return this;
	}
}
