/*
 * Log window that opens its parent object on start, closes it directly on exit, and closes itself
 * when any button is pushed, whatever the button's name.
 */
using UnityEngine;
using TMPro;

public class TalkLogController : KTUIWindowBase
{
	// members: 親オブジェクト
	public GameObject objWindowParent;
	
	public TextMeshProUGUI logText;
	
	//------------------------------------------------------------
	// 初期化
	//------------------------------------------------------------
	protected override void OnAwake()
	{
		base.OnAwake();
	}
	
	protected override void OnStart()
	{
		base.OnStart();
		objWindowParent.Open();
	}
	
	/// <summary>
	/// クローズ処理
	/// </summary>
	protected override void OnExit()
	{
		this.gameObject.CloseDirect(objWindowParent);
	}
	
	public void OnPushButton(string name)
	{
		// ウィンドウ削除
		Exit();
	}
}
