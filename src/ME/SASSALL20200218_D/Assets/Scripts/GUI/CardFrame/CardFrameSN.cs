/*
 * Drives one card's frame on screen. Face and icons are filled from the assigned CardData.
 * Optional parts (base, status, skill, health) are instantiated from prefabs under their
 * positioner transforms. Data reaches those parts through BroadcastMessage rather than direct
 * calls, so callers create the parts they need with the SetFrame methods before broadcasting,
 * since a broadcast reaches only components already under this GameObject. An empty card (null or
 * id 0) blanks the icons and broadcasts Clear so the parts hide themselves. Selection highlighting
 * goes only to the base part, if it exists.
 */
using UnityEngine;

public class CardFrameSN : SelectDlgItemBase< CardData > {
	public bool					bUseInitialStats;
	
	public CardFaceIcon			scriptFace;

	public GameObject			objFace;

	public GameObject			objMilitaryIcon;
	public GameObject			objPropertyIcon;
	public GameObject			objRankIcon;
	public GameObject			objProtectIcon;

	public GameObject			objLeaderIcon;

	public GameObject			objText;

	public GameObject			objSortDetail;
	
	public GameObject			objExpeditionBuff;
	public GameObject			objExpeditionBuffText;

	public SpriteRenderer		objFormationNum;

	[Header( "Positioners" )]
	public Transform			statusPos;
	public Transform			skillPos;
	public Transform			basePos;
	public Transform			healthPos;
	
	[Header( "Prefabs" )]
	public CardFrameStatusController		masterFrameStatus;
	public CardFrameSkillController			masterFrameSkill;
	public CardFrameBaseController			masterFrameBase;
	public CardFrameHealthController		masterFrameHealth;

	/// <summary>
	/// Runtime instances of the prefabs above; null until the matching SetFrame method runs, and
	/// each is created at most once.
	/// </summary>
	CardFrameStatusController				frameStatus;
	CardFrameSkillController				frameSkill;
	CardFrameBaseController					frameBase;
	CardFrameHealthController				frameHealth;
	
	/// <summary>
	/// When set before Start runs, the list-only overlays (disabler, selection mark and the "Text"
	/// child) are turned off.
	/// </summary>
	[HideInInspector]
	public bool				isNotInList		= false;

	public string			nameEmpty		= string.Empty;
	
	// Available Data
	public CardData				cardData {
		get { return itemData; }
		set { itemData = value; }
	}
	
	void Awake() {
		AwakeBase();

		cardData		= null;
		
		// Replaces the inspector value with the localized text of a fixed key when the object
		// wakes.
		nameEmpty		= StringExtension.Localize( "(はずす)" );
	}
	
	void Start() {
		// Start runs after Awake, so isNotInList must be set right after instantiation to take
		// effect; objText is passed by ref so the lookup can store the child it finds.
		if( isNotInList ) {
			objDisabler.SetActive( false );
			objSelected.SetActive( false );
			gameObject.FindFromNameInChildWithCache( "Text", ref objText, int.MaxValue ).SetActive( false );
		}
	}
	
	void Update() {
	}
	
	// Messages But No Response
	protected override void OnChangeItemData() {
		// An id of 0 counts as no card, the same as null. Rank is passed minus one, so rank 1
		// selects icon index 0.
		if( cardData != null && cardData.id != 0 ) {
			scriptFace.faceID	= cardData.nImageId;
			objMilitaryIcon		.GetComponent< SpriteRenderer >().sprite	= SpriteCorrecter.GetMilitaryIcon( cardData.nMilType );
			objPropertyIcon		.GetComponent< SpriteRenderer >().sprite	= SpriteCorrecter.GetPropertyIcon( cardData.nProperty );
			objRankIcon			.GetComponent< SpriteRenderer >().sprite	= SpriteCorrecter.GetRankIcon( cardData.nRank - 1 );

			if( cardData.isProtect ) {
				objProtectIcon.SetActive( true );
			} else {
				objProtectIcon.SetActive( false );
			}
		} else {
			scriptFace.faceID	= 0;
			objMilitaryIcon		.GetComponent< SpriteRenderer >().sprite	= null;
			objPropertyIcon		.GetComponent< SpriteRenderer >().sprite	= null;
			objRankIcon			.GetComponent< SpriteRenderer >().sprite	= null;
			objProtectIcon		.SetActive( false );

			// The broadcast reaches each part controller under this object that defines Clear
			// (health, level/cost, kouken, status, skill), so an empty frame hides all of them.
			ClearAll();
		}
	}
	
