using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// 抽選ポイント UI 
/// </summary>
public class SyncNyapo : MonoBehaviour {

	/// <summary>
	/// 表示テキスト
	/// </summary>
	private TMP_Text text;

	// Use this for initialization
	void Start () {
	
		//コンポーネント取得
		text = base.gameObject.GetComponent<TMP_Text>();

	}

	// Update is called once per frame
	void Update () {

		//プレイヤーデータがnullなら更新しない
		if(text != null && GameData.Instance.playerData  != null)
		{
			//更新する
			text.text = GameData.Instance.playerData.nLotteryPoint.ToString("#,##0");
		}

	}
}
