/*
 * Keeps one scene-persistent UI root that holds dialog and overlay templates, and exposes static
 * wrappers that clone those templates and fill in their fields. Every static wrapper goes through
 * the shared __root set in the constructor, so a KTUIRoot must exist before any of them runs. The
 * "processing" overlay is reference-counted through the static nProcessingShowCount: each
 * ShowProcessing call must be matched by one HideProcessing call, and only the first show and the
 * last hide change what is visible. Progress sources passed to those calls are kept in a list, and
 * their values are multiplied into one rate that is pushed to the loading text each frame.
 */
using UnityEngine;
using TMPro;
using System.Collections;
using System.Collections.Generic;

/**
 * <summary>
 * ゲーム画面上に表示したい2Dコンポーネントをこのコンポーネントの子供に追加していく
 * カードもこれを親にして動的に追加して表示！
 * </summary>
 */
public class KTUIRoot : CameraBase
{
	// カメラのレイヤー番号格納用変数
	public	int									layerGUI_ID;

	// 専用マテリアル
	public	Material								materialSprite = null;

	// テンプレート：フェード壁紙
	public	GameObject								fadeWindow = null;
	
	// テンプレート：通信中の表示
	public	GameObject								processingFade = null;
	/// <summary>
	/// Loading animation shown together with processingFade; it receives the combined progress of
	/// every registered ProgressInterface.
	/// </summary>
	public	LoadingAnime							processingText = null;

	// テンプレート：はい/いいえ ダイアログ
	public	GameObject								yesNoObject = null;

	// テンプレート：確認ダイアログ
	public	GameObject								confirmObject = null;

	// テンプレート：数字選択
	public	GameObject								inputNumObject = null;

	// テンプレート：数字詳細ダイアログ
	public	GameObject								inputNumDetailObject = null;

	// テンプレート：文字入力
	public	GameObject								inputTextObject = null;

	// メッセージポップアップ
	public	GameObject								msgPopupObject = null;

	/// <summary>
	/// Template that MessageL clones; it is filled in exactly like msgPopupObject.
	/// </summary>
	public	GameObject								msgPopupLObject = null;

	// メッセージボックス
	public	GameObject								simpleSelectObject = null;

	// カード詳細
	public	GameObject								cardDetailObject = null;

	// チュートリアルブロック
	public	GameObject								tutorialBlockObject = null;
	
	// コイン不足した時用の確認ダイアログ
	public	GameObject								kobanLackConfirmYesNo = null;

	// キーボード不要の文字入力ダイアログ
	public	GameObject								textInputDialog = null;
	
	/// <summary>
	/// Template cloned by GetTipBox; it is hidden from the Inspector but still public.
	/// </summary>
	[HideInInspector]
	public	KTUITips								tipsBox = null;

	// 通信中表示の呼び出し回数
	private static int								nProcessingShowCount;

	// 進捗表示用のリスト
	private ArrayList								progressShowRateList = new ArrayList();
	
	/// <summary>
	/// Stores the instance in the static __root that every static wrapper uses; if more than one
	/// instance is constructed, the last one wins.
	/// </summary>
	private KTUIRoot()
	{
		__root = this;
	}

	public static KTUIRoot Instance
    {
        // Returns null until an instance has been constructed.
        get { return __root; }
    }

	protected override void OnAwake()
	{
		// Keeps the root alive across scene loads, so __root and its templates stay usable after a
		// scene change.
		DontDestroyOnLoad( this.gameObject );
		// 自身の親なんていらないよ。
		base.OnAwake();
		
		// Sets the overlay tint to black at 75% alpha before any ShowProcessing call can activate
		// it.
		processingFade.GetComponent<KTUIFade>().color = new Color( 0.0f, 0.0f, 0.0f, 0.75f );
	}

	protected override void OnUpdate()
	{
		base.OnUpdate();
		// Refreshes the combined progress every frame while sources are registered.
		UpdateProgressingText( Time.deltaTime );
	}
	
	private void UpdateProgressingText( float fTime = 100.0f ){
		// With no sources the text is left alone, so it keeps whatever value it was last given.
		if( progressShowRateList.Count > 0 ){
			float buff = 1.0f;
			for( int i = 0; i < progressShowRateList.Count; ++i ){
				ProgressInterface tmp = progressShowRateList[i] as ProgressInterface;
				if( tmp != null ){
					// Progress values are multiplied, e.g. sources at 0.5 and 0.8 give 0.4; list
					// entries that are not ProgressInterface count as 1.
					buff *= tmp.GetProgress();
				}
			}
			
			processingText.SetProgress( buff );
		}
		
	}
	
