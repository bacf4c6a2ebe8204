/*
 * Base for rows in a select dialog. It holds the row's data, whose setter calls the
 * OnChangeItemData hook. It switches optional child objects to show selection, a selection number,
 * disabled states and a normal text. Every optional object is null-checked, so a row prefab may
 * leave any of them unset. Disable and DisableSp need buttonScript and mark the button disabled;
 * DisableIgnoreButton changes only the visuals and the disabler overlay; Enable clears the button
 * flag and both disable texts.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

//------------------------------------------------------------------------------
/// <summary>
/// ダイアログアイテムの基本クラス
/// </summary>
public abstract class SelectDlgItemBase<DlgItemData> : MonoBehaviour {

	//------------------------------------------------------------------------------
	public GameObject messageReceiver;
	public GameObject objFlashOnPush;
	public GameObject[] objIgnoreDisable;
	public GameObject objDisabler;
	public GameObject objDisableText;
	public GameObject objDisableSpText;

	public GameObject objSelected;
	public GameObject objSelectedText;

	public GameObject objNormalText;

	public GameObject objShowCheck;

	/// <summary>
	/// Number last shown on the selected text, or -1 when none.
	/// </summary>
	public int nSelectNumber = -1;

	public string emptyString;

	private DlgItemData __itemData;

	/// <summary>
	/// When true, selection numbers are never written into objSelectedText and nSelectNumber stays
	/// -1.
	/// </summary>
	protected bool NoMultiNumber = false;

	public ZENNEDEXButton buttonScript { get; set; }

	/// <summary>
	/// Assigning a value, even the same one, runs OnChangeItemData.
	/// </summary>
	public DlgItemData itemData { get{ return __itemData; } set { __itemData = value; OnChangeItemData(); } }
	public GameObject listUI {get;set;}


	protected virtual void OnChangeItemData(){}

    //------------------------------------------------------------------------------
    private void Awake(){
		AwakeBase();
	}//private void Awake()

	//------------------------------------------------------------------------------
	protected void AwakeBase(){
		// All state visuals start hidden; objShowCheck and objDisabler are left as placed.
		if( objSelected != null )			objSelected.SetActive( false );
		if( objSelectedText != null )		objSelectedText.SetActive( false );
		if( objDisableText != null )		objDisableText.SetActive( false );
		if( objDisableSpText != null )		objDisableSpText.SetActive( false );
		if( objNormalText != null )			objNormalText.SetActive( false );
	}//protected void AwakeBase()
	
	//------------------------------------------------------------------------------
	public void Selected( bool isSelected, int Number = -1 ){

		if( objSelectedText != null ){
			if( objSelected != null ){
				
				// A numbered selection, or a row that already shows a number, also turns on the
				// renderer of the PushAnime child, on select and on deselect alike.
				if( Number > 0 || nSelectNumber > 0 ){
					objSelected.SetActive( isSelected );

					// 押された時のアニメ
					GameObject objPushAnime = objSelected.FindFromNameInChild("PushAnime");
					if(objPushAnime != null){
						objPushAnime.GetComponent<Renderer>().enabled = true;
					}
				}else{
					objSelected.SetActive( isSelected );
				}
			}

			// The number text changes only on deselect or when a positive number is given, so
			// Selected(true) without a number leaves any shown number alone. Example:
			// Selected(true, 2) shows "2" and stores 2; Selected(false) hides the text and resets
			// nSelectNumber to -1.
			if( !isSelected || Number > 0 ){
				objSelectedText.GetComponent<Renderer>().enabled = isSelected;
				objSelectedText.SetActive( isSelected );

				nSelectNumber = -1;
				if( NoMultiNumber == false )
				{
					if( Number > 0 ){
						objSelectedText.ChangeText( Number.ToString() );
						nSelectNumber = Number;
					}
				}
			}
		}else if( objSelected != null ){
			objSelected.SetActive( isSelected );
		}

		// The hook runs on every call, whichever objects exist.
		OnSelected( isSelected );
	}//public void Selected()

	//------------------------------------------------------------------------------
	public void ToggleSelected()
	{
		Selected( !isSelected() );
	}//public void ToggleSelected()

	//------------------------------------------------------------------------------
	public bool isSelected() {
		// Selection state lives in objSelected's active flag, so a row without objSelected always
		// reads as unselected.
		if (objSelected != null)			return objSelected.activeSelf;
		else								return false;
	}//public bool isSelected()

	//------------------------------------------------------------------------------
	public void Disable( string text = null ){
		// Without buttonScript nothing changes, not even the text.
		if( buttonScript != null ){
			buttonScript.disable = true;

			if( objDisableText != null ){
				// A null text hides the disable text; the special text is hidden either way, so
				// only one reason shows.
				if( text != null ){
					objDisableText.ChangeText( text );
					objDisableText.SetActive( true );
					objDisableText.GetComponent<Renderer>().enabled = true;
				
					if( objDisableSpText != null ){
					    objDisableSpText.SetActive( false );
						objDisableSpText.GetComponent<Renderer>().enabled = false;
					}
				}else{
					objDisableText.SetActive( false );
					objDisableText.GetComponent<Renderer>().enabled = false;
				
					if( objDisableSpText != null ){
					    objDisableSpText.SetActive( false );
						objDisableSpText.GetComponent<Renderer>().enabled = false;
					}
				}
			}
		}
	}//public void Disable()
	
	//------------------------------------------------------------------------------
	public void DisableSp( string text = null ){
		// Works like Disable but for the special text; when objDisableSpText is unset, the normal
		// disable text is left untouched.
		if( buttonScript != null ){
			buttonScript.disable = true;

			if( objDisableSpText != null ){
				if( text != null ){
					objDisableSpText.ChangeText( text );
					
					if( objDisableText != null ){
						objDisableText.SetActive( false );
						objDisableText.GetComponent<Renderer>().enabled = false;
					}
					objDisableSpText.SetActive( true );
					objDisableSpText.GetComponent<Renderer>().enabled = true;
				}else{
					if( objDisableText != null ){
						objDisableText.SetActive( false );
						objDisableText.GetComponent<Renderer>().enabled = false;
					}
				    objDisableSpText.SetActive( false );
					objDisableSpText.GetComponent<Renderer>().enabled = false;
				}
			}
		}
	}//public void DisableSp()

	//------------------------------------------------------------------------------
	public void DisableIgnoreButton( string text = null ){
		// Leaves buttonScript as it is. It prefers the special text and falls back to the normal
		// disable text, showing either only for a non-null text, then turns on the objDisabler
		// overlay and its SpriteRenderer.
		if( objDisableSpText != null )
		{
			objDisableSpText.ChangeText( (text != null) ? text : string.Empty );
			    
			if( objDisableText != null ){
				objDisableText.SetActive( false );
				objDisableText.GetComponent<Renderer>().enabled = false;
			}
		    objDisableSpText.SetActive( text != null );
			objDisableSpText.GetComponent<Renderer>().enabled = (text != null);
		}
		else if( objDisableText != null )
		{
			objDisableText.ChangeText( (text != null) ? text : string.Empty );
			objDisableText.SetActive( text != null );
			objDisableText.GetComponent<Renderer>().enabled = (text != null);
		}
		
		if( objDisabler != null ){
			objDisabler.SetActive(true);
			SpriteRenderer sR = objDisabler.GetComponent<SpriteRenderer>();
			if( sR ){ sR.enabled = true; }
		}
	}//public void DisableIgnoreButton()
	
	//------------------------------------------------------------------------------
	public void ShowNormalText( bool isShow, string text ){
		if( objNormalText != null ){
			objNormalText.SetActive( isShow );
			objNormalText.EnableRendererChildAll( isShow );

			// A null text keeps the current text and changes only visibility.
			if( text != null ){
				objNormalText.ChangeText( text );
			}
		}
	}//public void ShowNormalText()

	//------------------------------------------------------------------------------
	/// <summary>
	/// 選択可能な状態で初期化
	/// </summary>
	public void Enable(){

		if( buttonScript != null ){
			buttonScript.disable = false;
		}

		if( objDisableText != null ){
			objDisableText.SetActive( false );
			objDisableText.GetComponent<Renderer>().enabled = false;
		}

		if( objDisableSpText != null ){
			objDisableSpText.SetActive( false );
			objDisableSpText.GetComponent<Renderer>().enabled = false;
		}
	}//public void Enable()

	//------------------------------------------------------------------------------
	/// <summary>
	/// リストの更新が必要か
	/// </summary>
	public virtual bool isNeedUpdate( object data = null )
	{
		// By default every row needs updating; subclasses may compare against the given data.
		return true;
	}//public virtual bool isNeedUpdate()

	//------------------------------------------------------------------------------
	/// <summary>
	/// DlgItemData の変更時に更新を行う
	/// </summary>
	public void UpdateItem()
	{
		// Re-runs the change hook after the data object was modified in place, without reassigning
		// itemData.
		OnChangeItemData();
	}//public void UpdateItem()
	
	//------------------------------------------------------------------------------
	/// <summary>
	/// アイテムの名前の変更
	/// </summary>
	public virtual void ItemNameChange( string text = null ){}

	//------------------------------------------------------------------------------
	/// <summary>
	/// アイテムの選択・非選択の時の追加更新
	/// </summary>
	public virtual void OnSelected( bool isSelected ){}

}//public class SelectDlgItemBase<DlgItemData> : MonoBehaviour 
