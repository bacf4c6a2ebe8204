/*
 * Scene title bar created by SceneMainBase. The scene fills in the fields, then Start points the
 * title canvas at the camera tagged GUICamera. For parent scenes it removes the back button;
 * otherwise it routes back and help presses to the scene object. Each assignment to szTitleText
 * re-runs the title layout, so the bar follows title changes immediately.
 */
using UnityEngine;
using TMPro;

public class SceneMenuRoot : MonoBehaviour 
{
	#region[]
	//	戻るボタン
	public KTUIButton			backButton		= null;
	public KTUIButton			helpButton		= null;
	public RectTransform		baseImage		= null;

	//	タイトルテキスト
	public TextMeshProUGUI		objTitleText	= null;
	
	//	シーンオブジェクト
	public GameObject			objSceneRoot	{get;set;}
	//	画面のルートオブジェクト
	public SceneMainBase		mainScript		= null;
	
	//	シーンタイトル名
	public string				szTitleText
	{
		set
		{
			__szTitleText = value;
			ChangeTitle();
		}
		get
		{
			return __szTitleText;
		}
	}
	private string				__szTitleText;
	
	//	シーンタイトルスプライト
	public Sprite				titleSprite		{get;set;}
	
	//	親シーンフラグ
	public bool					bParentScene	{get;set;}
	
	//	ヘルプがあるフラグ
	public bool					bHaveHelp		{get;set;}

	//	シーンタイトルのキャンバス
	public Canvas				sceneTitle		= null;

	//	初期化
	void Start ()
	{
		//	camera check

		sceneTitle.GetComponent<Canvas>().worldCamera = GameObject.FindGameObjectWithTag("GUICamera").GetComponent<Camera>();

		
		//	親シーンの場合は、戻るボタンを解除
		if ( bParentScene )
		{
			// Parent scenes have no screen to go back to, so the child named "Back" is destroyed;
			// the help button is left untouched in this branch.
			GameObject objBack = gameObject.FindFromNameInChild("Back");
			//	戻るボタンは削除する
			if( objBack != null )Destroy( objBack );
		}
		else
		{
			//	戻る際処理委託先
			backButton.messageReciever = objSceneRoot;
			
			//	ヘルプがあるか
			if ( bHaveHelp )	helpButton.messageReciever = objSceneRoot;
			else				Destroy( helpButton.gameObject );
		}
		
		//	タイトルを処理
		ChangeTitle();
	}
	
	//	タイトルを処理
	private void ChangeTitle()
	{
		//	タイトルが(null)なら
		if( szTitleText == "(null)" )
		{
			//	タイトルオブジェクトを非アクティブ
			baseImage.gameObject.SetActive(false);
			objTitleText.gameObject.SetActive(false);
			return;
		}
		
		// An empty title also hides the back button, while "(null)" above hides only the title
		// graphics.
		if ( szTitleText == string.Empty )
		{	
			//	戻るボタンを非アクティブに
			backButton.gameObject.SetActive(false);
			//	ベースの画像を非アクティブに
			baseImage.gameObject.SetActive(false);
			//	テキストを非アクティブに
			objTitleText.gameObject.SetActive(false);
			//	処理を抜ける
			return;
		}
		
		//	タイトルを表示
		objTitleText.text = LocalizationManager.instance.GetLocalizedValue(szTitleText);
		// Width grows by 40 units per character of the localized text, and the base image adds 98;
		// e.g. a 5-character title gives 200 and 298.
		objTitleText.transform.GetComponent<RectTransform>().sizeDelta = new Vector2((40 * objTitleText.text.Length), objTitleText.transform.GetComponent<RectTransform>().sizeDelta.y);
		baseImage.sizeDelta=new Vector2( 98 + (40 * objTitleText.text.Length) , baseImage.sizeDelta.y );
	}
	
	//	アイテムが追加された
	private void OnAddItem( GameObject obj, SimpleSelect.Item item )
	{
		//	親がnullでなかったら、追加ボタン処理
		if( mainScript != null )mainScript.OnAddButton( item.m_szID, obj );
	}
	#endregion
}