	public static bool isProcessingActive()
	{
		// True while at least one ShowProcessing call has no matching HideProcessing call yet.
		return ( nProcessingShowCount > 0 ? true : false );
	}
	
	public static ShowProcessingDelay_Handle ShowProcessingDelay( float fDelay, bool isFade = true, ProgressInterface rateShow = null ){
		// The handle is returned even when __root is null, but then no coroutine runs and nothing
		// is ever shown.
		ShowProcessingDelay_Handle handle = new ShowProcessingDelay_Handle( rateShow );
		
		if( __root != null ){
			__root.StartCoroutine( ShowProcessingDelay_Func( fDelay, isFade, rateShow, handle ) );
		}
		return handle;
	}
	
	/// <summary>
	/// Waits fDelay seconds and shows the overlay only if the handle has not finished by then; for
	/// example, with fDelay 0.5 and Finish called at 0.3 s, nothing is ever shown. The show and the
	/// hide always come in a pair here, so the counter stays balanced.
	/// </summary>
	private static IEnumerator ShowProcessingDelay_Func( float fDelay, bool isFade, ProgressInterface rateShow, ShowProcessingDelay_Handle handle  ){
		// 表示を遅らせつつ、終了したら表示しないよ
		float fTime = 0.0f;
		while( fTime < fDelay ){
			if( handle.IsFinish() ){
				yield break;
			}
			// Time is summed from deltaTime, so an fDelay of 0 or less skips the wait on the first
			// frame.
			fTime += Time.deltaTime;
			yield return null;
		}
		if( handle.IsFinish() ){
			yield break;
		}
		
		// Registers rateShow here so that its progress feeds the overlay only while the overlay is
		// visible.
		ShowProcessing( isFade, rateShow );
		
		// 終了するまでループ
		while( !handle.IsFinish() ){
			yield return null;
		}
		
		// Passes the same rateShow so it is taken out of the progress list that ShowProcessing
		// added it to.
		HideProcessing( rateShow );
	}
	
	/// <summary>
	/// None activates the overlay without starting either fade animation, because the switch in
	/// ShowProcessing has no case for it.
	/// </summary>
	public enum ProcessingFadeType{
		None,
		Fade,
		KeyFade,
	}
	
	public static void ShowProcessing( bool isFade = true, ProgressInterface rateShow = null )
	{
		// The bool overload can only choose Fade or KeyFade; None has to be passed through the
		// enum overload.
		ShowProcessing( isFade ? ProcessingFadeType.Fade : ProcessingFadeType.KeyFade, rateShow );
	}
	
	/// <summary>
	/// Lets a caller end a delayed overlay, either by calling Finish or by letting its progress
	/// source report IsFinish.
	/// </summary>
	public class ShowProcessingDelay_Handle{
		private bool isEnd = false;
		private ProgressInterface showProgressRate = null;
		public ShowProcessingDelay_Handle( ProgressInterface p ){
			showProgressRate = p;
		}

		public void Update(){
			// ProgressInterfaceが終了していたら終了する
			if( showProgressRate != null && showProgressRate.IsFinish() ){
				isEnd = true;
			}
		}
		public void Finish(){
			isEnd = true;
		}
		public bool IsFinish(){
			// Polls the progress source on every query, so the coroutine notices completion
			// without anyone calling Finish.
			Update();
			return isEnd;
		}
	}
	
	public static void ShowProcessing( ProcessingFadeType fadeType, ProgressInterface rateShow = null )
	{
		if( rateShow != null ){
			// Adding the source and refreshing at once means the text shows its current rate
			// straight away instead of on the next frame.
			__root.progressShowRateList.Add( rateShow );
			__root.UpdateProgressingText( 100.0f );
		}
		
		// Only the first outstanding request activates the overlay and starts its fade; nested
		// calls only raise the count.
		if( nProcessingShowCount == 0 ){
			__root.processingFade.SetActive( true );
			// フェードするか
			switch( fadeType ){
				case ProcessingFadeType.Fade:
					__root.processingFade.GetComponent<KTUIFade>().FadeStart( true );
				break;
				case ProcessingFadeType.KeyFade:
					__root.processingFade.GetComponent<KTUIFade>().KeyFade();
				break;
			}
			__root.processingText.gameObject.SetActive( true );
		}
		// Every call increments the count, so every call needs exactly one HideProcessing to undo
		// it.
		nProcessingShowCount++;
	}
	
