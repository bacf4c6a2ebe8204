/*
 * Notice that closes on any button press: it sets a shared finish flag and destroys itself. Wait
 * runs its polling coroutine on CationGameController, so the wait ends normally after this object
 * is destroyed instead of being stopped with it.
 */
using System.Collections;
using UnityEngine;

public class LicenseNotice : MonoBehaviour {
	/// <summary>終了フラグ</summary>
	private Finish	finish = new Finish();
	/// <summary>終了フラグオブジェクト</summary>
	private class Finish {
		/// <summary>終了フラグ</summary>
		public volatile bool isFinish = false;
	}

	public void OnPushButton(string name) {
		finish.isFinish = true;
		Destroy(gameObject);
	}

	/// <summary>
	/// 閉じられるまで待機する
	/// </summary>
	/// <returns>閉じられるまで待機するコルーチン</returns>
	public Coroutine Wait() {
		return CationGameController.Instance.StartCoroutine(WaitInside(finish));
	}

	private IEnumerator WaitInside(Finish f) {
		while (!f.isFinish) {
			yield return null;
		}

		Debug.Log("WaitInside Finish");
	}
}
