/*
 * Holds the state of the current shrine battle as a lazily created singleton: stage numbers,
 * remaining win conditions, weather, item flags, turns, drops, and fixed slots of player, friend
 * and enemy unit data. RecieveData resets the stage with initStage and then copies the network
 * fields. Because that reset also replaces the unit slots, unit data must be applied only after
 * it. RWInside writes or reads the units and the selected targets in one fixed order, which both
 * directions must follow.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShrineBattleData : SavedBaseData {
	/// <summary>通信用のパラメータ構造体</summary>
	public class NetworkData : NetworkData_Base {
		public int	rid;				// 行ったステージの申請ID
		public int	stg_n;				// 行くステージ番号
		public int	stg_id;				// ステージのマスタデータ参照ID
		public int	wc_rm_1;			// 勝利条件の残り回数
		public int	wc_rm_2;			// 勝利条件の残り回数
		public byte[]	wth = null;		// 天気
		public byte[]	siaf = null;	// 選択できる道具が使用可能かどうかフラグ

		public int	t_rm;			// 残りターン数
		public DropListData[] dl = null;
		public int sid;
		public byte did;
	}

	/// <summary>
	/// Instance creates the object on first access; after ReleaseInstance, the next access builds a
	/// fresh one with new defaults.
	/// </summary>
	private static ShrineBattleData	__instance = null;
	public static ShrineBattleData	Instance {
		get {
            CreateInstance();
			return __instance;
		}
	}

	public static void CreateInstance()
	{
		if(null == __instance)
		{
			__instance = new ShrineBattleData();
		}
	}

	public static void ReleaseInstance()
	{
		__instance	=	null;
	}

	public			ShrineUnitPlayerCardData[]	playerUnitData {		get { return	__playerUnitData; } }
	private			ShrineUnitPlayerCardData[]	__playerUnitData = null;

    public ShrineUnitFriendCardData friendUnitData { get; set; }

	public			ShrineUnitNpcData[]	enemyUnitData {		get { return	__enemyUnitData; } }				private		ShrineUnitNpcData[]	__enemyUnitData = null;
	public			int			nRequestId {	get; set; }				// 行ったステージの申請ID
	public			int			nStageNum {		get; set; }				// 行くステージ番号
	public			int			nStageId {		get; set; }				// ステージのマスタデータ参照ID
	public			int			nWinConditionRemaining_1 {	get; set; }	// 勝利条件の残り回数
	public			int			nWinConditionRemaining_2 {	get; set; }	// 勝利条件の残り回数
	public			byte[]		nWeathers {		get; set; }				// 天気
	public			byte[]		nItemAvailableFlag {		get; set; }	// 選択できる道具が使用可能かどうかフラグ
	
	public			int			nRemainingTurn {		get; set; }		// 残りターン数

	public			int			nTotalTurn {		get; set; }			// 総ターン数
	public			int			targetEnemyUnitId {		get; set; }		// 選択した敵ユニットIndex
	public			int[]		targetMoveMapTileId {		get; set; }	// 選択した移動先マップタイルIndex
	public			bool		hasTargetPurifyMapTiles {		get; set; }
	public			int[]		targetPurifyMapTileIds {		get; set; }	// 選択した浄化対象の占領地マップタイルIndex合計2

	public List<DropListData> dropList = null;

	public int scoutId;
	public byte nDeckId;

	/// <summary>
	/// The friend slot is created only outside the tutorial dungeon, so inside it friendUnitData
	/// stays null until ClearBattleData assigns one.
	/// </summary>
	public ShrineBattleData ()
	{
		targetPurifyMapTileIds	=	new int[2];
		if(!GameData.Instance.playerData.isInTutorialDungeon())
		{
			friendUnitData = new ShrineUnitFriendCardData();
		}
	}

	public void	initStage()
	{
		nRequestId				=	0;
		nStageNum				=	0;
		nStageId				=	0;		// ステージのマスタデータ参照ID
		nWinConditionRemaining_1=	0;		// 勝利条件の残り回数
		nWinConditionRemaining_2=	0;		// 勝利条件の残り回数
		// Buffers of 64 weather bytes and 20 item flags; RecieveData replaces both with the arrays
		// it receives.
		nWeathers				=	new byte[64];		// 天気
		nItemAvailableFlag		=	new byte[20];	// 選択できる道具が使用可能かどうかフラグ

		nRemainingTurn		=	0;							// 残りターン数
		nTotalTurn			=	0;							// 総ターン数

		dropList = new List<DropListData>();
		scoutId = 0;
		nDeckId = 0;

		initUnitData();

		targetEnemyUnitId		=	0;
		// Each target array restarts with one element, replacing the two-element purify array set
		// by the constructor.
		targetMoveMapTileId		=	new int[1];
		hasTargetPurifyMapTiles	=	false;
		targetPurifyMapTileIds	=	new int[1];
	}

	public void	initUnitData()
	{
		// Six player and six enemy slots, each filled with a new object so callers can call
		// RecieveData on any index without a null check.
		__playerUnitData = new ShrineUnitPlayerCardData[6];
		__enemyUnitData  = new ShrineUnitNpcData[6];
		for(int i = 0; i < 6; i++)
		{
			__playerUnitData[i]	=	new  ShrineUnitPlayerCardData();
		}
		for(int i = 0; i < 6; i++)
		{
			__enemyUnitData[i]	=	new  ShrineUnitNpcData();
		}
		if (!GameData.Instance.playerData.isInTutorialDungeon())
		{
			friendUnitData = new ShrineUnitFriendCardData();
		}
    }

    public void LoadProgressData(byte[] buffer)
	{
	}

	public bool	SaveProgressData(ShrineSaveDataRWStatus.Mode mode)
	{
		return	true;
	}
	public void ClearBattleData()
	{
		// Leaves one-element unit arrays whose only element is null, and creates a friend slot
		// even inside the tutorial dungeon.
		__playerUnitData = new ShrineUnitPlayerCardData[1];
		__enemyUnitData = new ShrineUnitNpcData[1];

		friendUnitData = new ShrineUnitFriendCardData();
		targetPurifyMapTileIds = new int[1];
	}

	// 情報の読み write / read
	protected override SavedBaseData RWInside(DataRW data, object param)
	{
	    // Fields are handled in this order: player units, enemy units, the friend unit (outside
	    // the tutorial dungeon only), stage id, remaining and total turns, target enemy, move
	    // targets, then the purify flag and its array. Reading must see them in the same order
	    // they were written.
	    __playerUnitData = __playerUnitData.RW(data, param);
	    __enemyUnitData	=	__enemyUnitData.RW(data, param);

        if (!GameData.Instance.playerData.isInTutorialDungeon())
        {
            friendUnitData.RW(data, param);
        }

        nStageId = data.RW_MS(nStageId);
        nRemainingTurn = data.RW_MS(nRemainingTurn);
        nTotalTurn = data.RW_MS(nTotalTurn);

        targetEnemyUnitId = data.RW_MS(targetEnemyUnitId);
        // The result is not assigned, so the values go into or come from the array already
        // allocated.
        data.RWArray_MS(targetMoveMapTileId);
        // The flag is handled before the array, so when reading, it decides whether purify tile
        // ids follow.
        hasTargetPurifyMapTiles = data.RW(hasTargetPurifyMapTiles);
        if (hasTargetPurifyMapTiles)
        {
            data.RWArray_MS(targetPurifyMapTileIds);
        }

        return	this;
	}

	public override SavedBaseData RecieveData(NetworkData_Base _data)
	{
		// initStage runs first, so fields the message does not carry, such as total turns, targets
		// and unit data, come back at their reset values.
		initStage();

		// レシーブデータのコピー
		NetworkData	data = _data as NetworkData;
		nRequestId				=	data.rid;
		nStageNum				=	data.stg_n;
		nStageId				=	data.stg_id;			// ステージのマスタデータ参照ID
		nWinConditionRemaining_1=	data.wc_rm_1;			// 勝利条件の残り回数
		nWinConditionRemaining_2=	data.wc_rm_2;			// 勝利条件の残り回数
		nWeathers				=	data.wth;				// 天気
		nItemAvailableFlag		=	data.siaf;				// 選択できる道具が使用可能かどうかフラグ

		nRemainingTurn			=	data.t_rm;				// 残りターン数
		// Copies the received drops into a new list, so later changes to the list do not touch the
		// message array.
		dropList = new List<DropListData>(data.dl);

		scoutId = data.sid;
		nDeckId = data.did;

		return	this;
	}
}