	public static void ChangeProcessing( bool isFade = true )
	{
		// Has no effect while the overlay is not shown; it restarts the chosen fade on the already
		// visible overlay.
		if( nProcessingShowCount > 0 ){
			if( isFade ){
				__root.processingFade.GetComponent<KTUIFade>().FadeStart( true );
			}else{
				__root.processingFade.GetComponent<KTUIFade>().KeyFade();
			}
		}
	}
	
	public static void HideProcessing( ProgressInterface rateShow = null )
	{
		if( rateShow != null ){
			// ArrayList.Remove drops only the first matching entry, so a source added twice needs
			// two hides to leave the list.
			__root.progressShowRateList.Remove( rateShow );
			__root.UpdateProgressingText( 100.0f );
		}
		
		// The overlay fades out and the text hides only when the last outstanding request is
		// released.
		nProcessingShowCount--;
		if( nProcessingShowCount <= 0 ){
			__root.processingFade.GetComponent<KTUIFade>().FadeEnd( false );
			__root.processingText.gameObject.SetActive( false );
			// Clamping to zero stops extra Hide calls from pushing the count negative, which would
			// swallow later Show calls.
			nProcessingShowCount = 0;
		}
	}
	
	/// <summary>
	/// Hides the overlay and text without touching the count, so isProcessingActive still reports
	/// true; RestoreTempHideProcess brings them back.
	/// </summary>
	public static void TempHideProcess(){
		if( nProcessingShowCount > 0 ){
			__root.processingFade.SetActive( false );
			__root.processingText.gameObject.SetActive( false );
		}
	}
	
	public static void RestoreTempHideProcess(){
		if( nProcessingShowCount > 0 ){
			__root.processingFade.SetActive( true );
			__root.processingText.gameObject.SetActive( true );
		}
	}
	
	// ボタン表示。スプライトを指定して、位置指定も出来ます。
	public GameObject CreateButtonIndirect( string name, GameObject reciever, Sprite sprite, Vector3 position, Vector3 scale )
	{
		// ゲームオブジェクトの新規生成
		GameObject obj = new GameObject( name );
		// Parenting under the root keeps the button alive across scenes together with the root.
		obj.transform.parent = transform;
		// 所属レイヤを指定
		obj.layer = layerGUI_ID;
		
		// 位置、回転、拡大縮小の指定
		obj.transform.position = new Vector3( position.x, position.y, position.z );
		// Position is set in world space, but scale is applied as local scale relative to the
		// root.
		obj.transform.rotation = Quaternion.identity;
		obj.transform.localScale = new Vector3( scale.x, scale.y, scale.z );
		
		// コンポーネントを初期化
		SpriteRenderer rend	 	= obj.AddComponent<SpriteRenderer>();
		rend.sprite = sprite;
		rend.color = Color.white;
		
		// ボタンコンポーネントも作成
		KTUIButton button		= obj.AddComponent<KTUIButton>();
		// ボタンを押した時に受け取るオブジェクトを設定
		button.messageReciever = reciever;
		
		return obj;
	}
	
	// ボタン表示。スプライトを指定して、位置指定も出来ます。
	public static GameObject CreateButton( string name, GameObject reciever, Sprite sprite, Vector3 position, Vector3 scale )
	{
		// Uses the shared __root without a null check, as do most other static wrappers below.
		return __root.CreateButtonIndirect( name, reciever, sprite, position, scale );
	}

