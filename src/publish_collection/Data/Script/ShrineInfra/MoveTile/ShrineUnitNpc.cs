/*
 * Drives the on-board visuals of an NPC unit in a shrine battle: the name label, the HP bar, a
 * spawned dummy figure, the face icon, and three tap-action effects. OnAwake reads the unit data,
 * so `init` or the `shrineUnitData` setter must supply it before then. The three effects are
 * mutually exclusive: showing one hides the others. They share one tween, and each method
 * completes the running tween before it starts a new one. The turn methods write the move, action
 * and leader flags back into the shared unit data while they update the dummy and face.
 */
using UnityEngine;
using System;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using ICSharpCode.SharpZipLib.Zip;
using TMPro;
using DG.Tweening;

public class ShrineUnitNpc : ExMonoBehaviour, ShrineUnitInterface {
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

	public GameObject			attackEffect;
	public GameObject			canAttackEffect;
	public GameObject			groupAttackEffect;

	/// <summary>
	/// True while an effect is enlarged by `dragOverTapAction`. `resetTapAction` clears it, and so
	/// does `showTapAction` when it cuts a running tween short.
	/// </summary>
	private bool				tapActionInAction = false;
	/// <summary>
	/// One tween shared by all three effects. Each new animation first completes the previous one,
	/// so its end scale and its OnComplete take effect before the field is overwritten.
	/// </summary>
	private Tweener				tapActionTween;
	private SetSortingLayer		setSortLayer;
	/// <summary>
	/// The values double as the int `type` argument of `showTapAction`. END is the count that the
	/// hide-all loop walks.
	/// </summary>
	private enum TapActionType {
		Attack,
		CanAttack,
		GroupAttack,

		END,
	}

	public GameObject thisGameObject { get { return this.gameObject; } }
	public ShrineUnitData shrineUnitData { get { return __shrineUnitData; } set { __shrineUnitData = value; } }
	public int shrineNpcId { get { return ( ( ShrineUnitNpcData )__shrineUnitData ).shrineNpcId; } }
	public FaceController faceCon { get; set; }
	public DumController dumCon { get; set; }

	protected override void OnAwake( ) {
		base.OnAwake( );

		// set name
		nameText.text = __shrineUnitData.catName;
		// The label width is the text's preferred width plus 0.5 padding; for example, 3.2 gives
		// 3.7.
		float	textLength = nameText.preferredWidth + 0.5f;
		nameBaseWindow.size.x = textLength;

		// create dummies
		dumCon = GameObject.Instantiate( masterDumCon );
		dumCon.transform.SetParent( this.transform, false );
		dumCon.init( ( DumController.Military )__shrineUnitData.milType, __shrineUnitData.isFriendly, 6, true, __shrineUnitData.nJobType, __shrineUnitData.nSex );
		dumCon.reset( false );
	}

	protected override void OnUpdate( ) {
		base.OnUpdate( );
	}

