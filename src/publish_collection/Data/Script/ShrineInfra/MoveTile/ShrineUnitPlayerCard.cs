using UnityEngine;
using System;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using ICSharpCode.SharpZipLib.Zip;
using TMPro;
using DG.Tweening;

public class ShrineUnitPlayerCard : ExMonoBehaviour, ShrineUnitInterface {
	//unit
	private ShrineUnitData		__shrineUnitData;

	// dummy
	public DumController		masterDumCon;

	// others
	public GameObject			hpObject;
	public GameObject			nameObject;
	public GameObject			hpMaskObject;

	public TMP_Text				nameText;
	public ZENNEDEXDrawWindow		nameBaseWindow;

	public GameObject			waitEffect;

	private bool				tapActionInAction = false;
	private Tweener				tapActionTween;
	private SetSortingLayer		setSortLayer;

	public GameObject thisGameObject { get { return this.gameObject; } }
	public ShrineUnitData shrineUnitData { get { return __shrineUnitData; } set { __shrineUnitData = value; } }
	public bool isSelectable { get; set; }
	public FaceController faceCon { get; set; }
	public DumController dumCon { get; set; }

	protected override void OnAwake( ) {
		base.OnAwake( );

		// set name
		nameText.text = __shrineUnitData.catName;
		float	textLength = nameText.preferredWidth + 0.5f;
		nameBaseWindow.size.x = textLength;

		// create dummies
		dumCon = GameObject.Instantiate( masterDumCon );
		dumCon.transform.SetParent( this.transform, false );
		dumCon.init( ( DumController.Military )__shrineUnitData.milType, __shrineUnitData.isFriendly, 1, true, __shrineUnitData.nJobType, __shrineUnitData.nSex );
		dumCon.reset( false );
	}

	protected override void OnUpdate( ) {
		base.OnUpdate( );

		// if selectable
		if ( isSelectable == true &&
			 ShrineBattle.Instance.isTutorialMode == false ) {
			this.gameObject.GetComponent<ZENNEDEXDragMove>( ).moveRate = 1.0f;
			this.gameObject.GetComponent<ZENNEDEXDragMove>( ).draggingSortingLayerName = "HighPriority";
		} else {
			this.gameObject.GetComponent<ZENNEDEXDragMove>( ).moveRate = 0.0f;
			this.gameObject.GetComponent<ZENNEDEXDragMove>( ).draggingSortingLayerName = "Default";
		}

		// face my move
		if ( __shrineUnitData.isActionFinished == true &&
			 faceCon != null ) {
			faceCon.setBlackFace( __shrineUnitData.nHp > 0 );
		}
	}

	// -----------------------------------------------------------------
	// Public method
	// -----------------------------------------------------------------
	public void init(ShrineUnitData shrineUnitData) {
		__shrineUnitData = shrineUnitData;

		// if Tutorial not clear
		if ( GameData.Instance.playerData.isTutorialComplete( ) == false ) {
			this.gameObject.GetComponent<ZENNEDEXDragMove>( ).moveRate = 0.0f;
			this.gameObject.GetComponent<ZENNEDEXDragMove>( ).draggingSortingLayerName = "Default";
		}
	}

	/// <summary>
	/// Change the info display.
	/// </summary>
	/// <param name="displayType">Display type.</param>
	public void changeInfoDisplay(ShrineBattle.UnitInfoDisplay displayType) {
		switch( displayType ) {
		case ShrineBattle.UnitInfoDisplay.HP:
			nameObject.SetActive( false );
			hpObject.SetActive( true );
			hpMaskObject.transform.localScale = new Vector3( 1.0f - (float)__shrineUnitData.nHp/__shrineUnitData.nMaxHp, 1.0f, 1.0f );
			break;
		case ShrineBattle.UnitInfoDisplay.NAME:
			nameObject.SetActive( true );
			hpObject.SetActive( false );
			break;
		default:
		case ShrineBattle.UnitInfoDisplay.NONE:
		case ShrineBattle.UnitInfoDisplay.TARGET:
			nameObject.SetActive( false );
			hpObject.SetActive( false );
			break;
		}
	}