	// ボタン表示。スプライトを指定して、位置指定も出来ます。
	public GameObject Create4StateButtonIndirect( string name, GameObject reciever, Sprite[] sprite, Vector3 position, Vector3 scale )
	{
		// ゲームオブジェクトの新規生成
		GameObject obj = new GameObject( name );
		obj.transform.parent = transform;
		// 所属レイヤを指定
		obj.layer = layerGUI_ID;
		
		// 位置、回転、拡大縮小の指定
		obj.transform.position = new Vector3( position.x, position.y, position.z );
		obj.transform.rotation = Quaternion.identity;
		obj.transform.localScale = new Vector3( scale.x, scale.y, scale.z );
		
		// コンポーネントを初期化
		SpriteRenderer rend = obj.AddComponent<SpriteRenderer>();
		rend.sprite = sprite[0];
		rend.color = Color.white;
		
		// ボタンコンポーネントも作成
		KTUIButton button = obj.AddComponent<KTUIButton>();
		// ボタンを押した時に受け取るオブジェクトを設定
		button.messageReciever = reciever;
		// Only indices 0 (normal) and 3 (disabled) are read here, so the array must hold at least
		// four sprites.
		button.button_disable = sprite[3];
		button.color_disable = Color.white;
		
		return obj;
	}
	
	// ボタン表示。スプライトを指定して、位置指定も出来ます。
	public static GameObject Create4StateButton( string name, GameObject reciever, Sprite[] sprite, Vector3 position, Vector3 scale )
	{
		return __root.Create4StateButtonIndirect( name, reciever, sprite, position, scale );
	}

	public KTUIFade CreateFadeIndirect( GameObject objParent, float fZOffset = 0.0f )
	{
		// フェードオブジェクトを生成
		GameObject obj = GameObject.Instantiate( fadeWindow ) as GameObject;
		// 親オブジェクトに設定
		obj.transform.parent = objParent.transform;
		// 位置調整
		obj.transform.position = new Vector3( 0.0f, 0.0f, objParent.transform.position.z + fZOffset );
		// The fade sits at world x,y 0 and takes its depth from the parent's z plus fZOffset, so
		// it lies just in front of or behind the parent.
		obj.transform.rotation = Quaternion.identity;
		
		// フェードオブジェクトはクリックできるようにしとく
		// modelオブジェクトにコライダーがセットされてたら受け取る
		MouseCollider collider = obj.GetCollider();
		// A collider already on the clone is kept as is; otherwise a full-screen 1000x1000
		// collider is added so the fade catches clicks anywhere.
		if( collider == null ){
			collider = obj.AddComponent<MouseCollider>();
			collider.hitPlane = MouseCollider.HitPlane.FullScreen;
			collider.size = new Vector2( 1000.0f, 1000.0f );
			collider.center = Vector2.zero;
		}
		KTUIFade fade = obj.GetComponent<KTUIFade>();
		// Clicks on the fade are reported to the parent object.
		fade.messageReciever = objParent;

		// レイヤーをEventParentに合わせる
		obj.SetLayerChildAll( objParent, -1 );
		
		// The fade's layer is copied from the parent so the same camera draws it and it receives
		// the same input.
		return fade;
	}
	
	public static KTUIFade CreateFade( GameObject objParent, float fZOffset = 0.0f )
	{
		return __root.CreateFadeIndirect( objParent, fZOffset );
	}	
	
	//ダイアログ用
	public KTUIYesNo YesNoIndirect( string title, string message, GameObject reciever,
		string yesMethod, string noMethod = null, SE_ID se = SE_ID.Default, KTUIYesNo.ButtonID activeButton = KTUIYesNo.ButtonID.Yes )
	{
		// The dialog is cloned without a parent; the caller gets the component back and can adjust
		// it further.
		GameObject obj = GameObject.Instantiate( yesNoObject ) as GameObject;
		KTUIYesNo yesNo = obj.GetComponent<KTUIYesNo>();
		yesNo.titleTMPText.text = title;
		// The title's container is hidden when title is null or empty, so a message-only dialog
		// has no empty header.
		yesNo.titleTMPText.transform.parent.gameObject.SetActive( title != null && title.Length > 0 );
		yesNo.contentTMPText.text = message;
		yesNo.recieveObject = reciever;
		yesNo.yesMethod = yesMethod;
		// A null noMethod is stored as is; what the dialog does with it is left to KTUIYesNo.
		yesNo.noMethod = noMethod;
		yesNo.se_Open = se;
		yesNo.activeButton = activeButton;
		return yesNo;
	}

