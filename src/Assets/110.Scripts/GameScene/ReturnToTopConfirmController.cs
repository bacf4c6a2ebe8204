/// <summary>
/// ログアウト確認ウィンドウ
/// </summary>
public class ReturnToTopConfirmController : ZENNEDEXYesNo
{
	protected override void OnAwake()
	{
		base.OnAwake();
	}

	protected override void OnStart()
	{
		base.OnStart();
	}

	/// <summary>
	/// Decide goes to the title without calling the base handler; every other button gets only the
	/// base yes/no behavior.
	/// </summary>
	public override void OnPushButton(string name)
	{
		// Decideボタンの処理
		if (name == "Decide")
		{
			CationGameController.Instance.SceneReply_GotoTitle();
		}
		// Decide以外の時は、親クラスと同じ処理
		else
		{
			base.OnPushButton(name);
		}
	}
}
