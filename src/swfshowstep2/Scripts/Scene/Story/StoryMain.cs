/*
 * Runs the story scene from the player's tutorial state. GetReady starts ReadFlash, which on INIT
 * loads five intro cut prefabs (cuts 4 and 5 use a "_tw" variant when the language is ZH_TW),
 * creates them under this object and plays them together. On REGISTERED it skips the intro, and
 * any other state sends the player back to the title with an error. During the intro, OnUpdate
 * turns any key press into a jump of all five clips to the next section frame, read from the fifth
 * clip. The fifth clip's frame event plays sounds at 910 and at 1040 starts the tutorial dialog,
 * then name registration, then the second dialog and a lottery request.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// ストーリー用Mainクラス.
/// </summary>
public class StoryMain : SceneMainBase
{
	/// <summary>
	/// プレイヤーネーム登録のPrefab.
	/// </summary>
	public GameObject PrefabPlayerNameRegist;

    /// <summary>チュートリアルダイアログのオブジェクト</summary>
    private GameObject tutorialBlock;

	/// <summary>
	/// イントロSWFの操作用クラス.
	/// </summary>
	private FTRuntime.SwfClipController[] introController = new FTRuntime.SwfClipController[5];

    /// <summary>
    /// イントロSWFのデータ.
    /// </summary>
    private FTRuntime.SwfClip[] introClip = new FTRuntime.SwfClip[5];

	/// <summary>
	/// 準備.
	/// </summary>
	protected override void GetReady()
	{
		// Loading is done in a coroutine so it can wait on the asynchronous reads across frames.
		StartCoroutine(this.ReadFlash());
	}

	/// <summary>
	/// Destroyが呼ばれたとき.
	/// </summary>
	protected override void OnDestroyCalled()
	{
		// Clearing the controllers makes the null check in OnUpdate fail from here on.
		for (int i = 0; i < this.introController.Length; i++) {
			this.introController[i] = null;
		}
		base.OnDestroyCalled();
	}

	/// <summary>
	/// 更新.
	/// </summary>
	protected override void OnUpdate()
	{
		base.OnUpdate();
		// Index 4 stays null until ReadFlash finishes creating every clip, so this check also
		// blocks skipping while the intro loads.
		if (this.introController[4] != null && Input.anyKeyDown) {
			// All clips jump to the first boundary above the fifth clip's frame. For example,
			// frame 200 goes to 360. At frame 980 or later a key press does nothing.
			if (this.introClip[4].currentFrame < 70) {
				foreach (FTRuntime.SwfClip clip in this.introClip) 
					clip.currentFrame = 70;
			} else if (this.introClip[4].currentFrame < 160) {
				foreach (FTRuntime.SwfClip clip in this.introClip)
					clip.currentFrame = 160;
			} else if (this.introClip[4].currentFrame < 360) {
				foreach (FTRuntime.SwfClip clip in this.introClip)
					clip.currentFrame = 360;
			} else if (this.introClip[4].currentFrame < 460) {
				foreach (FTRuntime.SwfClip clip in this.introClip)
					clip.currentFrame = 460;
			} else if (this.introClip[4].currentFrame < 620) {
				foreach (FTRuntime.SwfClip clip in this.introClip)
					clip.currentFrame = 620;
			} else if (this.introClip[4].currentFrame < 690) {
				foreach (FTRuntime.SwfClip clip in this.introClip)
					clip.currentFrame = 690;
			} else if (this.introClip[4].currentFrame < 840) {
				foreach (FTRuntime.SwfClip clip in this.introClip)
					clip.currentFrame = 840;
			} else if (this.introClip[4].currentFrame < 910) {
				foreach (FTRuntime.SwfClip clip in this.introClip)
					clip.currentFrame = 910;
			} else if (this.introClip[4].currentFrame < 980) {
				foreach (FTRuntime.SwfClip clip in this.introClip)
					clip.currentFrame = 980;
			}
		}
	}

	/// <summary>
	/// 現在のフレームが変更されたら通知.
	/// </summary>
	/// <param name="swfClip">イベント送信元のSWFクリップデータ.</param>
	public void OnChangeCurrentFrame(FTRuntime.SwfClip swfClip)
	{
		// Exact equality is used, so each action runs only when the event reports that exact
		// frame.
		if (swfClip.currentFrame == 910) {
			SoundManager.Instance.PlaySE(SE_ID.Shrine_Lose);
			SoundManager.Instance.PlaySE(SE_ID.CatSound_1_1_M);
		} else if (swfClip.currentFrame == 1040) {
            StartCoroutine(this.showTutorialDialog());
        }
	}

	/// <summary>
	/// フラッシュの読み込み.
	/// </summary>
	/// <returns>コルーチン.</returns>
	private IEnumerator ReadFlash()
	{
        // Only the INIT state plays the intro animation.
        TutorialState tutorialState = GameData.Instance.playerData.getTutorialState();
        if (tutorialState == TutorialState.INIT) {
            ResourceReadAsyncMulti multiAsync = new ResourceReadAsyncMulti();
            for (int i = 1; i <= 5; i++)
            {
                // The placeholder stays unformatted until the Get call, so "_tw" can be appended
                // first. For i = 4 this gives "00_intro_cut_04_prefab_tw".
                string resourceName = "00_intro_cut_{0:D2}_prefab";
                if ((i == 4 || i == 5) && LocalizationManager.GetLanguage() == Language.ZH_TW)
                {
                    resourceName += "_tw";
                }
                // The key never carries the "_tw" suffix, so the lookup below works in every
                // language.
                multiAsync.Add(string.Format("00_intro_cut_{0:D2}", i), FlashReader.Instance.Get(string.Format(resourceName, i)));
            }
            // The wait is skipped when every read has already finished.
            if (!multiAsync.isFinish)
            {
                yield return StartCoroutine(multiAsync.WaitForReadEnd());
            }
            // Adding 1 to i maps the 0-based slot to the 1-based resource key.
            for (int i = 0; i < 5; i++)
            {
                GameObject prefab = multiAsync.GetResource(string.Format("00_intro_cut_{0:D2}", i + 1)) as GameObject;
                this.introController[i] = Instantiate(prefab, this.transform).GetComponent<FTRuntime.SwfClipController>();
                this.introClip[i] = this.introController[i].GetComponent<FTRuntime.SwfClip>();
            }
            // Only the fifth clip is subscribed, and its frames drive both the sounds and the
            // dialog.
            this.introClip[4].OnChangeCurrentFrameEvent += this.OnChangeCurrentFrame;
            this.isInitialLoading = false;
            // This short delay comes after loading is marked done and before the five clips start
            // together.
            yield return new WaitForSeconds(0.1f);
            foreach (FTRuntime.SwfClipController controller in this.introController)
            {
                controller.Play(true);
            }
        } else if (tutorialState == TutorialState.REGISTERED) {
            StartCoroutine(this.showRegisteredTutorialDialog());
        } else {
            // Any state other than INIT or REGISTERED is treated as a system error.
            CationGameController.Instance.SceneReply_Error_GotoTitle(E_ERROR.SYSTEM_ERROR, true);
        }
    }

    /// <summary>
    /// チュートリアルダイアログの表示
    /// </summary>
    /// <returns>並行処理</returns>
    private IEnumerator showTutorialDialog() {

        // チュートリアルブロック生成
        if (this.tutorialBlock == null) {
            // The same block is reused if the registered dialog path already created one.
            this.tutorialBlock = Instantiate(KTUIRoot.Instance.tutorialBlockObject);
        }
        // BGM開始
        SoundManager.Instance.PlayBGM(BGM_PACK_ID.N_03);

        // ダイアログ表示
        yield return StartCoroutine(this.tutorialBlock.GetComponent<TutorialBlockController>().showDialog(TutorialProgress.STARTUP,true,false));

		//プレイヤー名の登録
		GameObject playerRegist = Instantiate (PrefabPlayerNameRegist);
		// The check is polled once per frame until name registration reports success.
		while(! playerRegist.GetComponent<PlayerNameRegister> ().isSuccess) 
		{
            yield return null;
		}

        // ダイアログ表示
        StartCoroutine(this.showRegisteredTutorialDialog());
    }

    /// <summary>
    /// 登録ずみのチュートリアルダイアログの表示
    /// </summary>
    /// <returns>並行処理</returns>
    private IEnumerator showRegisteredTutorialDialog() {

        // チュートリアルブロック生成
        if (this.tutorialBlock == null)
        {
            // The block is only created here when the intro path did not create one first.
            this.tutorialBlock = Instantiate(KTUIRoot.Instance.tutorialBlockObject);
        }

        // ダイアログ表示
        yield return StartCoroutine(this.tutorialBlock.GetComponent<TutorialBlockController>().showDialog(TutorialProgress.STARTUP_2,false,false));

        // BGM開始
        SoundManager.Instance.PlayBGM(BGM_PACK_ID.G_07);

        // ガチャサーバー処理仕様書対応　起動時ガチャ
        CationGameController.Instance.SceneReply_Lottery(1);
    }
}