	public static KTUIYesNo YesNo( string title, string message, GameObject reciever, 
		string yesMethod, string noMethod = null, SE_ID se = SE_ID.Default, KTUIYesNo.ButtonID activeButton = KTUIYesNo.ButtonID.Yes )
	{
		return __root.YesNoIndirect( title, message, reciever, 
			yesMethod, noMethod, se, activeButton );
	}
	
	
	//	確認ダイアログ用
	public KTUIConfirm ConfirmIndirect( string title, string message, string buttonKey, 
		TextAlignmentOptions alignment, SE_ID se = SE_ID.Default )
	{
		GameObject obj = GameObject.Instantiate( confirmObject ) as GameObject;
		KTUIConfirm confirm = obj.GetComponent<KTUIConfirm>();
		confirm.titleTMPText.text = title;
		confirm.titleTMPText.transform.parent.gameObject.SetActive( title != null && title.Length > 0 );
		confirm.contentTMPText.text = message;
		confirm.contentTMPText.alignment = alignment;
		// The button label is a localization key, not display text; the static overload defaults
		// it to MSG_GENERAL_CLOSE.
		confirm.buttonTMPText.text = LocalizationManager.GetValue( buttonKey );
		confirm.se_Open = se;
		return confirm;
	}

	public static KTUIConfirm Confirm( string title, string message, string buttonKey = "MSG_GENERAL_CLOSE", TextAlignmentOptions alignment = TextAlignmentOptions.Center, SE_ID se = SE_ID.Default )
	{
		return __root.ConfirmIndirect( title, message, buttonKey, alignment, se );
	}
	
	// 指定した数値に変更できるポップアップ
	public KTUIInputNum InputNumIndirect( string message, GameObject reciever, int nMin, int nMax, int nDefault, string decideMethod, string cancelMethod = null, SE_ID se = SE_ID.Default )
	{
		GameObject numObj = GameObject.Instantiate( inputNumObject ) as GameObject;
		KTUIInputNum inputNum = numObj.GetComponent<KTUIInputNum>();
		inputNum.text = message;
		inputNum.recieveObject = reciever;
		inputNum.decideMethod = decideMethod;
		inputNum.cancelMethod = cancelMethod;
		// Min, max and default are passed through unchecked, so the caller must keep nDefault
		// between nMin and nMax.
		inputNum.nMin = nMin;
		inputNum.nMax = nMax;
		inputNum.nNum = nDefault;
		inputNum.se_Open = se;
	return inputNum;
	}

	public static KTUIInputNum InputNum( string message, GameObject reciever, int nMin, int nMax, int nDefault, string decideMethod, string cancelMethod = null, SE_ID se = SE_ID.Default )
	{
		return __root.InputNumIndirect( message, reciever, nMin, nMax, nDefault, 
			decideMethod, cancelMethod, se );
	}
	
	// 指定した数値に変更できるポップアップ
	public KTUIInputNumDetail InputNumDetailIndirect( GameObject reciever, int nMin, int nMax, int nDefault, string decideMethod, string cancelMethod = null, SE_ID se = SE_ID.Default )
	{
		// Works like InputNumIndirect but the template has no message text to set.
		GameObject numObj = GameObject.Instantiate( inputNumDetailObject ) as GameObject;
		KTUIInputNumDetail inputNum = numObj.GetComponent<KTUIInputNumDetail>();
		inputNum.recieveObject = reciever;
		inputNum.decideMethod = decideMethod;
		inputNum.cancelMethod = cancelMethod;
		inputNum.nMin = nMin;
		inputNum.nMax = nMax;
		inputNum.nNum = nDefault;
		inputNum.se_Open = se;
	return inputNum;
	}

	/// <summary>
	/// decideMethod defaults to null here, unlike InputNumDetailIndirect, where it must be given.
	/// </summary>
	public static KTUIInputNumDetail InputNumDetail( GameObject reciever, int nMin, int nMax, int nDefault, string decideMethod = null, string cancelMethod = null, SE_ID se = SE_ID.Default )
	{
		return __root.InputNumDetailIndirect( reciever, nMin, nMax, nDefault, 
			decideMethod, cancelMethod, se );
	}

	
	//テキストエディタ入力ダイアログ用
	public KTUIInputText InputTextIndirect( string message, GameObject reciever, int nMaxLength, string szDefault,
		string decideMethod, string cancelMethod = null, SE_ID se = SE_ID.Default )
	{
		GameObject obj = GameObject.Instantiate( inputTextObject ) as GameObject;
		KTUIInputText input = obj.GetComponent<KTUIInputText>();
		input.text = message;
		input.recieveObject = reciever;
		input.decideMethod = decideMethod;
		input.cancelMethod = cancelMethod;
		input.nMaxLength = nMaxLength;
		// szDefault is the starting text; nMaxLength is handed to the dialog to enforce.
		input.szDefault = szDefault;
		input.se_Open = se;
		return input;
	}
	
