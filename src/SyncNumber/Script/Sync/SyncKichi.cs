using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// 吉 UI 
/// </summary>
public class SyncKichi : MonoBehaviour {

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

		//アイテムデータがnullなら更新しない
		if(text != null && GameData.Instance.playerItemData  != null)
		{
			//更新する
			text.text = GameData.Instance.playerItemData.nKichi.ToString("#,##0");
		}

	}
}