	// -----------------------------------------------------------------
	// Public method
	// -----------------------------------------------------------------
	public void init(ShrineUnitData shrineUnitData) {
		__shrineUnitData = shrineUnitData;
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
			// The mask's x scale is 1 minus the HP ratio, so it grows as HP drops. For example, 30
			// of 120 HP gives 0.75.
			hpMaskObject.transform.localScale = new Vector3(1.0f - (float)__shrineUnitData.nHp/__shrineUnitData.nMaxHp, 1.0f, 1.0f);
			break;
		case ShrineBattle.UnitInfoDisplay.NAME:
			nameObject.SetActive( true );
			hpObject.SetActive( false );
			break;
		// Any unlisted display type falls through with NONE and TARGET and hides both name and HP.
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
		// Selecting and unselecting both play the walk animation at 0.5 and restore white. They
		// differ only in the face highlight.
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
			faceCon.setActiveUnit(false);
		}
	}

	/// <summary>
	/// Shows the tap action.
	/// </summary>
	/// <param name="show">If set to <c>true</c> show.</param>
	/// <param name="type">Type.</param>
	public void showTapAction(bool show, int type = (int)TapActionType.Attack) {
		GameObject	target = null;
		switch( (TapActionType)type ) {
		case TapActionType.Attack:
			target = attackEffect;
			// Showing one effect hides any other active effect through recursive calls. Each
			// recursive call starts a hide tween and stores it in `tapActionTween`.
			if ( show && canAttackEffect.activeSelf ) {
				showTapAction( false, (int)TapActionType.CanAttack );
			}
			if ( show && groupAttackEffect.activeSelf ) {
				showTapAction( false, (int)TapActionType.GroupAttack );
			}
			break;
		case TapActionType.CanAttack:
			target = canAttackEffect;
			if ( show && attackEffect.activeSelf ) {
				showTapAction( false, (int)TapActionType.Attack );
			}
			if ( show && groupAttackEffect.activeSelf ) {
				showTapAction( false, (int)TapActionType.GroupAttack );
			}
			break;
		case TapActionType.GroupAttack:
			target = groupAttackEffect;
			if ( show && attackEffect.activeSelf ) {
				showTapAction( false, (int)TapActionType.Attack );
			}
			if ( show && canAttackEffect.activeSelf ) {
				showTapAction( false, (int)TapActionType.CanAttack );
			}
			break;
		// Any other type, including END, lands here. With show false, it hides types 0 to END-1.
		// With show true, it does nothing.
		default:
			if ( show == false ) {
				for( int i=0 ; i< (int)TapActionType.END ; i++ ) {
					showTapAction( show, i );
				}
			}
			return;
		}

		// Completing jumps the pending tween to its end, which runs its OnComplete. A hide started
		// by the recursive calls above therefore deactivates its effect at once, before
		// `tapActionTween` is replaced.
		if ( tapActionTween != null && tapActionTween.IsComplete() == false ) {
			tapActionTween.Complete();
			tapActionInAction = false;
		}
		if ( show ) {
			// Showing activates the effect first, then scales it to one over 0.3 s. Hiding scales
			// it linearly to zero and deactivates it only when that tween completes.
			target.SetActive( show );
			tapActionTween = target.transform.DOScale( Vector3.one,
													   0.3f );
		} else {
			tapActionTween = target.transform.DOScale( Vector3.zero,
													   0.3f )
									.SetEase( Ease.Linear )
									.OnComplete( ( ) => { hideTapAction( type );} );
		}
	}


	/// <summary>
	/// Determines whether this instance is tap action showing.
	/// </summary>
	/// <returns><c>true</c> if this instance is tap action showing; otherwise, <c>false</c>.</returns>
	public bool isTapActionShowing() {
		// Reports the enlarged state set by the drag methods, not whether an effect is visible.
		return tapActionInAction;
	}



	/// <summary>
	/// Hides the tap action.
	/// </summary>
	/// <param name="type">Type.</param>
	private void hideTapAction( int type ) {
		switch( (TapActionType)type ) {
		case TapActionType.Attack:
			attackEffect.SetActive( false );
			break;
		case TapActionType.CanAttack:
			canAttackEffect.SetActive( false );
			break;
		case TapActionType.GroupAttack:
			groupAttackEffect.SetActive( false );
			break;
		}
	}

	/// <summary>
	/// Drag the over tap action.
	/// </summary>
	/// <returns>The over tap action.</returns>
	public bool dragOverTapAction() {
		// Enlarges the first active effect, checked in the order attack, can-attack, group, to
		// 1.25 times its size. If the flag is already set, nothing changes and true is returned.
		if ( tapActionInAction == false &&
			 attackEffect.activeSelf == true ) {
			if ( tapActionTween != null && tapActionTween.IsComplete() == false ) {
				tapActionTween.Complete();
			}
			tapActionTween = attackEffect.transform.DOScale( Vector3.one * 1.25f,
															 0.3f );
			tapActionInAction = true;
		} else if ( tapActionInAction == false &&
					canAttackEffect.activeSelf == true ) {
			if ( tapActionTween != null && tapActionTween.IsComplete() == false ) {
				tapActionTween.Complete();
			}
			tapActionTween = canAttackEffect.transform.DOScale( Vector3.one * 1.25f,
																0.3f );
			tapActionInAction = true;
		} else if ( tapActionInAction == false &&
					groupAttackEffect.activeSelf == true ) {
			if ( tapActionTween != null && tapActionTween.IsComplete() == false ) {
				tapActionTween.Complete();
			}
			tapActionTween = groupAttackEffect.transform.DOScale( Vector3.one * 1.25f,
																  0.3f );
			tapActionInAction = true;
		}

		return tapActionInAction;
	}

	/// <summary>
	/// Resets the tap action.
	/// </summary>
	/// <returns>The tap action.</returns>
	public bool resetTapAction() {
		// Reverses `dragOverTapAction` by scaling the active effect back to one. It returns true
		// only when it started a shrink.
		if ( tapActionInAction == true &&
			 attackEffect.activeSelf == true ) {
			if ( tapActionTween != null && tapActionTween.IsComplete() == false ) {
				tapActionTween.Complete();
			}
			tapActionTween = attackEffect.transform.DOScale( Vector3.one,
															 0.3f );
			tapActionInAction = false;
			return true;
		} else if ( tapActionInAction == true &&
					canAttackEffect.activeSelf == true ) {
			if ( tapActionTween != null && tapActionTween.IsComplete() == false ) {
				tapActionTween.Complete();
			}
			tapActionTween = canAttackEffect.transform.DOScale( Vector3.one,
																0.3f );
			tapActionInAction = false;
			return true;
		} else if ( tapActionInAction == true &&
					groupAttackEffect.activeSelf == true ) {
			if ( tapActionTween != null && tapActionTween.IsComplete() == false ) {
				tapActionTween.Complete();
			}
			tapActionTween = groupAttackEffect.transform.DOScale( Vector3.one,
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
	}

	/// <summary>
	/// Uns the set unit move finish.
	/// </summary>
	public void unsetUnitMoveFinish() {
		__shrineUnitData.isMoveFinished = false;
	}

	/// <summary>
	/// Sets the unit action finish.
	/// </summary>
	public void setUnitActionFinish(bool end = true) {
		// animation done
		if ( end ) {
			// Both branches play the standing animation. Only `end` true greys the dummy out;
			// otherwise it stays white.
			dumCon.ChangeDumAnimation( AnimeController.AnimeEnum.STD, AnimeController.DirecEnum.NOCHANGE, 1.0f );
			dumCon.ChangeColor( Color.grey );
		} else {
			dumCon.ChangeDumAnimation( AnimeController.AnimeEnum.STD, AnimeController.DirecEnum.NOCHANGE, 1.0f );
			dumCon.ChangeColor( Color.white );
		}

		__shrineUnitData.isMoveFinished = true;
		__shrineUnitData.isActionFinished = true;
		// Unlike the other face calls, this one has no null check, so `faceCon` must be assigned
		// before calling.
		faceCon.setBlackFace(true);
	}

	/// <summary>
	/// Uns the set unit action finish.
	/// </summary>
	public void unsetUnitActionFinish() {
		// Restores the walking, white, ready state and clears both finish flags, so the unit can
		// act again.
		dumCon.ChangeDumAnimation( AnimeController.AnimeEnum.WLK, AnimeController.DirecEnum.NOCHANGE, 0.5f );
		dumCon.ChangeColor( Color.white );

		__shrineUnitData.isMoveFinished = false;
		__shrineUnitData.isActionFinished = false;
		faceCon.setBlackFace(false);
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

		// The flags are set so a dead unit counts as done for the turn, then the whole object is
		// deactivated.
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
		// HP is stored and the mask rescaled even when the HP display is hidden. The next HP
		// display then shows the current value.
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
		// The component lookup is cached on first use. If the object has no SetSortingLayer, the
		// lookup repeats on every call and the layer is ignored.
		if ( setSortLayer == null ) {
			setSortLayer = GetComponent<SetSortingLayer>( );
		}
		if ( setSortLayer != null ) {
			setSortLayer.OrderInLayer = layer;
		}
	}

	/// <summary>
	/// Raises the push button event.
	/// </summary>
	/// <param name="name">Name.</param>
	public void OnPushButton( string name ) {
		// Only button names starting with "EnemyUnit" on a living unit act here: they select the
		// tile the unit stands on, passing false.
		if ( name.StartsWith( "EnemyUnit" ) &&
			 shrineUnitData.isDead == false ) {
			ShrineBattle.Instance.selectTile( ShrineBattle.Instance.getTile( shrineUnitData.tileId ), false );
		}
	}
}
