/*
 * Holds the debug switches in a lazily created singleton, restored from the local "DebugSetting"
 * buffer. CreateInstance first applies the defaults from Init and then overlays any saved buffer.
 * RWInside sets the field order of that buffer, so reading and writing use the same layout.
 */
using System;
using Network;

public class DebugData : SavedBaseData
{
	public float		fPlayerMoveCost;
	public bool			isPlayerMoveCost;
	public float		fDamageDispTime_1;
	public float		fDamageDispTime_2;
	public bool			isNoBattleWait;
	public bool			isMustDamage;
	public bool			isEffectDebug;
	private bool		__isAutoWeaponUse;
	private bool		__isWeaponUseWithSkill;
	public bool			isDebugBattleMenu;
	/// <summary>
	/// Always reports false and ignores writes; the backing field is still read and written by
	/// RWInside.
	/// </summary>
	public bool isAutoWeaponUse {
		get {
			return	false;
		}
		set {
		}
	}
	public bool isWeaponUseWithSkill {
		get {
			return	false;
		}
		set {
		}
	}

	static private DebugData	__Instance	= null;
	static public DebugData Instance
	{
		get
		{
			CreateInstance();
			return __Instance;
		}
	}

	private DebugData()
	{
		fPlayerMoveCost	= 0.1f;
		isPlayerMoveCost	= false;
		isMustDamage		= true;
	}

	static public void CreateInstance()
	{
		if( __Instance == null )
		{
			__Instance	= new DebugData();
			__Instance.Init();
			// Saved settings override the defaults from Init only when a buffer exists.
			byte[] buffer = CationGameController.Instance.ReadLocalData( "DebugSetting" );
			if ( buffer != null ) {
				__Instance.SetSaveData ( buffer );
			}
		}
	}
	
	protected override SavedBaseData RWInside ( DataRW data, System.Object param ) {
		fPlayerMoveCost         = data.RW ( fPlayerMoveCost );
		isPlayerMoveCost         = data.RW_MS ( isPlayerMoveCost );
		fDamageDispTime_1       = data.RW ( fDamageDispTime_1 );
		fDamageDispTime_2       = data.RW ( fDamageDispTime_2 );
		isNoBattleWait          = data.RW_MS ( isNoBattleWait );
		isMustDamage            = data.RW_MS ( isMustDamage );
		// Forced back to true after reading, so the saved value never takes effect.
		isMustDamage			= true;
		isEffectDebug			= data.RW_MS ( isEffectDebug );
		// Kept in the stream even though the properties ignore these fields, so later fields stay
		// at their offsets.
		__isAutoWeaponUse		= data.RW_MS ( __isAutoWeaponUse );
		__isWeaponUseWithSkill	= data.RW_MS ( __isWeaponUseWithSkill );
		isDebugBattleMenu		= data.RW_MS ( isDebugBattleMenu );
		return this;
	}

	public void Init() {
		fPlayerMoveCost			= 0.1f;
		isPlayerMoveCost		= false;
		fDamageDispTime_1		= 0f;
		fDamageDispTime_2		= 0f;
		isNoBattleWait			= false;
		isMustDamage			= true;
		isEffectDebug			= false;
		__isAutoWeaponUse		= false;
		__isWeaponUseWithSkill	= false;
		isDebugBattleMenu		= false;
	}

	public byte[] GetSaveData() {
		var data = DataRW.CreateWriter ();
		// Serializes through the same RWInside order that SetSaveData reads back.
		RW(data); return data.GetBinary ();
	}
	public bool SetSaveData ( byte[] buffer ) {
		RW(DataRW.CreateReader ( buffer ));
		return true;
	}
}