	public static KTUIInputText InputText( string message, GameObject reciever, int nMaxLength, string szDefault,
		string decideMethod = null, string cancelMethod = null, SE_ID se = SE_ID.Default )
	{
		return __root.InputTextIndirect( message, reciever, nMaxLength, szDefault,
			decideMethod, cancelMethod, se );
	}

	// メッセージダイアログ
	public KTUIYesNo MessageIndirect( string message, GameObject reciever = null, string method = null, SE_ID se = SE_ID.Default )
	{
		GameObject obj = GameObject.Instantiate( msgPopupObject ) as GameObject;
		KTUIYesNo msgObj = obj.GetComponent<KTUIYesNo>();
		msgObj.text = message;
		msgObj.recieveObject = reciever;
		// The same method is set for yes and no, so any way of closing the single-button popup
		// reaches the same receiver method.
		msgObj.yesMethod = method;
		msgObj.noMethod = method;
		// Turning isYesNo off makes KTUIYesNo act as a plain message popup.
		msgObj.isYesNo = false;
		msgObj.se_Open = se;
		return msgObj;
	}
	
	public static KTUIYesNo Message( string message, GameObject reciever = null, string method = null, SE_ID se = SE_ID.Default )
	{
		return __root.MessageIndirect( message, reciever, method, se );
	}

	public KTUIYesNo MessageLIndirect( string message, GameObject reciever = null, string method = null, SE_ID se = SE_ID.Default )
	{
		// Same as MessageIndirect but clones msgPopupLObject instead.
		GameObject obj = GameObject.Instantiate( msgPopupLObject ) as GameObject;
		KTUIYesNo msgObj = obj.GetComponent<KTUIYesNo>();
		msgObj.text = message;
		msgObj.recieveObject = reciever;
		msgObj.yesMethod = method;
		msgObj.noMethod = method;
		msgObj.isYesNo = false;
		msgObj.se_Open = se;
		return msgObj;
	}
	
	public static KTUIYesNo MessageL( string message, GameObject reciever = null, string method = null, SE_ID se = SE_ID.Default )
	{
		return __root.MessageLIndirect( message, reciever, method, se );
	}

	//	カード詳細
	public CardDetail CardDetailIndirect( CardData cardData, GameObject receiver, CardList cardList )
	{
		GameObject obj = GameObject.Instantiate( cardDetailObject ) as GameObject;
		CardDetail detail = obj.GetComponent<CardDetail>();
		detail.Init( cardData, receiver, cardList );
		return detail;
	}
	
	public static CardDetail CardDetail( CardData cardData, GameObject receiver, CardList cardList )
	{
		return __root.CardDetailIndirect( cardData, receiver, cardList );
	}

	//	カード詳細（受け取り先なし：プロフィールの助っ人カードなど）
	public static CardDetail CardDetail( CardData cardData )
	{
		// Passes null receiver and list for views that report no result, such as a helper card
		// shown on a profile.
		return __root.CardDetailIndirect( cardData, null, null );
	}
	
	
	/// <summary>
	/// 召喚玉詳細を表示.
	/// </summary>
	public static CardDetail CardDetail (ShrineUnitData unitData)
	{
		// Goes through the ShrineUnitData overload of Init, so the shared detail template also
		// shows summon orbs.
		return __root.CardDetailIndirect (unitData);
	}
	
	/// <summary>
	/// 召喚玉詳細を表示.
	/// </summary>
	public CardDetail CardDetailIndirect (ShrineUnitData unitData)
	{
		GameObject obj = Instantiate (cardDetailObject) as GameObject;
		CardDetail detail = obj.GetComponent<CardDetail> ();
		detail.Init (unitData);
		
		return detail;
	}
	
