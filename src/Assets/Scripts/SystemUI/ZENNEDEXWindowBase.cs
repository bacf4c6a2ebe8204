using UnityEngine;

// ウィンドウの基底
//  閉じる : Exit() → OnExit() (既定は閉じるアニメーション後に削除)
//  Exitせずに削除された : OnForceClose() (待っている呼び出し元への結果通知など)
public class ZENNEDEXWindowBase : ExMonoBehaviour
{
	private bool isExit = false;	// 閉じ始めたか

	// ウィンドウを閉じる
	public void Exit()
	{
		if (isExit)
		{
			return;
		}
		isExit = true;

		// 閉じ始めたらバックボタン・シーン遷移の対象から外す
		Unhook_BackButton();
		Unhook_ChangeScene();

		OnExit();
	}

	// 閉じる演出(派生先で objPartsRoot を閉じるなど)
	protected virtual void OnExit()
	{
		gameObject.CloseDirect();
	}

	// Exitされずに削除された
	protected virtual void OnForceClose()
	{
	}

	protected override void OnDestroyCalled()
	{
		base.OnDestroyCalled();

		if (!isExit)
		{
			isExit = true;
			OnForceClose();
		}
	}

	// 自分の後ろにフェード(タップで OnClickFade が届く)を作る
	public KTUIFade CreateFade(float fZOffset = 0.0f)
	{
		return KTUIRoot.CreateFade(gameObject, fZOffset);
	}
}