	///////////////////////////////////////////////////////////////////////////////
	// Messages But No Response
	///////////////////////////////////////////////////////////////////////////////
	public void SetFrameBase() {
		if( frameBase == null ) {
			// Parenting with worldPositionStays false keeps the prefab's local layout relative to
			// basePos; later calls find frameBase set and do nothing.
			frameBase = Instantiate( masterFrameBase );
			frameBase.transform.SetParent( basePos, false );
		}
	}
	
	public void SetFrameStatus() {
		if( frameStatus == null ) {
			frameStatus = Instantiate( masterFrameStatus );
			frameStatus.transform.SetParent( statusPos, false );
		}
	}
	
	public void SetFrameSkill() {
		if( frameSkill == null ) {
			frameSkill = Instantiate( masterFrameSkill );
			frameSkill.transform.SetParent( skillPos, false );
		}
	}
	
	public void SetFrameHealth() {
		if( frameHealth == null ) {
			frameHealth = Instantiate( masterFrameHealth );
			frameHealth.transform.SetParent( healthPos, false );
			// Hides the bar and text at once, so a new health part shows nothing until data is
			// broadcast to it.
			frameHealth.Clear();
		}
	}
	
	public void SetFace( bool isEnable ) {
		if( objFace != null ) {
			objFace.SetActive( isEnable );
		}
	}
	
	public void SetMilitaryIcon( bool isEnable ) {
		if( objMilitaryIcon != null ) {
			objMilitaryIcon.SetActive( isEnable );
		}
	}
	
	public void SetPropertyIcon( bool isEnable ) {
		if( objPropertyIcon != null ) {
			objPropertyIcon.SetActive( isEnable );
		}
	}
	
	public void SetRankIcon( bool isEnable ) {
		if( objRankIcon != null ) {
			objRankIcon.SetActive( isEnable );
		}
	}
	
	public void ShowLeaderIcon( bool show ) {
		if( objLeaderIcon != null ) {
			objLeaderIcon.SetActive( show );
		}
	}
	
	public void SetBaseParts( bool isEnable ) {
		SetMilitaryIcon( isEnable );
		SetFace( isEnable );
	}
	
	public void SetNoticeParts( bool isEnable ) {
		SetFace( isEnable );
	}
	
	public void UpdateHealth() {
		// Both values travel boxed in one object array; receivers such as
		// CardFrameHealthController.ShowHealth(object[]) unbox them, which requires each element
		// to be boxed as int.
		gameObject.BroadcastMessage( "ShowHealth", new object[] { cardData.nHp, cardData.nMaxHp }, SendMessageOptions.DontRequireReceiver );
	}
	
	public void UpdateHealth( int hp, int maxhp ) {
		gameObject.BroadcastMessage( "ShowHealth", new object[] { hp, maxhp }, SendMessageOptions.DontRequireReceiver );
	}
	
	public void InitByCardData() {
		// DontRequireReceiver means parts without an initCardData method are skipped without an
		// error; only components already under this object receive it.
		gameObject.BroadcastMessage( "initCardData", cardData, SendMessageOptions.DontRequireReceiver );
	}
	
	public void InitByShrineUnitData( ShrineUnitData unit ) {
		gameObject.BroadcastMessage( "initShrineUnitData", unit, SendMessageOptions.DontRequireReceiver );
	}
	
	public void ClearAll() {
		gameObject.BroadcastMessage( "Clear", SendMessageOptions.DontRequireReceiver );
	}
	
	public void ShowFormationNum( int fmtSlot ) {
		objFormationNum.sprite = SpriteCorrecter.GetFormationNumber( fmtSlot );
	}
	
	///////////////////////////////////////////////////////////////////////////////
	// Messages It BroadCast == It Receive
	///////////////////////////////////////////////////////////////////////////////
	public void CardSelected( bool select ) {
		// Only the base part shows selection, so before SetFrameBase runs this call has no visible
		// effect.
		if( frameBase != null ) {
			frameBase.Select( select );
		}
	}
}