	/// <summary>
	/// 不変情報カード詳細を表示.
	/// </summary>
	public CardDetail CardDetailIndirect (ConstCardData cardData)
	{
		GameObject obj = Instantiate (cardDetailObject) as GameObject;
		CardDetail detail = obj.GetComponent<CardDetail> ();
		// Builds the detail from constant card data through its own Init overload.
		detail.Init (cardData);
		
		return detail;
	}
	
	/// <summary>
	/// 不変情報カード詳細を表示.
	/// </summary>
	public static CardDetail CardDetail (ConstCardData cardData)
	{
		return __root.CardDetailIndirect (cardData);
	}

	public SimpleSelect SimpleSelectIndirect( GameObject reciever, params SimpleSelect.Item[] items )
	{
		GameObject obj = GameObject.Instantiate( simpleSelectObject );
		SimpleSelect select = obj.GetComponent<SimpleSelect>();
		select.SetItems( items );
		select.objectReciever = reciever;

		// Unlike the other factories, this one opens the dialog itself with the default sound and
		// sets isEnabledRenderer to false on what Open returns.
		obj.Open( SE_ID.Default ).isEnabledRenderer = false;
		
		return select;
	}

	public static SimpleSelect SimpleSelect( GameObject reciever, params SimpleSelect.Item[] items )
	{
		// The params array is handed straight to SetItems.
		return __root.SimpleSelectIndirect( reciever, items );
	}
	
	/// <summary>
	/// コインの呼び出しUIを表示.
	/// </summary>
	public KobanLackConfirmYesNo KobanLackConfirmYesNoIndirect ()
	{
		GameObject obj = Instantiate (kobanLackConfirmYesNo) as GameObject;
		KobanLackConfirmYesNo detail = obj.GetComponent<KobanLackConfirmYesNo> ();
		// Returned as cloned, with no fields set; the paid variant below differs only by
		// SetPaidKoban.
		return detail;
	}
	
	/// <summary>
	/// コインの呼び出しUIを表示.
	/// </summary>
	public static KobanLackConfirmYesNo KobanLackConfirmYesNo ()
	{
		return __root.KobanLackConfirmYesNoIndirect ();
	}
	
	/// <summary>
	/// コインの呼び出しUI(有償コイン用)を表示.
	/// </summary>
	public KobanLackConfirmYesNo KobanPaidLackConfirmYesNoIndirect ()
	{
		GameObject obj = Instantiate (kobanLackConfirmYesNo) as GameObject;
		KobanLackConfirmYesNo detail = obj.GetComponent<KobanLackConfirmYesNo> ();
		// Switches the dialog to the paid-coin mode before returning it.
		detail.SetPaidKoban ();
		return detail;
	}
	
	/// <summary>
	/// コインの呼び出しUI(有償コイン用)を表示.
	/// </summary>
	public static KobanLackConfirmYesNo KobanPaidLackConfirmYesNo ()
	{
		return __root.KobanPaidLackConfirmYesNoIndirect ();
	}
	
	public static KTUITextEditDialog TextEditDialog( string title = "", string message = "", string initialValue = "")
	{
		KTUITextEditDialog dialog = GameObject.Instantiate(__root.textInputDialog).GetComponent<KTUITextEditDialog>();
		// isFinished is reset so the new dialog starts unfinished.
		dialog.isFinished = false;
		dialog.title = title;
		dialog.message = message;
		dialog.value = initialValue;
		return dialog;
	}
	
	public static KTUITextEditDialog TextEditDialogWithLabels( string titleLabel = "", string messageLabel = "", string initialValue = "")
	{
		KTUITextEditDialog dialog = GameObject.Instantiate(__root.textInputDialog).GetComponent<KTUITextEditDialog>();
		dialog.isFinished = false;
		// Sets the label fields instead of title and message; the rest is the same as
		// TextEditDialog.
		dialog.titleLabel = titleLabel;
		dialog.messageLabel = messageLabel;
		dialog.value = initialValue;
		return dialog;
	}
	
	public static KTUITips GetTipBox( Transform parent )
	{
		// Clones tipsBox under the given parent; if tipsBox was never assigned, Instantiate has no
		// template to clone.
		return GameObject.Instantiate( __root.tipsBox, parent );
	}

	/// <summary>
	/// Shared instance set by the constructor; ShowProcessingDelay is the only method here that
	/// checks it for null.
	/// </summary>
	private static KTUIRoot __root = null;
}