	/// <summary>
	/// Select the unit.
	/// </summary>
	public void selectUnit() {
		dumCon.ChangeDumAnimation( AnimeController.AnimeEnum.WLK, AnimeController.DirecEnum.NOCHANGE, 0.5f );
		dumCon.ChangeColor( Color.white );
		if ( faceCon != null ) {
			faceCon.setActiveUnit(true);
		}
	}

	/// <summary>
	/// Unselect the unit.
	/// </summary>
	public void unselectUnit() {
		dumCon.ChangeDumAnimation( AnimeController.AnimeEnum.WLK, AnimeController.DirecEnum.NOCHANGE, 0.5f );
		dumCon.ChangeColor( Color.white );
		if ( faceCon != null ) {
			faceCon.setActiveUnit( false );
		}
	}

	/// <summary>
	/// Shows the tap action.
	/// </summary>
	/// <param name="show">If set to <c>true</c> show.</param>
	/// <param name="type">Type.</param>
	public void showTapAction(bool show, int type = 0) {
		if ( tapActionTween != null && tapActionTween.IsComplete() == false ) {
			tapActionTween.Complete( true );	// 同タイプでコンプリートすると一瞬ゼロになることが
		}
		if ( show ) {
			tapActionInAction = false;
			waitEffect.SetActive( show );
			tapActionTween = waitEffect.transform.DOScale( Vector3.one,
														   0.3f )
									 .OnComplete( ( ) => { showTapActionDone();} );
			if ( ShrineBattle.Instance.isTutorialMode) {
				// チュートリアル中は出さない
				waitEffect.SetActive(false);
			}
		} else {
			tapActionInAction = true;	// 要素数０になっているか、見えなくなっているなら、途中処理はDone
			tapActionTween = waitEffect.transform.DOScale( Vector3.zero,
														   0.3f )
									 .OnComplete( ( ) => { hideTapAction();} );
		}
	}


	/// <summary>
	/// Determines whether this instance is tap action showing.
	/// </summary>
	/// <returns><c>true</c> if this instance is tap action showing; otherwise, <c>false</c>.</returns>
	public bool isTapActionShowing() {
		return tapActionInAction;
	}



	/// <summary>
	/// Shows the tap action done.
	/// </summary>
	private void showTapActionDone() {
		waitEffect.transform.localScale = Vector3.one;
	}

	/// <summary>
	/// Hides the tap action.
	/// </summary>
	private void hideTapAction() {
		waitEffect.SetActive( false );
	}

	/// <summary>
	/// Drag the over tap action.
	/// </summary>
	/// <returns>The over tap action.</returns>
	public bool dragOverTapAction() {
		if ( tapActionInAction == false &&
			 waitEffect.activeSelf == true ) {
			if ( tapActionTween != null && tapActionTween.IsComplete() == false ) {
				tapActionTween.Complete( true );				// 同タイプでコンプリートすると一瞬ゼロになることが
			}
			tapActionTween = waitEffect.transform.DOScale( Vector3.zero,
														   0.3f );
			tapActionInAction = true;
			return true;
		}

		return false;
	}

	/// <summary>
	/// Resets the tap action.
	/// </summary>
	/// <returns>The tap action.</returns>
	public bool resetTapAction() {
		if ( tapActionInAction == true &&
			 waitEffect.activeSelf == true ) {
			if ( tapActionTween != null && tapActionTween.IsComplete() == false ) {
				tapActionTween.Complete( true );				// 同タイプでコンプリートすると一瞬ゼロになることが
			}
			tapActionTween = waitEffect.transform.DOScale( Vector3.one,
														   0.3f );
			tapActionInAction = false;
			return true;
		}

		return false;
	}

