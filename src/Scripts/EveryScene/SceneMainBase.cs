/*
 * Base for scene controllers. Each instance joins a shared static list on awake and leaves it on
 * destroy. While the title is non-empty, it builds the scene's menu bar from a prefab and hands it
 * the title, parent-scene and help flags. isInitialLoading is raised in OnAwake and cleared by
 * GetReady, which OnStart calls after the base start, so a subclass that overrides GetReady
 * decides when loading counts as done. Menu selections reach the scene through
 * SendMessage("OnPushButton") with the item ID, and subclasses can put notice badges on added
 * buttons.
 */
using System.Collections.Generic;
using UnityEngine;

//	シーンのメニュー項目
[System.Serializable]
public class SceneMain_MenuItem
{
	//	ボタン名
	public string	buttonName;
	//	ボタン文字列
	public string	buttonString;
	//	進行条件
	public ProgressManager.Condition	progressCondition;
	//	無効時に非表示にするフラグ
	public bool		isHideIfDisable;
}

public class SceneMainBase : CameraBase
{
	#region[]
	public enum BackOverlay
	{
		//	通常マップ
		Map,
		//	単色背景
		SimpleColor,
		//	指定バック
		Sprite,
		//	UI背景マップ
		Map_UI,
	}
	
	//	シーンタイトル名
	public string	sceneTitle = null;
	
	//	親シーンフラグ
	public bool		bParentScene = false;

	//	ヘルプがあるフラグ
	public bool		bHaveHelp = false;
	
	//	Y方向のオフセット
	public float	fYOffSet = 0.0f;

	//	シーンリスト
	protected static SceneMainBaseList m_cSceneList		= new SceneMainBaseList();
	/// <summary>
	/// The list is static, so it holds every live SceneMainBase at once, not only the current
	/// scene's.
	/// </summary>
	public static SceneMainBaseList  GetSceneList(){ return m_cSceneList; }

	//	メニュールートオブジェクト
	protected GameObject	objSceneMenuRoot = null;
	protected SceneMenuRoot	sceneMenuRoot = null;

	//	データ取得中か
	public bool		isInitialLoading = false;
	
	//	リストのラップクラス
	public class SceneMainBaseList : ScriptExistList<SceneMainBase> {}

	//	初期化処理 (Awake)
	protected override void OnAwake()
	{
		//	基底の初期化
		base.OnAwake();

		//	リストに登録
		m_cSceneList.Add( this );
		
		//	初期ロード中を設定しておく
		isInitialLoading = true;

		//	シーンタイトルが定義されている
		if ( sceneTitle != string.Empty )
		{
			//	シーンメニュールートプレハブの取得
			GameObject objPrefab = SpriteCorrecter.GetPrefab( SpriteCorrecter.Prefab.SceneMenuRoot );
			if ( objPrefab != null )
			{
				//	オブジェクトの作成
				objSceneMenuRoot = Instantiate( objPrefab );
				if ( objSceneMenuRoot != null )
				{
					//	メニュールートスクリプトを取得
					sceneMenuRoot = objSceneMenuRoot.GetComponent<SceneMenuRoot>();
					// The back-reference is set first so the menu root's OnAddItem can call
					// OnAddButton on this scene.
					sceneMenuRoot.mainScript = this;
					//	親を設定
					objSceneMenuRoot.transform.SetParent( GetParentObject().transform, false );
					//	オフセット位置を設定
					objSceneMenuRoot.transform.localPosition += new Vector3( 0.0f, fYOffSet, 0);
					//	Y軸を補正するように設定
					KTUIAspectCorrect uIAspectCorrect =  objSceneMenuRoot.AddComponent<KTUIAspectCorrect>();
					uIAspectCorrect.correctY = 1;
					//	親のオブジェクトを設定
					sceneMenuRoot.objSceneRoot = this.gameObject;
					//	タイトルを設定
					sceneMenuRoot.szTitleText = sceneTitle;
					//	親シーンかを設定
					sceneMenuRoot.bParentScene = bParentScene;
					//	ヘルプがあるかを設定
					sceneMenuRoot.bHaveHelp = bHaveHelp;
					//	自分の子に設定
					objSceneMenuRoot.transform.SetParent( this.gameObject.transform, false );

					// The back button is disabled only while player data exists and reports the
					// tutorial as unfinished; with no GameData or player data it stays enabled.
					if(GameData.Instance != null && GameData.Instance.playerData != null && !GameData.Instance.playerData.isTutorialComplete())
                    {
						sceneMenuRoot.backButton.disable = true;
					}
				}
			}
		}
	}
	
	//	タイトルをチェンジ
	protected void ChangeTitle( string title )
	{
		sceneTitle = title;
		// Assigning szTitleText runs the menu root's title layout at once; before the menu exists
		// only the field changes.
		if ( sceneMenuRoot != null )	sceneMenuRoot.szTitleText = sceneTitle;
	}
	
	//	開始処理
	protected override void OnStart()
	{
		//	基底の開始処理
		base.OnStart();
		
		//	レディ
		GetReady();
	}
	
	//	レディ処理
	protected virtual void GetReady()
	{
		//	初期ロード完了
		isInitialLoading = false;
	}

	//	シーンメニューが押された
	public void OnSelectSceneMenu( SelectDlgBase<SimpleSelectItem, SimpleSelect.Item>.Result param )
	{
		//	選択したものの処理を送信する
		this.gameObject.SendMessage( "OnPushButton", param.item.m_szID ,SendMessageOptions.DontRequireReceiver);
	}
	
	//	親オブジェクト取得処理
	protected virtual GameObject GetParentObject() { return this.gameObject; }

	//	追加ボタン
	public virtual void OnAddButton(string name,GameObject obj){}

	//	追加ボタンに通知
	protected void	AddButtonNotice(GameObject obj)
	{
		// The badge becomes a child of the given button at the fixed local offset (2.4, 0.28, -1)
		// and is named "Notice".
		GameObject objNotice = GameObject.Instantiate(SpriteCorrecter.GetPrefab(SpriteCorrecter.Prefab.NoticeObject));
		objNotice.name = "Notice";
		objNotice.ToChildObject(obj);
		objNotice.transform.localPosition = new Vector3(2.4f,0.28f,-1);
	}

	//	追加ボタンに通知
	protected void	AddButtonNum(GameObject obj,int nNum)
	{
		GameObject objNotice = GameObject.Instantiate(SpriteCorrecter.GetPrefab(SpriteCorrecter.Prefab.NoticeObject));
		objNotice.name = "Num";

		// The number is passed through Localize as a string; if the prefab has no child named
		// "Text", the badge shows without a number.
		GameObject objText = objNotice.FindFromNameInChild("Text");
		if(objText)objText.ChangeText(nNum.ToString().Localize());

		objNotice.ToChildObject(obj);
		objNotice.transform.localPosition = new Vector3(2.4f,0.28f,-1);
	}

	//	後片付け時処理
	protected override void OnDestroyCalled()
	{
		//	基底の後片付け時処理
		base.OnDestroyCalled();
		
		//	リストから外す
		if ( m_cSceneList != null && m_cSceneList.Contains( this ) )	m_cSceneList.Remove( this );
	}
	#endregion
};
