/*
 * Wraps a CardFrameSN child for formation screens, where cards can be dragged, tapped or
 * long-pressed. Drag and press messages are relayed to an IDragManager, which is told which frame
 * is being dragged and which formation slot to select or clear. While snapback is on, Update eases
 * the frame toward originalPos every frame. Card data set here is mirrored into the child frame,
 * and display calls are forwarded to it.
 */
using UnityEngine;

public class CardFrameSN_Draggable : SelectDlgItemBase<CardData> {
	public CardFrameSN					masterCardFrameSN;

	public IDragManager					dragManager;

	public ShrineUnitInterface			refUnit;

	[HideInInspector]
	public CardFrameSN					cardFrame;
	
	public Vector3						originalPos;
	
	/// <summary>
	/// Turned off at drag start so the frame follows the pointer, and on at drag end so Update
	/// pulls it back home.
	/// </summary>
	bool								snapback;

	[HideInInspector]
	public int							fmtSlot;

	[HideInInspector]
	public bool							swappable;
	
	// Available Data
	public CardData			cardData {
		get { return itemData; }
		set { setItemData( value ); }
	}
	
	void Awake() {
		AwakeBase();
		// The setter runs setItemData, which already instantiates the child frame, so cardFrame is
		// set by the next check.
		cardData			= null;

		if( cardFrame == null ) {
			cardFrame = Instantiate( masterCardFrameSN );
			cardFrame.transform.SetParent( transform, false );
		}

		cardFrame.cardData		= cardData;
		cardFrame.nameEmpty		= StringExtension.Localize( "(はずす)" );
		cardFrame.isNotInList	= false;
	}
	
	public void InitByCardData( CardData cardData ) {
		this.cardData			= cardData;
		cardFrame.cardData		= cardData;

		cardFrame.InitByCardData();
	}
	
	public void InitByShrineUnitData( ShrineUnitData unitData ) {
		// Both parts must exist before the broadcast, since it reaches only instantiated children.
		cardFrame.SetFrameBase();
		cardFrame.SetFrameHealth();

		cardFrame.InitByShrineUnitData( unitData );
	}
	
	public void OnDragStart( string name ) {
		snapback				= false;
		
		dragManager.activeDrag	= this;
		
		// Non-swappable frames highlight themselves for the length of the drag; swappable ones
		// stay unselected.
		if(	!swappable ) {
			CardSelected( true );
		}
	}

	public void OnDragging( string name ) {
	}

	public void OnDragEnd( string name ) {
		snapback				= true;
		
		int slot	= 0;
		
		if(	swappable ) {
			slot	= dragManager.getFormationSlot( transform.position, fmtSlot );
		} else {
			slot	= dragManager.getFormationSlot( transform.position, -1 );
		}
		
		dragManager.activeDrag	= null;
		
		if( !swappable ) {
			CardSelected( false );
		}
	}
	
	// Copied Functions
	public void SetFormationNumber( int slot ) {
		fmtSlot = slot;

		cardFrame.ShowFormationNum( slot );
	}
	
	void OnPushButton( string name ) {
		if( swappable ) {
			dragManager.selectFormationSlot( fmtSlot );
		} else {
			// A non-swappable frame clears by its card's uniqueID, while a swappable one selects
			// its own slot.
			dragManager.clearFormationSlot( cardFrame.cardData.uniqueID );
		}
	}
	
	void OnPushButtonLong( string name ) {
		if( swappable ) {
			dragManager.clearFormationSlot( ( uint ) fmtSlot );
		}
	}

	void Update() {
		if( snapback ) {
			// Frame-rate independent easing: each frame the remaining gap is scaled by
			// 0.01^(3·dt). At dt = 1/60 that factor is about 0.79, so roughly 21% of the gap
			// closes per frame, and after a third of a second only 1% remains.
			transform.localPosition			+= ( originalPos - transform.localPosition ) * ( 1.0f - Mathf.Pow( 0.01f, 3.0f * GameMath.DeltaTime() ) );
		}
	}
	
	public void SetPosition( Vector3 newPos ) {
		transform.localPosition		= newPos;
		originalPos					= newPos;
	}
	
	/// <summary>
	/// Unlike SetPosition, the frame does not jump; Update glides it to the new target.
	/// </summary>
	public void SetOriginalPosition( Vector3 newPos ) {
		originalPos = newPos;
		snapback = true;
	}
	
	void setItemData( CardData cd ) {
		itemData			= cd;
		
		if( cardFrame == null ) {
			cardFrame = Instantiate( masterCardFrameSN );
			cardFrame.transform.SetParent( transform, false );
		}
		
		cardFrame.cardData	= cardData;
	}
	
	public void ShowHealth( bool show ) {
		cardFrame.UpdateHealth();
	}
	
	public void ShowHealth( int hp, int maxhp ) {
		cardFrame.UpdateHealth( hp, maxhp );
	}
	
	public void CardSelected( bool select ) {
		cardFrame.CardSelected( select );
	}
}