	/// <summary>
	/// Sets the unit move finish.
	/// </summary>
	public void setUnitMoveFinish() {
		__shrineUnitData.isMoveFinished = true;

		if ( __shrineUnitData.oTileId != __shrineUnitData.tileId ) {
			showTapAction( true );
		}
	}

	/// <summary>
	/// Uns the set unit move finish.
	/// </summary>
	public void unsetUnitMoveFinish() {
		__shrineUnitData.isMoveFinished = false;

		showTapAction( false );
	}

	/// <summary>
	/// Sets the unit action finish.
	/// </summary>
	public void setUnitActionFinish(bool end = true) {
		// animation done
		if ( end ) {
			dumCon.ChangeDumAnimation( AnimeController.AnimeEnum.STD, AnimeController.DirecEnum.NOCHANGE, 1.0f );
			dumCon.ChangeColor( Color.grey );
		}

		__shrineUnitData.isMoveFinished = true;
		__shrineUnitData.isActionFinished = true;
		isSelectable = false;
		if ( faceCon != null ) {
			// dead is black.
			faceCon.setBlackFace( __shrineUnitData.nHp > 0  );
			faceCon.setActiveUnit( false );
		}
		showTapAction( false );
	}

	/// <summary>
	/// Uns the set unit action finish.
	/// </summary>
	public void unsetUnitActionFinish() {
		dumCon.ChangeDumAnimation( AnimeController.AnimeEnum.WLK, AnimeController.DirecEnum.NOCHANGE, 0.5f );
		dumCon.ChangeColor( Color.white );

		__shrineUnitData.isMoveFinished = false;
		__shrineUnitData.isActionFinished = false;
		if ( faceCon != null ) {
			faceCon.setBlackFace( false );
		}
		isSelectable = true;
	}


	/// <summary>
	/// Sets the unit dead.
	/// </summary>
	public void setUnitDead() {
		// blackout face
		if ( faceCon != null ) {
			faceCon.setDeadFace( true );
			faceCon.setBlackFace( true );
		}

		__shrineUnitData.isMoveFinished = true;
		__shrineUnitData.isActionFinished = true;
		this.gameObject.SetActive( false );
	}

	/// <summary>
	/// Sets the unit leader.
	/// </summary>
	public void setUnitLeader(bool leader){
		dumCon.ShowLeader(leader);

		// save flag
		shrineUnitData.isLeader = leader;
	}

	/// <summary>
	/// Checks the unit leader.
	/// </summary>
	public void checkSetUnitLeader() {
		setUnitLeader(__shrineUnitData.isLeader);
	}


	/// <summary>
	/// Get the card data.
	/// </summary>
	/// <returns>The card data.</returns>
	public CardData getCardData() {
		return __shrineUnitData.getCardData( );
	}

	/// <summary>
	/// Update the health.
	/// </summary>
	/// <param name="hp">Hp.</param>
	/// <param name="updateFace">If set to <c>true</c> update face.</param>
	public void UpdateHp( int hp, bool updateFace = true ) {
		__shrineUnitData.nHp = hp;

		if ( updateFace && faceCon != null ) {
			faceCon.updateHealth( __shrineUnitData.nHp, __shrineUnitData.nMaxHp );
		}

		// hp
		hpMaskObject.transform.localScale = new Vector3( 1.0f - (float)__shrineUnitData.nHp/__shrineUnitData.nMaxHp, 1.0f, 1.0f );
	}

	/// <summary>
	/// Sets the sort layer.
	/// </summary>
	/// <param name="layer">Layer.</param>
	public void SetSortLayer( int layer ) {
		if ( setSortLayer == null ) {
			setSortLayer = GetComponent<SetSortingLayer>( );
		}
		if ( setSortLayer != null ) {
			setSortLayer.OrderInLayer = layer;
		}
	}
}
