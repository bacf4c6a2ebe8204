/*
 * A selection-dialog list item that shows a card frame for its CardData. The frame is built only
 * when the item first becomes visible with data, then hidden and shown again by the visibility
 * callbacks, which also toggle the text and the deselect label. A data change refreshes an
 * existing frame.
 */
using UnityEngine;
using Global;

public class CardFrameSN_ListItem : SelectDlgItemBase< CardData > {

	public bool				bHasDeselectText;

	/// <summary>
	/// Stays null until the first visible pass with data; after that the frame is only toggled.
	/// </summary>
	protected	GameObject	objFrame;

	public GameObject		prefabFrame;

	public GameObject		objDeselectText;

	public GameObject		objText;
	
	public GameObject		objCardFrame;

	public	bool			showFrameSkill;
	
	// Available Data
	public CardData			cardData {
		get { return itemData; }
		set { itemData = value; }
	}
	

	void Start() {
	}
	
	void Update() {
	}
	
	// Messages
	protected override void OnChangeItemData() {
		UpdateCardFrameSort();
	}
	
	void UpdateCardFrameSort() {
		if( objFrame != null ) {
			CardFrameSN cardframe = objFrame.GetComponent< CardFrameSN >();
			if( cardframe != null ) {
				cardframe.cardData = cardData;
				// With null data, InitByCardData is skipped but UpdateItem still runs.
				if( cardData != null ) {
					cardframe.InitByCardData();
				}
				cardframe.UpdateItem();
			}
		}
	}
	
	void OnBecameInvisibleRenderCheckItem() {
		if( cardData == null ) {
			if( objDeselectText != null ) {
				objDeselectText.SetActive( false );
			}
			return;
		}
		if( objFrame != null ) {
			objFrame.SetActive( false );
			
		}
		if( objText != null ) {
			objText.SetActive( false );
		}
	}
	
	void OnBecameVisibleRenderCheckItem() {
		if( cardData == null ) {
			// An item without data shows only the deselect text, and only when bHasDeselectText is
			// set.
			if( objDeselectText != null && bHasDeselectText ) {
				objDeselectText.SetActive( true );
			}
			return;
		}
		if( objFrame == null ) {
			// The child named "CardFrame" is a placeholder whose transform the new frame copies;
			// sibling index 1 places the frame right after the first child.
			GameObject objDummyCardFrame = gameObject.FindFromNameInChildWithCache( "CardFrame", ref objCardFrame, int.MaxValue );
			
			objFrame = Instantiate( prefabFrame );
			CardFrameSN cardFrame = objFrame.GetComponent< CardFrameSN >();
			cardFrame.SetFrameHealth();
			
			if( showFrameSkill ) {
				cardFrame.SetFrameSkill();
			}
			
			cardFrame.cardData = cardData;
			cardFrame.InitByCardData();
			
			cardFrame.SetBaseParts( true );
			cardFrame.UpdateItem();

			GameObjectExtension.CloneTransform( objFrame, objDummyCardFrame );
			objFrame.transform.SetSiblingIndex( 1 );
		} else {
			objFrame.SetActive( true );
		}
		if( objText != null ) {
			objText.SetActive( true );
		}
	}
}
