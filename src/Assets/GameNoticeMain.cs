/*
 * Plays a startup notice screen: each dispList entry is faded in, held, and faded out. OnUpdate
 * runs this as three states set by isFadeIn and isFadeOut. A finished fade-in sets
 * isReadyLoadResourceManager; after the last entry fades out, isEnableStartGame is set. If no
 * GameController exists in OnAwake, MainScene is loaded additively.
 */
using UnityEngine;

public class GameNoticeMain : ExMonoBehaviour {
	private class DispList
	{
		public	int		nIndex;
		public	float	fFadeInTime;
		public	float	fDispTime;
		public	float	fFadeOutTime;
		public	Color	colorBG;
		public	bool	isSkip;

		public DispList(int _nIndex,float _fFadeIn,float _fDispTime,float _fFadeOut,bool _isSkip,Color _colorBG)
		{
			nIndex = _nIndex;
			fFadeInTime = _fFadeIn;
			fDispTime = _fDispTime;
			fFadeOutTime = _fFadeOut;
			isSkip = _isSkip;
			colorBG = _colorBG;
		}
	}

	/// <summary>
	/// One entry: objShowList element 1, 0.5 s fade in, 5 s hold, 0.5 s fade out, skippable, white
	/// background.
	/// </summary>
	private DispList[] dispList =
	{
		new DispList(1,0.5f,5.0f,0.5f,true,new Color(1,1,1,1)),
	};

	public KTUIFadeOut	fade;
	private bool		isFadeIn = true;
	private float		fWaitTime;
	private bool		isFadeOut;
	private int			nDispIndex;
	public GameObject[] objShowList;

	protected override void OnAwake()
	{
		base.OnAwake();

		Hook_BackButton();

		//始めカテゲーム開始ならメインシーンを呼ぶ(デバッグ用)
		if( GameObject.Find("GameController") == null )
		{
			CationGameController.isReadyLoadResourceManager = false;
			CationGameController.isEnableStartGame = false;
			UnityEngine.SceneManagement.SceneManager.LoadScene("MainScene",UnityEngine.SceneManagement.LoadSceneMode.Additive);
		}
	}

	protected override void OnStart()
	{
		base.OnStart();

		ClientSettingData.CreateInstance();

		//スィッチロード中は操作不可に
		MouseManager_InputPlane.Instance.EnableKey( MouseManager_InputPlane.KeyDisableReason.SwitchScene );

		//Main Cameraの色をセット
		GetComponent<Camera>().backgroundColor = dispList[nDispIndex].colorBG;
		//一枚目表示
		objShowList[dispList[nDispIndex].nIndex].SetActive(true);

		//フェードイン
		fade.FadeIn(dispList[nDispIndex].fFadeInTime);
	}

	protected override void OnUpdate()
	{
		bool isSkip = false;
		// GetKey is true for every frame the button is held, not only the frame of the press.
		if(Input.GetKey(KeyCode.Mouse0))
		{
			isSkip = true;
		}

		base.OnUpdate();

		if(isFadeIn)
		{
			//フェードイン
			if( fade.isFinish )
			{
				isFadeIn = false;
				// Set each time a fade-in finishes; with one entry, once.
				CationGameController.isReadyLoadResourceManager = true;
			}

		}
		else if(!isFadeOut)
		{
			//フェードアウト
			fWaitTime += Time.deltaTime;
			// With the 5 s hold, fade-out starts after 5 s of summed deltaTime, or on the first
			// frame the mouse is held.
			if(fWaitTime >= dispList[nDispIndex].fDispTime || (isSkip && dispList[nDispIndex].isSkip))
			{
				fade.FadeOut(dispList[nDispIndex].fFadeOutTime,KTUIFadeOut.Type.FadeOut);
				isFadeOut = true;
			}

		}
		else
		{
			//フェードアウト終了→フェードイン
			if( fade.isFinish )
			{
				//最後だったらゲームメインにいく
				if(nDispIndex >= dispList.Length - 1 )
				{
					//ゲームスタート可能に
					CationGameController.isEnableStartGame = true;
				}
				else
				{
					//画像を次に切り替え
					objShowList[dispList[nDispIndex].nIndex].SetActive(false);
					// Moves to the next entry and resets all three states for its fade-in.
					nDispIndex ++;
					GetComponent<Camera>().backgroundColor = dispList[nDispIndex].colorBG;
					objShowList[dispList[nDispIndex].nIndex].SetActive(true);
					//フェードイン
					fade.FadeIn(dispList[nDispIndex].fFadeInTime);
					isFadeIn = true;
					isFadeOut = false;
					fWaitTime = 0.0f;
				}
			}
		}
	}
}
