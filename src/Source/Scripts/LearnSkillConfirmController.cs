/*
 * Asks whether a card should learn newly unlocked skills. initParams stores the card, the new
 * skill ids and the scene to return to, then lists those skills and builds a warning. OnPushButton
 * either defers the choice or hands the card to the skill management window.
 */
using System.Collections;

public class LearnSkillConfirmController : KTUIWindowBase
{
	private CardData cardData;

	private int[] newSkills;

	public LearnSkillDescList learnSkillDescListScript;

	public TMPro.TextMeshProUGUI warnText;

	public UnityEngine.GameObject PrefabManageSkillConfirm;

	public KTUIButton CancelBtn;

	public UnityEngine.GameObject objWindowParent;

	private CationGameController.GameScene afterScene;

	protected override void OnAwake()
	{
		base.OnAwake();
	}

	protected override void OnStart()
	{
		base.OnStart();
		this.objWindowParent.Open(SE_ID.Default);
		// Until the tutorial is complete the player cannot defer, so Choose is the only way out.
		if (!GameData.Instance.playerData.isTutorialComplete())
		{
			this.CancelBtn.disable = true;
		}
	}

	protected override void OnExit()
	{
		this.gameObject.CloseDirect(this.objWindowParent);
	}

	public void initParams(CardData cardData, int[] newSkills, CationGameController.GameScene afterScene)
	{
		this.cardData = cardData;
		this.newSkills = newSkills;
		this.learnSkillDescListScript.updateSkillDesc(this.newSkills);
		this.afterScene = afterScene;
		this.warnText.text = this.getWarnText(cardData);
	}

	/// <summary>
	/// The slot-full line is added only when none of the first three nSkillIndex entries is zero.
	/// For [3, 8, 0] the loop stops at index 2, and only the closing note is returned.
	/// </summary>
	private string getWarnText(CardData cardData)
	{
		string text = string.Empty;
		bool flag = true;
		for (int i = 0; i < 3; i++)
		{
			if (cardData.nSkillIndex[i] == 0)
			{
				flag = false;
				break;
			}
		}
		if (flag)
		{
			text += "※ 特技に空きがないため、この特技を覚えるには、他の特技を忘れる必要があります。\n".Localize();
		}
		return text + "※「いいえ」を選ぶと、選択を保留します。武将詳細画面から再度修得するか選択できます。".Localize();
	}

	public IEnumerator OnPushButton(string name)
	{
		if (name == "Cancel")
		{
			if (this.afterScene != CationGameController.GameScene.SCN_CARD)
			{
				CationGameController.Instance.ChangeScene(this.afterScene, false);
			}
			else
			{
				CationGameController.Instance.SceneReply_CardMenu();
			}
			this.Exit();
		}
		else if (name == "Choose")
		{
			// Choose passes null as the card detail, so after a successful change the management
			// window only navigates when afterScene is not SCN_CARD.
			UnityEngine.GameObject gameObject = UnityEngine.Object.Instantiate<UnityEngine.GameObject>(this.PrefabManageSkillConfirm);
			ManageSkillConfirmController component = gameObject.GetComponent<ManageSkillConfirmController>();
			component.Init(this.cardData, null, this.afterScene);
			this.Exit();
		}
		return null;
	}
}
